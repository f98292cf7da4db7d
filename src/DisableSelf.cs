/*
 * Provides a public method that deactivates its own object.
 */
using UnityEngine;

public class DisableSelf : MonoBehaviour {

    public void SetActiveFalse()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Destroys its own object on Awake after logging a reminder, so it only serves in the editor.
 */
using UnityEngine;

public class DebugDeleteOnPlay : MonoBehaviour {

void Awake()
{
    Debug.Log("Warning! "+gameObject.name+" is being used as a guide for the editor, remember to remove it for builds!");
    Destroy(gameObject);
}

}

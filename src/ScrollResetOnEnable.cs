/*
 * Resets the assigned scroll bar to zero each time this object is enabled.
 */
using UnityEngine;

public class ScrollResetOnEnable : MonoBehaviour {
    public UIScrollBar ScrollBar;
    
    private void OnEnable()
    {
        ScrollBar.value = 0f;
    }
}

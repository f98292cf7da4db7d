/*
 * While held, scrolls a draggable camera by 0.05 per frame: positive for the left button, negative
 * for the right.
 */
using UnityEngine;

public class ClickableScroller : MonoBehaviour {
    public UIDraggableCamera DraggableCamera;
    public bool IsLeft;
    public bool IsRight;
    bool IsPressed = false;

    void OnPress(bool isDown)
    {
        IsPressed = isDown;
    }

    void Update()
    {
        if(IsPressed)
        {
            DraggableCamera.Scroll(IsLeft ? 0.05f : IsRight ? -0.05f : 0);
        }
    }
}

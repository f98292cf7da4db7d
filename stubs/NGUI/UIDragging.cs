// Stand-in for the NGUI UI library's dragging and scrolling (UIDraggableCamera, UIDragCamera, UIScrollBar).
using UnityEngine;

// The camera looking at a scrolling list: drags and scrolls move it; DragLocked (the game's addition) stops drags.
public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = new Vector2(1f, 1f);
	public bool DragLocked;

	public void Drag(Vector2 delta)
	{
		if (DragLocked || !enabled || !gameObject.activeInHierarchy) return;
		Move(-delta.x * scale.x, -delta.y * scale.y);
	}

	// A positive delta moves the view back along scale (left, as the list's left scroll button does),
	// by NGUI's default scroll-wheel factor of 200.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		Move(-delta * 200f * scale.x, -delta * 200f * scale.y);
	}

	void Move(float dx, float dy)
	{
		Vector3 p = transform.localPosition;
		p.x += dx;
		p.y += dy;
		transform.localPosition = p;
	}
}

// On a list item: a finger dragging the item drags the list's camera.
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.Drag(delta);
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

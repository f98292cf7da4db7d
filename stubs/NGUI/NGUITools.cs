// Stand-in for the NGUI UI library's NGUITools helpers and UITable layout.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// Clones the prefab under the parent with a reset local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(1f, 1f, 1f);
		go.layer = parent.layer;
		return go;
	}

	// Gives the object a BoxCollider covering its widgets and those of its active children.
	public static void AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Vector3 min, max;
		WidgetBounds(go.transform, out min, out max);
		box.center = (min + max) * 0.5f;
		box.size = max - min;
	}

	// Rectangle (in root's local space) around the active widgets in root and below it; centre pivots, no rotation.
	internal static void WidgetBounds(Transform root, out Vector3 min, out Vector3 max)
	{
		min = max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(false))
		{
			Vector3 a = new Vector3(-50f, -50f, 0f), b = -a; // every widget here has NGUI's default size, 100 x 100
			for (Transform t = w.transform; t != root && t != null; t = t.parent)
			{
				a = ToParent(t, a);
				b = ToParent(t, b);
			}
			if (!any) { min = a; max = b; any = true; }
			min = new Vector3(Mathf.Min(min.x, a.x), Mathf.Min(min.y, a.y), 0f);
			max = new Vector3(Mathf.Max(max.x, b.x), Mathf.Max(max.y, b.y), 0f);
		}
	}

	static Vector3 ToParent(Transform t, Vector3 p)
	{
		Vector3 s = t.localScale, o = t.localPosition;
		return new Vector3(p.x * s.x + o.x, p.y * s.y + o.y, p.z * s.z + o.z);
	}
}

// Lays its active children out in one row of equal cells (the largest child's widget bounds), left to
// right in child order.
public class UITable : MonoBehaviour
{
	public void Reposition()
	{
		List<Transform> kids = new List<Transform>();
		Vector3 cell = Vector3.zero;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			kids.Add(t);
			Vector3 min, max;
			NGUITools.WidgetBounds(t, out min, out max);
			cell = new Vector3(Mathf.Max(cell.x, max.x - min.x), Mathf.Max(cell.y, max.y - min.y), 0f);
		}
		for (int i = 0; i < kids.Count; i++)
			kids[i].localPosition = new Vector3(cell.x * 0.5f + i * cell.x, -cell.y * 0.5f, kids[i].localPosition.z);
	}
}

// The host's scene-building helpers: the part of the Unity editor that places objects, fills
// inspector fields and keeps prefabs, done in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class B
{
	// Panels: the screens, docks and overlays whose state the screen print shows.
	public static readonly List<GameObject> Panels = new List<GameObject>();
	// Prefabs live under this never-active holder, as assets do outside a Unity scene.
	public static Transform Prefabs;

	public static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static GameObject Panel(string name, Transform parent, bool active = false)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UIWidget>();
		Panels.Add(go);
		return go;
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	// A tappable object: a widget with a collider, as NGUI buttons are.
	public static GameObject Button(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A tappable object with a caption label of the same name, so the printed screen shows what to tap.
	public static T Button<T>(string name, Transform parent, string caption) where T : Component
	{
		GameObject go = Button(name, parent);
		Label(name, go.transform, caption);
		return go.AddComponent<T>();
	}

	// A slide-in tween with its SetPositionTween on a panel, as the docks and mission bars have.
	public static TweenPosition Tween(GameObject panel)
	{
		TweenPosition t = panel.AddComponent<TweenPosition>();
		t.duration = 0.3f;
		panel.AddComponent<SetPositionTween>().MovementX = 100f;
		return t;
	}

	public static GameObject Prefab(string name)
	{
		return Obj(name, Prefabs);
	}

	// Fills every inspector field of c that is still empty, as a scene would: a UITweener field
	// gets a tween on the dock panel of its name less "_Tween" (TopDock_Root_Tween on TopDock_Root);
	// any other component field a child of that name with the component; a list of components
	// listCount entries.
	public static void Wire(Component c, int listCount = 3)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (typeof(UITweener).IsAssignableFrom(t) && v as UnityEngine.Object == null)
				f.SetValue(c, Tween((GameObject)c.GetType().GetField(f.Name.Replace("_Tween", "")).GetValue(c)));
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && v as UnityEngine.Object == null)
				f.SetValue(c, Obj(f.Name, c.transform).AddComponent(t));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v is IList list && list.Count == 0)
			{
				Type e = t.GetGenericArguments()[0];
				if (typeof(Component).IsAssignableFrom(e) && !e.IsAbstract)
					for (int i = 0; i < listCount; i++) list.Add(Obj(f.Name + i, c.transform).AddComponent(e));
			}
		}
	}
}

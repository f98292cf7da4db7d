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

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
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
	public static GameObject Button(string name, Transform parent, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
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

	// A slide-in tween with its SetPositionTween, as the docks and popups have.
	public static TweenPosition Tween(GameObject go, float duration = 0.3f, bool autoPlay = true)
	{
		if (go.GetComponent<UIWidget>() == null) go.AddComponent<UIWidget>();
		TweenPosition t = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		t.duration = duration;
		SetPositionTween s = go.GetComponent<SetPositionTween>() ?? go.AddComponent<SetPositionTween>();
		s.MovementX = 100f;
		s.AutoPlayTween = autoPlay;
		return t;
	}

	public static GameObject Prefab(string name)
	{
		return Obj(name, Prefabs);
	}

	// Fills every inspector field of c that is still empty, as a scene would: a GameObject field
	// gets an inactive panel of that name; a UITweener field a tween on the panel whose name its
	// own name begins with (HelpScreenTween on HelpScreen); any other component field a child of
	// that name with the component; a list of components or objects listCount entries; a list of
	// colours three colours.
	public static void Wire(Component c, int listCount = 3, Transform under = null)
	{
		Transform parent = under ?? c.transform;
		FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo f in fields)
		{
			if (f.FieldType == typeof(GameObject) && f.GetValue(c) as GameObject == null)
				f.SetValue(c, Panel(f.Name, parent));
		}
		foreach (FieldInfo f in fields)
		{
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (typeof(UITweener).IsAssignableFrom(t) && v as UnityEngine.Object == null)
				f.SetValue(c, Tween(TweenHolder(c, fields, f.Name, parent)));
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && v as UnityEngine.Object == null)
				f.SetValue(c, Obj(f.Name, parent).AddComponent(t));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v is IList list && list.Count == 0)
			{
				Type e = t.GetGenericArguments()[0];
				for (int i = 0; i < (e == typeof(Color) ? 3 : listCount); i++)
				{
					if (e == typeof(Color)) list.Add(new Color(i * 0.3f, 1f - i * 0.3f, 0.2f));
					else if (e == typeof(GameObject)) list.Add(Obj(f.Name + i, parent, false));
					else if (typeof(Component).IsAssignableFrom(e) && !e.IsAbstract) list.Add(Obj(f.Name + i, parent).AddComponent(e));
				}
			}
		}
	}

	static GameObject TweenHolder(Component c, FieldInfo[] fields, string tweenName, Transform parent)
	{
		string stem = tweenName.Replace("_Tween", "").Replace("TweenLast", "").Replace("Tween", "");
		foreach (FieldInfo f in fields)
		{
			GameObject go = f.GetValue(c) as GameObject;
			if (f.FieldType == typeof(GameObject) && go != null && f.Name.StartsWith(stem)) return go;
		}
		return Obj(tweenName, parent);
	}
}

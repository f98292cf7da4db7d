// Stand-in for the Unity engine's GameObject (UnityEngine): components, active self/in hierarchy, messages, tags, layers, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true;
		readonly Transform tr;
		/// <summary>
		/// Any string is accepted here, while Unity's tag setter throws for a tag not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			tr = (Transform)Attach(typeof(Transform));
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (tr.par == null || tr.par.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			EngineHost.Refresh(this);
		}

		// Adds without running any message; AddComponent then wakes it.
		internal Component Attach(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = Attach(t);
			if (c is MonoBehaviour) EngineHost.Sync((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}

		// Self first, then the children depth first; only active objects unless includeInactive.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(tr, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.comps) if (c is T) found.Add((T)(object)c);
			foreach (Transform k in t.kids) Collect(k, includeInactive, found);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName, SendMessageOptions options) { EngineHost.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineHost.Send(this, methodName, value, options); }

		// Unity 4 shortcuts.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// First active object of that name, like Unity.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}

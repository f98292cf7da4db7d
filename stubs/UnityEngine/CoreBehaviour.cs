// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): the script base with its object, enabled state and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string tag) { return go.tag == tag; }

		// Unity 4 shortcuts.
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		internal bool en = true;

		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				if (this is MonoBehaviour) EngineHost.Sync((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake ran; live: OnEnable ran without OnDisable since; started: Start ran; hasRoutines: may own coroutines.
		internal bool awoken, live, started, hasRoutines;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
		public void StopAllCoroutines() { EngineHost.StopRoutines(this); }
	}
}

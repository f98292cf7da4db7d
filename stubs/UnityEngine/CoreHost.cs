// Stand-in for the Unity engine's player loop (UnityEngine): EngineHost runs frames, script messages, coroutines and destruction, and is the host's handle on the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 0.05f;
		public static bool QuitRequested;
		public static TextWriter Log = Console.Out;
		// Exceptions thrown by scripts; like Unity, they are reported and the frame goes on.
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool inFixed;
		static int frame;
		static float fixedTime;

		public static void Reset(string saveFolder)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.comps) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear(); loads.Clear(); Errors.Clear();
			Input.Clear();
			Time.time = Time.realtimeSinceStartup = fixedTime = 0f;
			Time.timeScale = 1f;
			frame = 0;
			inFixed = QuitRequested = false;
			Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Directory.CreateDirectory(saveFolder);
			Application.persistentDataPath = saveFolder;
			PlayerPrefs.Load();
		}

		// One frame in Unity's order.
		public static void Step()
		{
			Time.time += Time.deltaTime;
			// Real time advances by a fixed FrameTime per step here, not by the wall clock as in
			// Unity.
			Time.realtimeSinceStartup += FrameTime;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					IEnumerator r = Call(mb, "Start", null) as IEnumerator;
					if (r != null) StartRoutine(mb, r);
				}
			// Fixed steps follow scaled time: one per frame at timeScale 1, none while paused.
			fixedTime += FrameTime * Time.timeScale;
			// Unity counts fixed steps in units of Time.fixedDeltaTime; here each step is
			// FrameTime long, though physics is still advanced by fixedDeltaTime.
			while (fixedTime >= FrameTime * 0.999f)
			{
				fixedTime -= FrameTime;
				inFixed = true;
				try { Each("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); }
				finally { inFixed = false; }
			}
			Each("Update");
			foreach (AsyncOperation op in loads.ToArray()) op.Tick();
			Resume(false);
			Each("LateUpdate");
			Resume(true);
			Reap();
			Input.EndFrame();
			frame++;
			// Preferences are written at the end of any frame that changed them, whereas Unity
			// writes them to disk only on quit or an explicit Save.
			if (PlayerPrefs.dirty) PlayerPrefs.Save();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		public static void KeyDown(KeyCode k)
		{
			if (Input.held.Add(k)) Input.down.Add(k);
		}

		public static void KeyUp(KeyCode k) { Input.held.Remove(k); }

		public static void TapKey(KeyCode k)
		{
			KeyDown(k);
			Input.tapped.Add(k);
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
		}

		public static GameObject Find(string name, bool includeInactive)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.name == name && (includeInactive || go.activeInHierarchy)) return go;
			return null;
		}

		// OnCollisionEnter to both objects, each seeing the other.
		public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Send(a, "OnCollisionEnter", new Collision { relativeVelocity = relativeVelocity, gameObject = b, collider = b.collider, rigidbody = b.rigidbody, transform = b.transform }, SendMessageOptions.DontRequireReceiver);
			Send(b, "OnCollisionEnter", new Collision { relativeVelocity = relativeVelocity, gameObject = a, collider = a.collider, rigidbody = a.rigidbody, transform = a.transform }, SendMessageOptions.DontRequireReceiver);
		}

		// ---- script messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// The script's methods of that name with at most one parameter, private and inherited ones too.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return byName[name] = list.ToArray();
		}

		// Calls the method (preferring the one whose parameter count fits); false if there is none.
		static bool Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = ms[0];
			foreach (MethodInfo c in ms) if ((c.GetParameters().Length == 1) == hasArg) { m = c; break; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { result = m.Invoke(mb, args); }
			catch (Exception e) { Report(e is TargetInvocationException ? e.InnerException : e, mb.GetType().Name + "." + name); }
			return true;
		}

		internal static object Call(MonoBehaviour mb, string name, object arg)
		{
			object r;
			Invoke(mb, name, arg, arg != null, out r);
			return r;
		}

		static void Report(Exception e, string where)
		{
			Errors.Add(e);
			Log.WriteLine("[exception] " + where + ": " + e.GetType().Name + ": " + e.Message);
			Log.WriteLine(e.StackTrace);
		}

		static void Each(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started && Methods(mb.GetType(), name).Length > 0) Call(mb, name, null);
		}

		// SendMessage: every script of an active object, enabled or not, like Unity.
		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			object r;
			if (go.activeInHierarchy)
				foreach (Component c in go.comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed) received |= Invoke((MonoBehaviour)c, name, arg, arg != null, out r);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- activation ----

		// Brings the scripts of go and its children in line with their active state.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour) Sync((MonoBehaviour)c);
			foreach (Transform k in go.transform.kids.ToArray()) Refresh(k.gameObject);
		}

		// Awake once on first activation, then OnEnable/OnDisable as enabled-and-active changes;
		// deactivating the object stops the script's coroutines.
		internal static void Sync(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
				active = mb.gameObject.activeInHierarchy;
			}
			bool live = active && mb.en && !mb.destroyed;
			if (live != mb.live)
			{
				mb.live = live;
				Call(mb, live ? "OnEnable" : "OnDisable", null);
			}
			if (!active) StopRoutines(mb);
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine };
			mb.hasRoutines = true;
			routines.Add(c);
			Run(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour mb)
		{
			if (!mb.hasRoutines) return;
			mb.hasRoutines = false;
			foreach (Coroutine c in routines.ToArray())
				if (ReferenceEquals(c.owner, mb)) { c.done = true; routines.Remove(c); }
		}

		// Runs the routine up to its next yield; a finished nested routine lets it go on at once.
		static void Run(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Report(e, c.owner.GetType().Name + " coroutine"); more = false; }
				if (c.done) return;
				if (!more) { Finish(c); return; }
				c.wait = c.routine.Current;
				c.frame = frame;
				Coroutine sub = c.wait as Coroutine;
				if (sub == null || !sub.done) return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			foreach (Coroutine w in routines.ToArray())
				if (ReferenceEquals(w.wait, c) && !w.done) Run(w);
		}

		// After Update: routines that yielded null (or anything else) in an earlier frame, a WWW or a
		// finished AsyncOperation. At the end of the frame: those waiting for it.
		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				bool ready;
				if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || c.wait is Coroutine) ready = false;
				else if (c.wait is AsyncOperation) ready = ((AsyncOperation)c.wait).isDone;
				else ready = c.frame < frame;
				if (ready) Run(c);
			}
		}

		// ---- destruction ----

		static void Reap()
		{
			List<Object> due = new List<Object>();
			doomed.RemoveAll(kv => { if (kv.Value > Time.time) return false; due.Add(kv.Key); return true; });
			foreach (Object o in due)
			{
				if (o.destroyed) continue;
				GameObject go = o as GameObject;
				Component c = o as Component;
				if (go != null) { Kill(go); go.transform.Link(null); }
				else if (c is Transform) Debug.LogError("Can't destroy Transform component of " + c.name);
				else if (c != null) { c.go.comps.RemoveAll(x => ReferenceEquals(x, c)); Kill(c); }
				else o.destroyed = true;
			}
			if (due.Count == 0) return;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.comps.ToArray()) Kill(c);
			foreach (Transform k in go.transform.kids.ToArray()) Kill(k.gameObject);
			go.destroyed = true;
		}

		static void Kill(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
				StopRoutines(mb);
				if (mb.awoken) Call(mb, "OnDestroy", null);
			}
			c.destroyed = true;
		}
	}
}

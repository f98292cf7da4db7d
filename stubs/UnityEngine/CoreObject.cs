// Stand-in for the Unity engine's Object (UnityEngine): identity, destroyed-equals-null, Destroy at frame end, Instantiate cloning a hierarchy; plus the attributes src uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }
		public override int GetHashCode() { return id; }

		// Queued; EngineHost.Step destroys it at the end of the frame once t seconds (scaled time) have passed.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Dead(obj)) EngineHost.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		// No scene is ever unloaded here, so everything survives.
		public static void DontDestroyOnLoad(Object target) { }

		// Components of type on active objects, like Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		// Copies the whole hierarchy of a GameObject (or of a component's object), then re-points every
		// reference to an object or component inside it at the matching clone, then wakes it if active.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject;
			// A null original ends in a NullReferenceException here, and an Object that is neither
			// a GameObject nor a Component ends in an InvalidCastException; Unity throws an
			// ArgumentException for null and clones such Objects on their own.
			if ((object)src == null) src = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, null, map);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = src.name + "(Clone)";
			if (place) { root.transform.localPosition = position; root.transform.localRotation = rotation; }
			EngineHost.Refresh(root);
			return map[original];
		}

		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name);
			g.self = s.self; g.tag = s.tag; g.layer = s.layer;
			Transform t = g.transform, o = s.transform;
			map[s] = g; map[o] = t;
			t.localPosition = parent == null ? o.position : o.localPosition;
			t.localRotation = parent == null ? o.rotation : o.localRotation;
			t.localScale = o.localScale;
			t.Link(parent);
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				Component n = g.Attach(c.GetType());
				map[c] = n;
				if (c is Behaviour) ((Behaviour)n).en = ((Behaviour)c).en;
			}
			foreach (Transform k in o.kids) Copy(k.gameObject, t, map);
			return g;
		}

		// Fields as Unity serializes them: for scripts (MonoBehaviour) public or [SerializeField] ones
		// (and auto-property backing fields); for engine components and [Serializable] classes all
		// fields; never [NonSerialized] ones or types Unity cannot serialize (dictionaries...).
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType, script)) continue;
					if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
		}

		static bool Serializable(Type t, bool script)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), script);
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], script);
			if (typeof(Delegate).IsAssignableFrom(t)) return !script;
			return t.IsClass && t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			Object o = v as Object;
			Object m;
			if ((object)o != null) return map.TryGetValue(o, out m) ? m : o;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map, depth));
				return n;
			}
			Delegate d = v as Delegate;
			if (d != null)
			{
				o = d.Target as Object;
				return (object)o != null && map.TryGetValue(o, out m) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d;
			}
			if (depth > 7) return null;
			object c;
			try { c = Activator.CreateInstance(v.GetType(), true); }
			catch (MissingMethodException) { c = RuntimeHelpers.GetUninitializedObject(v.GetType()); }
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
}

// Stand-in for the Unity engine's Time, Input, KeyCode, PlayerPrefs, Application, Screen, Debug and LayerMask (UnityEngine), driven by EngineHost.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		// Inside FixedUpdate deltaTime is the fixed step, as in Unity.
		public static float deltaTime { get { return EngineHost.inFixed ? fixedDeltaTime : EngineHost.FrameTime * timeScale; } }
		/// <summary>
		/// Read-only here and always equal to the host's frame length, whereas Unity's
		/// fixedDeltaTime is a settable physics step that does not follow the frame rate.
		/// </summary>
		public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode { Space = 32, Escape = 27, G = 103, J = 106, R = 114, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	// Keys as the host presses them (EngineHost.KeyDown/KeyUp/TapKey).
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void EndFrame()
		{
			down.Clear();
			foreach (KeyCode k in tapped) held.Remove(k);
			tapped.Clear();
		}

		internal static void Clear() { held.Clear(); down.Clear(); tapped.Clear(); }
	}

	// Kept in persistentDataPath/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line per entry, escaped;
	// written by Save, by EngineHost.Quit and at the end of any frame that changed it.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		internal static bool dirty;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; dirty = true; }
		public static void SetFloat(string key, float value) { prefs[key] = value; dirty = true; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; dirty = true; }
		public static void DeleteAll() { prefs.Clear(); dirty = true; }

		public static void Save()
		{
			StringBuilder s = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in prefs)
			{
				char type = kv.Value is int ? 'i' : kv.Value is float ? 'f' : 's';
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				s.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			try { File.WriteAllText(FilePath, s.ToString()); }
			catch (IOException e) { throw new PlayerPrefsException("Could not write " + FilePath + ": " + e.Message); }
			dirty = false;
		}

		internal static void Load()
		{
			prefs.Clear();
			dirty = false;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllText(FilePath).Split('\n'))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else prefs[key] = v;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}

	public class PlayerPrefsException : System.Exception
	{
		public PlayerPrefsException(string message) : base(message) { }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

		/// <summary>
		/// Only writes the address to the host log; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Log.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			EngineHost.Log.WriteLine("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		/// <summary>
		/// The level name is ignored: the operation is only queued for EngineHost, while Unity
		/// loads the named scene.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.loads.Add(op);
			return op;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 480 size, where Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		/// <summary>
		/// Warnings and errors go to the log exactly like plain messages, with no level marker,
		/// unlike Unity, which keeps the three levels apart.
		/// </summary>
		public static void LogWarning(object message) { Write(message); }
		public static void LogError(object message) { Write(message); }
		static void Write(object message) { EngineHost.Log.WriteLine("[log] " + message); }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		// Unity's built-in layers and the project's own ones that src names.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "World", "Player", "Collectables" };
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName); }
	}
}

// The start: builds the scene in code, runs frames and turns typed commands into the taps, keys
// and physics events that the engine would deliver. One command a line; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Game
{
	public static TextWriter Out = Console.Out;

	public static void Start(string saveFolder)
	{
		EngineHost.Reset(saveFolder);
		B.Panels.Clear();
		GameObject root = B.Obj("Scene", null, false);
		B.Prefabs = B.Obj("Prefabs", null, false).transform;
		Scene.Build(root.transform);
		root.SetActive(true);
		Frames(1);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Step();
	}

	// Runs one command line; false once the session should end.
	public static bool Run(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		// Object names may hold spaces ("Vehicle Icon 0"): a name is the rest of the line.
		string rest = line.Trim().Substring(a[0].Length).Trim();
		switch (a[0])
		{
		case "frames": Frames(a.Length > 1 ? int.Parse(a[1]) : 1); break;
		case "tap": Send(Tappable(rest), "OnPress", true, "OnClick", null, "OnPress", false); break;
		case "press": Send(Tappable(rest), "OnPress", true); break;
		case "hover": Send(Tappable(rest), "OnHover", true); break;
		case "release": Send(Tappable(rest), "OnDragEnd", null, "OnPress", false); break;
		case "drag": // the finger stays down until "release NAME"
			Vector2 d = new Vector2(float.Parse(a[a.Length - 2]), float.Parse(a[a.Length - 1]));
			Send(Tappable(string.Join(" ", a, 1, a.Length - 3)), "OnDragStart", null, "OnDrag", d); break;
		case "slide": // slide FROM > TO: a finger moving from one button onto another
			string[] ft = rest.Split('>');
			GameObject from = Tappable(ft[0].Trim()), to = Tappable(ft[1].Trim());
			from.SendMessage("OnDragOut", from, SendMessageOptions.DontRequireReceiver);
			Send(to, "OnDragOver", from); break;
		case "key": EngineHost.TapKey(Key(a[1])); Frames(1); break;
		case "hold": EngineHost.KeyDown(Key(a[1])); Frames(1); break;
		case "up": EngineHost.KeyUp(Key(a[1])); Frames(1); break;
		case "screen": Out.Write(Screen()); break;
		case "crash": Events.Crash(float.Parse(a[1]), string.Join(" ", a, 2, a.Length - 2)); break;
		case "air": Events.Wheels(false, false, 0f); break;
		case "twowheels": Events.Wheels(true, false, 0f); break;
		case "ground": Events.Wheels(true, true, 0f); break;
		case "skid": Events.Wheels(true, true, a.Length > 1 ? float.Parse(a[1]) : 5f); break;
		case "flip": Events.Flip(a.Length > 1 ? float.Parse(a[1]) : 180f, a.Length > 2 && a[2] == "side"); break;
		case "place": Events.Place(rest); break;
		case "quit": EngineHost.Quit(); return false;
		default: Out.WriteLine("unknown command: " + a[0]); break;
		}
		return !EngineHost.QuitRequested;
	}

	static KeyCode Key(string name)
	{
		Dictionary<string, KeyCode> alias = new Dictionary<string, KeyCode> {
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
			{ "right", KeyCode.RightArrow } };
		return alias.ContainsKey(name.ToLower()) ? alias[name.ToLower()] : (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	// Taps reach an object only while it is active and its collider is enabled, as NGUI's.
	public static GameObject Tappable(string name)
	{
		foreach (GameObject go in EngineHost.AllObjects())
			if (go.name == name && go.activeInHierarchy && go.collider != null && go.collider.enabled) return go;
		throw new InvalidOperationException("nothing to tap named " + name);
	}

	// Sends messages (name, argument pairs) to one object, then runs a frame.
	static void Send(GameObject go, params object[] messages)
	{
		for (int i = 0; i < messages.Length; i += 2)
		{
			if (messages[i + 1] == null) go.SendMessage((string)messages[i], SendMessageOptions.DontRequireReceiver);
			else go.SendMessage((string)messages[i], messages[i + 1], SendMessageOptions.DontRequireReceiver);
		}
		Frames(1);
	}

	// The screen: the panels that are up, then every shown label's text (NGUI colour tags removed).
	// A widget faded out to alpha 0 (a dock slid away) is not shown.
	public static string Screen()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("== up: " + string.Join(", ", B.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)));
		foreach (GameObject go in EngineHost.AllObjects())
		{
			UILabel l = go.GetComponent<UILabel>();
			if (l == null || !l.enabled || !go.activeInHierarchy || l.finalAlpha <= 0f || string.IsNullOrEmpty(l.text)) continue;
			s.AppendLine("  " + go.name + ": " + Regex.Replace(l.text, @"\[([0-9A-Fa-f]{6}|-)\]", "").Replace("\n", " / "));
		}
		return s.ToString();
	}
}

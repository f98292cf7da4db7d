// Stand-in for the Unity engine's coroutine types (UnityEngine): Coroutine, YieldInstruction, WaitForEndOfFrame, WWW (local files only) and AsyncOperation.
using System.Collections;
using System.IO;

namespace UnityEngine
{
	public class YieldInstruction { }

	// A running routine; EngineHost resumes it according to what it last yielded.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Finishes at once: a file:// URL succeeds if the file exists, anything else fails as there is no network.
	public sealed class WWW
	{
		public readonly string error;

		public WWW(string url)
		{
			if (!url.StartsWith("file://")) { error = "No network: " + url; return; }
			string path = url.Substring(7);
			while (path.StartsWith("//")) path = path.Substring(1);
			if (!File.Exists(path)) error = "Couldn't open file " + path;
		}
	}

	// A level load that finishes over four frames (the scene's objects are all built by the host).
	public sealed class AsyncOperation : YieldInstruction
	{
		public float progress { get; private set; }
		public bool isDone { get; private set; }

		internal void Tick()
		{
			progress = Mathf.Min(1f, progress + 0.25f);
			if (progress < 1f) return;
			isDone = true;
			EngineHost.loads.Remove(this);
		}
	}
}

// Stand-in for the Unity engine's audio, rendering and effect components (UnityEngine): they hold their state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying { get; private set; }
		// Like Unity, a disabled source or one on an inactive object does not start.
		public void Play() { isPlaying = enabled && gameObject.activeInHierarchy; }
		public void Stop() { isPlaying = false; }
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		// The array is copied both ways, as Unity does; materials are shared, not instanced.
		public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = value != null ? (Material[])value.Clone() : new Material[0]; } }
		public Material material
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetWidth(float start, float end) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];

		public void Clear()
		{
			vertices = normals = new Vector3[0]; tangents = new Vector4[0]; triangles = new int[0]; colors = new Color[0]; uv = new Vector2[0];
		}

		// Nothing here culls or reads bounds, so there is nothing to recalculate.
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, farClipPlane = 1000;
		public int cullingMask = -1;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}
}

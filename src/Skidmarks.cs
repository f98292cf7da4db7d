/*
 * Builds one shared mesh of tyre marks. Callers add ground sections through AddSkidMark, passing
 * back the index returned for the previous section. LateUpdate turns each new linked pair into a
 * quad in a ring of MaxMarks slots, so the newest marks overwrite the oldest, each black with
 * alpha from its intensity. Whenever new sections reach the mesh, a timer restarts, and Update
 * reports the Drift stunt as active until half a second passes without any.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One point along a mark; lastIndex is the section it joins, and -1 starts a strip.
/// </summary>
public class MarkSection
{
	public Vector3 pos = Vector3.zero;
	public Vector3 normal = Vector3.zero;
	public Vector4 tangent = Vector4.zero;
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
	public float intensity;
	public int lastIndex;
}

public class Skidmarks : MonoBehaviour
{   
	int IndexShift = 0;
	#region Variables

	public static Skidmarks Instance;
	public int MaxMarks = 1024;
	public float GroundOffset = 0.02f;
	public float MinDistance = 0.1f;
	int	_LastSkidmarkUID = 0;
	public int LastSkidmarkUID
	{
		set { _LastSkidmarkUID = value; }
		get { return _LastSkidmarkUID; }
	}
	
	List<MarkSection> SkidmarkData = new List<MarkSection>();

	/// <summary>
	/// Seconds since new sections last reached the mesh; starting at 99 keeps the drift stunt off
	/// until marks appear.
	/// </summary>
	float LastSkidTime = 99.0f;

	/// <summary>
	/// Ring slot for the next quad, wrapping at MaxMarks; LastSkidmarkUpdateUID counts sections
	/// already turned into quads.
	/// </summary>
	int LastUpdatedSkidID = 0;
	int LastSkidmarkUpdateUID = 0;

	Vector3[] CachedVertices;

	Vector3[] CachedNormals;

	Vector4[] CachedTangents;

	int[] CachedTriangles;

	Color[] CachedColors;
	
	Vector2[] CachedUVs;

	MeshFilter meshFilter;

	#endregion Variables

	#region MonoCallbacks
	
	void Awake()
	{
		Instance = this;
		meshFilter = GetComponent<MeshFilter>();
		if(meshFilter != null)
			meshFilter.mesh = new Mesh();

		Mesh ResultMesh = meshFilter.mesh;
	
		// Each quad gets fixed UVs 0..1 and triangles (0,2,1) and (2,3,1); the arrays hold one
		// quad more than MaxMarks.
		Vector2[] CachedUVs = new Vector2[MaxMarks*4 + 4];
		int[] CachedTriangles = new int[MaxMarks*6 + 6];
		for(int e = 0; e < MaxMarks; e++)
		{
			CachedUVs[e*4 + 0] = new Vector2(0.0f, 0.0f);
			CachedUVs[e*4 + 1] = new Vector2(1.0f, 0.0f);
			CachedUVs[e*4 + 2] = new Vector2(0.0f, 1.0f);
			CachedUVs[e*4 + 3] = new Vector2(1.0f, 1.0f);

			CachedTriangles[e*6 + 0] = e*4 + 0;
			CachedTriangles[e*6 + 1] = e*4 + 2;
			CachedTriangles[e*6 + 2] = e*4 + 1;
			CachedTriangles[e*6 + 3] = e*4 + 2;
			CachedTriangles[e*6 + 4] = e*4 + 3;
			CachedTriangles[e*6 + 5] = e*4 + 1;
		}

		this.CachedVertices = new Vector3[MaxMarks*4 + 4];
		this.CachedNormals = new Vector3[MaxMarks*4 + 4];
		this.CachedTangents = new Vector4[MaxMarks*4 + 4];
		this.CachedTriangles = CachedTriangles;
		this.CachedColors = new Color[MaxMarks*4 + 4];
		this.CachedUVs = CachedUVs;
	}

	#endregion MonoCallbacks

	#region MyFunctions

	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int LastIndex)
	{
		// Negative intensity adds nothing and returns -1.
		intensity = Mathf.Clamp(intensity, float.MinValue, 1.0f);
		if(intensity < 0.0f) return -1;

		MarkSection MarkData = new MarkSection();
		SkidmarkData.Add(MarkData);
		LastSkidmarkUID++;

		// The new section is at LastSkidmarkUID-1 while that counter matches the list count.
		SkidmarkData[LastSkidmarkUID-1].pos = pos + normal * GroundOffset;
		SkidmarkData[LastSkidmarkUID-1].normal = normal;
		SkidmarkData[LastSkidmarkUID-1].intensity = intensity;
		SkidmarkData[LastSkidmarkUID-1].lastIndex = LastIndex;
		
		if(SkidmarkData[LastSkidmarkUID-1].lastIndex != -1)
		{
			MarkSection Mark1 = SkidmarkData[LastSkidmarkUID-1];
			MarkSection Mark2 = SkidmarkData[LastIndex];
			
			Vector3 temp = Mark1.pos - Mark2.pos;
			// The cross product of the travel step and the normal lies across the mark, so the
			// edges sit half a width on each side.
			Vector3 direction = Vector3.Cross(temp, normal).normalized;
			
			Mark1.posl = Mark1.pos + direction * width * 0.5f;
			Mark1.posr = Mark1.pos - direction * width * 0.5f;
			Mark1.tangent = new Vector4(direction.x, direction.y, direction.z, 1.0f);
			
			// A strip's first section has no direction of its own, so it takes this section's
			// tangent and edge points.
			if(Mark2.lastIndex == -1)
			{
				Mark2.tangent = Mark1.tangent;
				Mark2.posl = Mark1.pos + direction * width * 0.5f;
				Mark2.posr = Mark1.pos - direction * width * 0.5f;
			}
		}
		
		return (LastSkidmarkUID-1);
	}

	#endregion MyFunctions
	
	#region MonoCallbacks

	void Update() 
	{
		if(LastSkidTime <= 0.5f)
		{
			LastSkidTime += Time.deltaTime;

			StuntManager.Instance.ActiveStunt("Drift");
		}
		else
		{
			StuntManager.Instance.EndStunt("Drift");
		}
	}
	
	void LateUpdate()
	{
		if(SkidmarkData.Count <= 0) return;
		int NewSkidsAmount = LastSkidmarkUID - LastSkidmarkUpdateUID;
		if(NewSkidsAmount <= 0) return;

		Mesh ResultMesh = meshFilter.mesh;
		ResultMesh.Clear();

		LastSkidTime = 0f;

		for(int e = 0; e < NewSkidsAmount; e++)
		{
			MarkSection CurMark = SkidmarkData[LastSkidmarkUpdateUID];
			// Only linked sections make a quad, but every section advances the slot.
			if(CurMark.lastIndex != -1 && CurMark.lastIndex > LastUpdatedSkidID - MaxMarks)
			{
				MarkSection LastMark = SkidmarkData[CurMark.lastIndex];

				// Edges still at zero are filled from the current section.
				if(LastMark.posl == Vector3.zero) LastMark.posl = CurMark.posl;
				if(LastMark.posr == Vector3.zero) LastMark.posr = CurMark.posr;

				CachedVertices[LastUpdatedSkidID*4 + 0] = LastMark.posl;
				CachedVertices[LastUpdatedSkidID*4 + 1] = LastMark.posr;
				CachedVertices[LastUpdatedSkidID*4 + 2] = CurMark.posl;
				CachedVertices[LastUpdatedSkidID*4 + 3] = CurMark.posr;

				CachedNormals[LastUpdatedSkidID*4 + 0] = LastMark.normal;
				CachedNormals[LastUpdatedSkidID*4 + 1] = LastMark.normal;
				CachedNormals[LastUpdatedSkidID*4 + 2] = CurMark.normal;
				CachedNormals[LastUpdatedSkidID*4 + 3] = CurMark.normal;

				CachedTangents[LastUpdatedSkidID*4 + 0] = LastMark.tangent;
				CachedTangents[LastUpdatedSkidID*4 + 1] = LastMark.tangent;
				CachedTangents[LastUpdatedSkidID*4 + 2] = CurMark.tangent;
				CachedTangents[LastUpdatedSkidID*4 + 3] = CurMark.tangent;

				// With MaxMarks 1024 and slot 1000, the range is -24 to 488, so lastIndex 232
				// gives 0.5 and 488 or more gives full alpha.
				float BlendStart = Mathf.InverseLerp(LastUpdatedSkidID-MaxMarks, LastUpdatedSkidID-MaxMarks/2.0f, CurMark.lastIndex);

				CachedColors[LastUpdatedSkidID*4 + 0] = new Color(0.0f, 0.0f, 0.0f, LastMark.intensity * BlendStart);
				CachedColors[LastUpdatedSkidID*4 + 1] = new Color(0.0f, 0.0f, 0.0f, LastMark.intensity * BlendStart);
				CachedColors[LastUpdatedSkidID*4 + 2] = new Color(0.0f, 0.0f, 0.0f, CurMark.intensity * BlendStart);
				CachedColors[LastUpdatedSkidID*4 + 3] = new Color(0.0f, 0.0f, 0.0f, CurMark.intensity * BlendStart);
			}

			LastUpdatedSkidID = (LastUpdatedSkidID+1 < MaxMarks)? LastUpdatedSkidID+1 : 0;
			LastSkidmarkUpdateUID++;
		}

		// After Clear, vertices must be set before triangles, because triangle indices have to
		// refer to existing vertices.
		ResultMesh.vertices = CachedVertices;
		ResultMesh.normals = CachedNormals;
		ResultMesh.tangents = CachedTangents;
		ResultMesh.triangles = CachedTriangles;
		ResultMesh.colors = CachedColors;
		ResultMesh.uv = CachedUVs;
		ResultMesh.RecalculateBounds();
	}
	
	#endregion MonoCallbacks
}

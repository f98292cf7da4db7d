/*
 * Holds a growable list of Vector3 positions, starting empty for each instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class VertexData {
	public List<Vector3> PermaVerts = new List<Vector3>();
}

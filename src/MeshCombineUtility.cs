using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Merges mesh instances into one mesh: each instance brings all of its vertices (placed by its
/// matrix) and the triangles of its one sub-mesh.
/// </summary>
public class MeshCombineUtility {
	public struct MeshInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// The result is an indexed triangle list whatever generateStrips asks: a strip holds the same
	/// geometry.
	/// </summary>
	public static Mesh Combine(MeshInstance[] instances, bool generateStrips) {
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();

		foreach(MeshInstance instance in instances) {
			Mesh mesh = instance.mesh;
			int offset = vertices.Count;
			Vector3[] meshVertices = mesh.vertices;
			Vector3[] meshNormals = mesh.normals;
			Vector2[] meshUV = mesh.uv;

			for(int i = 0; i < meshVertices.Length; i++) {
				vertices.Add(instance.transform.MultiplyPoint(meshVertices[i]));
				normals.Add(i < meshNormals.Length ? instance.transform.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
				uv.Add(i < meshUV.Length ? meshUV[i] : Vector2.zero);
			}

			foreach(int index in mesh.GetTriangles(instance.subMeshIndex)) {
				triangles.Add(index + offset);
			}
		}

		Mesh combined = new Mesh();
		combined.name = "Combined Mesh";
		combined.vertices = vertices.ToArray();
		combined.normals = normals.ToArray();
		combined.uv = uv.ToArray();
		combined.triangles = triangles.ToArray();
		return combined;
	}
}

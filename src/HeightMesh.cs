using System;
using UnityEngine;

/// <summary>
/// The walkable surface of one level as triangles (Unity mesh layout: three vertex indices per
/// triangle), used to turn a screen ray into a point on the ground.
/// </summary>
[Serializable]
public class HeightMesh : LevelMesh
{
	public Vector3[] vertices = new Vector3[0];
	public int[] triangles = new int[0];

	/// <summary>
	/// Sets point to the nearest place where the ray hits a triangle (either side) and returns
	/// true; returns false and leaves point alone when it hits none.
	/// </summary>
	public bool GetPointFromRay(Ray ray, ref Vector3 point)
	{
		float nearest = float.MaxValue;
		for(int i = 0; i + 2 < triangles.Length; i += 3)
		{
			float distance;
			if(Intersect(ray, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]], out distance) && distance < nearest)
				nearest = distance;
		}

		if(nearest == float.MaxValue)
			return false;

		point = ray.origin + ray.direction * nearest;
		return true;
	}

	static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance)
	{
		distance = 0f;
		Vector3 edge1 = b - a;
		Vector3 edge2 = c - a;
		Vector3 p = Vector3.Cross(ray.direction, edge2);
		float determinant = Vector3.Dot(edge1, p);
		if(Mathf.Abs(determinant) < 0.0000001f)
			return false;

		float inverse = 1f / determinant;
		Vector3 s = ray.origin - a;
		float u = Vector3.Dot(s, p) * inverse;
		if(u < 0f || u > 1f)
			return false;

		Vector3 q = Vector3.Cross(s, edge1);
		float v = Vector3.Dot(ray.direction, q) * inverse;
		if(v < 0f || u + v > 1f)
			return false;

		distance = Vector3.Dot(edge2, q) * inverse;
		return distance >= 0f;
	}
}

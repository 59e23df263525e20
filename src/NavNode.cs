using System;
using UnityEngine;

/// <summary>
/// One walkable convex polygon (a triangle or a quad) of a path mesh. Corners are given in order
/// around the polygon, either winding. Two nodes are neighbours when they have an edge with the
/// same two corners.
/// </summary>
[Serializable]
public class NavNode
{
	const float EPSILON = 0.0001f;
	const float SAME_POINT_SQR_DISTANCE = 0.001f * 0.001f;

	public Vector3[] corners = new Vector3[0];
	/// <summary>
	/// Area type of the polygon; the path cost through it is multiplied by the agent's cost
	/// factor for this index.
	/// </summary>
	public int area;

	public Vector3 center
	{
		get
		{
			Vector3 sum = Vector3.zero;
			foreach(Vector3 corner in corners)
				sum += corner;
			return sum / corners.Length;
		}
	}

	public bool SharesEdge(NavNode other, out Line edge)
	{
		for(int i = 0; i < corners.Length; i++)
		{
			Vector3 a = corners[i];
			Vector3 b = corners[(i + 1) % corners.Length];

			for(int j = 0; j < other.corners.Length; j++)
			{
				Vector3 c = other.corners[j];
				Vector3 d = other.corners[(j + 1) % other.corners.Length];

				if((SamePoint(a, c) && SamePoint(b, d)) || (SamePoint(a, d) && SamePoint(b, c)))
				{
					edge = new Line(a, b);
					return true;
				}
			}
		}

		edge = null;
		return false;
	}

	/// <summary>
	/// True when the point lies over or under the polygon (XZ plane, border included).
	/// </summary>
	public bool Contains(Vector3 point)
	{
		bool left = false;
		bool right = false;
		for(int i = 0; i < corners.Length; i++)
		{
			Vector3 a = corners[i];
			Vector3 b = corners[(i + 1) % corners.Length];
			float side = (b.x - a.x) * (point.z - a.z) - (b.z - a.z) * (point.x - a.x);
			if(side > EPSILON)
				left = true;
			else if(side < -EPSILON)
				right = true;
		}
		return !(left && right);
	}

	/// <summary>
	/// Height of the polygon's surface at the point's XZ position, from the triangle fan around
	/// the first corner.
	/// </summary>
	public float GetHeight(Vector3 point)
	{
		float nearestHeight = corners[0].y;
		float nearestOutside = float.MaxValue;

		for(int i = 1; i < corners.Length - 1; i++)
		{
			Vector3 a = corners[0];
			Vector3 b = corners[i];
			Vector3 c = corners[i + 1];

			float denominator = (b.z - c.z) * (a.x - c.x) + (c.x - b.x) * (a.z - c.z);
			if(Mathf.Abs(denominator) < EPSILON * EPSILON)
				continue;

			float wa = ((b.z - c.z) * (point.x - c.x) + (c.x - b.x) * (point.z - c.z)) / denominator;
			float wb = ((c.z - a.z) * (point.x - c.x) + (a.x - c.x) * (point.z - c.z)) / denominator;
			float wc = 1f - wa - wb;
			float height = wa * a.y + wb * b.y + wc * c.y;

			float outside = -Mathf.Min(wa, Mathf.Min(wb, wc));
			if(outside <= EPSILON)
				return height;

			if(outside < nearestOutside)
			{
				nearestOutside = outside;
				nearestHeight = height;
			}
		}

		return nearestHeight;
	}

	/// <summary>
	/// The point itself put on the surface when the polygon contains it, otherwise the nearest
	/// point of the polygon's border (measured on the XZ plane).
	/// </summary>
	public Vector3 ClosestPoint(Vector3 point)
	{
		if(Contains(point))
			return new Vector3(point.x, GetHeight(point), point.z);

		Vector3 closest = corners[0];
		float closestSqrDistance = float.MaxValue;
		for(int i = 0; i < corners.Length; i++)
		{
			Vector3 a = corners[i];
			Vector3 b = corners[(i + 1) % corners.Length];
			float abx = b.x - a.x;
			float abz = b.z - a.z;
			float sqrLength = abx * abx + abz * abz;

			float t = sqrLength > 0f ? Mathf.Clamp01(((point.x - a.x) * abx + (point.z - a.z) * abz) / sqrLength) : 0f;
			Vector3 candidate = Vector3.Lerp(a, b, t);
			float dx = point.x - candidate.x;
			float dz = point.z - candidate.z;
			float sqrDistance = dx * dx + dz * dz;

			if(sqrDistance < closestSqrDistance)
			{
				closestSqrDistance = sqrDistance;
				closest = candidate;
			}
		}
		return closest;
	}

	static bool SamePoint(Vector3 a, Vector3 b)
	{
		return (a - b).sqrMagnitude < SAME_POINT_SQR_DISTANCE;
	}

	public override string ToString()
	{
		string text = "NavNode area " + area + ":";
		foreach(Vector3 corner in corners)
			text += " " + corner;
		return text;
	}
}

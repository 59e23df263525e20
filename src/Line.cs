using UnityEngine;

/// <summary>
/// A segment between two points. Intersection tests are made on the XZ plane; distances in 3D.
/// </summary>
public class Line
{
	const float EPSILON = 0.00001f;

	public Vector3 start;
	public Vector3 end;

	public Line(Vector3 start, Vector3 end)
	{
		this.start = start;
		this.end = end;
	}

	public Vector3 center
	{
		get { return (start + end) * 0.5f; }
	}

	/// <summary>
	/// Squared distance from the point to the nearest point of the segment.
	/// </summary>
	public float SqrDistance(Vector3 point)
	{
		Vector3 direction = end - start;
		float sqrLength = direction.sqrMagnitude;
		if(sqrLength < EPSILON * EPSILON)
			return (point - start).sqrMagnitude;

		float t = Mathf.Clamp01(Vector3.Dot(point - start, direction) / sqrLength);
		return (point - (start + direction * t)).sqrMagnitude;
	}

	/// <summary>
	/// True when the two segments meet on the XZ plane, touching end points included.
	/// </summary>
	public static bool LineIntersects(Line a, Line b)
	{
		float d1 = Orientation(b.start, b.end, a.start);
		float d2 = Orientation(b.start, b.end, a.end);
		float d3 = Orientation(a.start, a.end, b.start);
		float d4 = Orientation(a.start, a.end, b.end);

		if(((d1 > EPSILON && d2 < -EPSILON) || (d1 < -EPSILON && d2 > EPSILON)) &&
		   ((d3 > EPSILON && d4 < -EPSILON) || (d3 < -EPSILON && d4 > EPSILON)))
			return true;

		return (Mathf.Abs(d1) <= EPSILON && OnSegment(b, a.start))
			|| (Mathf.Abs(d2) <= EPSILON && OnSegment(b, a.end))
			|| (Mathf.Abs(d3) <= EPSILON && OnSegment(a, b.start))
			|| (Mathf.Abs(d4) <= EPSILON && OnSegment(a, b.end));
	}

	// Cross product of (to - from) and (point - from) on the XZ plane: positive on the left.
	static float Orientation(Vector3 from, Vector3 to, Vector3 point)
	{
		return (to.x - from.x) * (point.z - from.z) - (to.z - from.z) * (point.x - from.x);
	}

	// For a point already known to lie on the segment's line.
	static bool OnSegment(Line line, Vector3 point)
	{
		return point.x >= Mathf.Min(line.start.x, line.end.x) - EPSILON && point.x <= Mathf.Max(line.start.x, line.end.x) + EPSILON
			&& point.z >= Mathf.Min(line.start.z, line.end.z) - EPSILON && point.z <= Mathf.Max(line.start.z, line.end.z) + EPSILON;
	}
}

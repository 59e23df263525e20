using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The walkable polygons of one level. Paths are searched with A* over nodes that share an edge
/// and smoothed by NavPath.
/// </summary>
[Serializable]
public class PathMesh : LevelMesh
{
	public NavNode[] nodes = new NavNode[0];

	[NonSerialized]
	int[][] links;
	[NonSerialized]
	Vector3[] centers;

	/// <summary>
	/// The node under or over the position; where polygons overlap, the one whose surface is
	/// nearest in height. With exact false, a position off the mesh gives the nearest node.
	/// </summary>
	public NavNode GetNodeFromPosition(Vector3 position, bool exact)
	{
		NavNode found = null;
		float foundDistance = float.MaxValue;

		foreach(NavNode node in nodes)
		{
			if(node.Contains(position))
			{
				float distance = Mathf.Abs(node.GetHeight(position) - position.y);
				if(distance < foundDistance)
				{
					found = node;
					foundDistance = distance;
				}
			}
		}

		if(found != null || exact)
			return found;

		foreach(NavNode node in nodes)
		{
			float distance = (node.ClosestPoint(position) - position).sqrMagnitude;
			if(distance < foundDistance)
			{
				found = node;
				foundDistance = distance;
			}
		}
		return found;
	}

	/// <summary>
	/// Path from one point to another over the mesh. A target off the mesh, or one the agent
	/// cannot reach, is replaced by the nearest point it can reach. costFactors multiply the cost
	/// of walking through each area index (missing entries count 1, zero or less is impassable).
	/// </summary>
	public NavPath FindPath(Vector3 from, Vector3 to, float[] costFactors)
	{
		NavNode startNode = GetNodeFromPosition(from, false);
		if(startNode == null)
			return new NavPath(from, to, true);

		BuildLinks();

		int start = Array.IndexOf(nodes, startNode);
		int end = Array.IndexOf(nodes, GetNodeFromPosition(to, false));
		Vector3 target = nodes[end].ClosestPoint(to);

		float heuristicFactor = 1f;
		if(costFactors != null)
		{
			foreach(float factor in costFactors)
			{
				if(factor > 0f && factor < heuristicFactor)
					heuristicFactor = factor;
			}
		}

		float[] cost = new float[nodes.Length];
		int[] previous = new int[nodes.Length];
		bool[] closed = new bool[nodes.Length];
		for(int i = 0; i < nodes.Length; i++)
		{
			cost[i] = float.MaxValue;
			previous[i] = -1;
		}

		List<int> open = new List<int>();
		cost[start] = 0f;
		open.Add(start);

		while(open.Count > 0)
		{
			int bestIndex = 0;
			float bestEstimate = float.MaxValue;
			for(int i = 0; i < open.Count; i++)
			{
				float estimate = cost[open[i]] + Vector3.Distance(centers[open[i]], target) * heuristicFactor;
				if(estimate < bestEstimate)
				{
					bestEstimate = estimate;
					bestIndex = i;
				}
			}

			int current = open[bestIndex];
			open.RemoveAt(bestIndex);
			closed[current] = true;

			if(current == end)
				break;

			foreach(int next in links[current])
			{
				if(closed[next])
					continue;

				float factor = GetCostFactor(costFactors, nodes[next].area);
				if(factor <= 0f)
					continue;

				float nextCost = cost[current] + Vector3.Distance(centers[current], centers[next]) * factor;
				if(nextCost < cost[next])
				{
					if(cost[next] == float.MaxValue)
						open.Add(next);
					cost[next] = nextCost;
					previous[next] = current;
				}
			}
		}

		int goal = end;
		if(!closed[end])
		{
			float nearest = float.MaxValue;
			for(int i = 0; i < nodes.Length; i++)
			{
				if(!closed[i])
					continue;

				Vector3 point = nodes[i].ClosestPoint(to);
				float distance = (point - to).sqrMagnitude;
				if(distance < nearest)
				{
					nearest = distance;
					goal = i;
					target = point;
				}
			}
		}

		List<NavNode> corridor = new List<NavNode>();
		for(int i = goal; i != -1; i = previous[i])
			corridor.Insert(0, nodes[i]);

		NavPath path = new NavPath(from, target);
		foreach(NavNode node in corridor)
			path.AddNode(node);
		path.PostProcess();

		return path;
	}

	static float GetCostFactor(float[] costFactors, int area)
	{
		if(costFactors == null || area < 0 || area >= costFactors.Length)
			return 1f;
		return costFactors[area];
	}

	void BuildLinks()
	{
		if(links != null && links.Length == nodes.Length)
			return;

		List<int>[] found = new List<int>[nodes.Length];
		centers = new Vector3[nodes.Length];
		for(int i = 0; i < nodes.Length; i++)
		{
			found[i] = new List<int>();
			centers[i] = nodes[i].center;
		}

		for(int i = 0; i < nodes.Length; i++)
		{
			for(int j = i + 1; j < nodes.Length; j++)
			{
				Line edge;
				if(nodes[i].SharesEdge(nodes[j], out edge))
				{
					found[i].Add(j);
					found[j].Add(i);
				}
			}
		}

		links = new int[nodes.Length][];
		for(int i = 0; i < nodes.Length; i++)
			links[i] = found[i].ToArray();
	}
}

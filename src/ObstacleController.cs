using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps move targets out of obstacles: the colliders set in the inspector and every agent with
/// a collider (on its puppet or itself) that is standing still. Walking agents are dynamic
/// obstacles, which others do not avoid. Bounds are compared on the XZ plane, widened by the
/// moving agent's own size; a target is moved to the side facing the agent, on the level's path
/// mesh where possible.
/// </summary>
[AddComponentMenu("Navigation/Obstacle Controller")]
public class ObstacleController : MonoBehaviour
{
	public enum Avoidance
	{
		NONE,
		OBSTACLE
	}

	static ObstacleController instance;

	public Collider[] obstacles = new Collider[0];

	List<Agent> dynamicAgents = new List<Agent>();

	public static ObstacleController get
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	/// <summary>
	/// Moves the target to the nearest point outside the obstacles around it. Returns OBSTACLE
	/// when the target was moved and the agent is still more than distance away from the new
	/// target; NONE when nothing was in the way or the agent reaches the free spot within
	/// distance (the blocked point then counts as reached).
	/// </summary>
	public Avoidance GetSafeTargetPosition(Agent agent, float distance, ref Vector3 target)
	{
		List<Bounds> blocking = new List<Bounds>();
		foreach(Collider obstacle in obstacles)
		{
			if(obstacle != null && obstacle.enabled)
				blocking.Add(obstacle.bounds);
		}
		foreach(Agent other in GameController.get.agents)
		{
			if(other == agent || dynamicAgents.Contains(other))
				continue;

			Collider collider = GetCollider(other);
			if(collider != null)
				blocking.Add(collider.bounds);
		}

		Collider own = GetCollider(agent);
		float radius = own != null ? Mathf.Max(own.bounds.extents.x, own.bounds.extents.z) : 0f;

		PathMesh mesh = PathFinder.get != null ? PathFinder.get.GetMesh(agent.scene) : null;

		// A target pushed out of one obstacle may land in another one.
		bool moved = false;
		for(int pass = 0; pass <= blocking.Count; pass++)
		{
			bool pushed = false;
			foreach(Bounds bounds in blocking)
			{
				if(PushOut(bounds, radius, agent.position, mesh, ref target))
					pushed = true;
			}
			if(!pushed)
				break;
			moved = true;
		}

		if(moved && (target - agent.position).magnitude > distance)
			return Avoidance.OBSTACLE;
		return Avoidance.NONE;
	}

	/// <summary>
	/// A dynamic (walking) agent is no obstacle to others; a standing one is.
	/// </summary>
	public void MakeObstacleDynamic(Agent agent, bool dynamic)
	{
		if(dynamic)
		{
			if(!dynamicAgents.Contains(agent))
				dynamicAgents.Add(agent);
		}
		else
		{
			dynamicAgents.Remove(agent);
		}
	}

	static Collider GetCollider(Agent agent)
	{
		Collider collider = agent.puppet != null ? agent.puppet.GetComponent<Collider>() : null;
		if(collider == null)
			collider = agent.GetComponent<Collider>();
		return collider != null && collider.enabled && collider.gameObject.activeInHierarchy ? collider : null;
	}

	/// <summary>
	/// Moves a target inside the widened bounds to the nearest of the four sides' points that
	/// lies on the walkable mesh (any side when none does), preferring the side facing the agent.
	/// </summary>
	static bool PushOut(Bounds bounds, float radius, Vector3 from, PathMesh mesh, ref Vector3 target)
	{
		float minX = bounds.min.x - radius;
		float maxX = bounds.max.x + radius;
		float minZ = bounds.min.z - radius;
		float maxZ = bounds.max.z + radius;

		if(target.x <= minX || target.x >= maxX || target.z <= minZ || target.z >= maxZ)
			return false;

		Vector3[] sides = new Vector3[]
		{
			new Vector3(minX, target.y, target.z),
			new Vector3(maxX, target.y, target.z),
			new Vector3(target.x, target.y, minZ),
			new Vector3(target.x, target.y, maxZ)
		};

		Vector3 best = sides[0];
		float bestDistance = float.MaxValue;
		bool bestWalkable = false;
		foreach(Vector3 side in sides)
		{
			bool walkable = mesh != null && mesh.GetNodeFromPosition(side, true) != null;
			float distance = (side - from).sqrMagnitude;
			if((walkable && !bestWalkable) || (walkable == bestWalkable && distance < bestDistance))
			{
				best = side;
				bestDistance = distance;
				bestWalkable = walkable;
			}
		}

		target = best;
		return true;
	}
}

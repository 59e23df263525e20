using System.Collections;
using UnityEngine;

/// <summary>
/// Walks the agent to the target along the path the level's PathFinder finds (straight when the
/// level has none), at the template's speed, playing the movement animation and, for the
/// player, the movement sound.
/// </summary>
public class MoveAction : AgentAction
{
	public Vector3 target;
	public MovementType movementType;
	/// <summary>
	/// Walk straight to the target without asking the PathFinder.
	/// </summary>
	public bool ignorePathfinding = false;
	/// <summary>
	/// The angle (y-axis counter-clockwise from global z-axis) wanted at the end of the move;
	/// kept with the action's saved data.
	/// </summary>
	public float targetAngle = 0.0f;
	public float customSpeed = 0.0f;
	public string customAnimation = string.Empty;

	NavPath path;
	int pathIndex;

	/// <summary>
	/// An action restored from a save is made from its type alone (see Agent.storageData).
	/// </summary>
	public MoveAction() : this(Vector3.zero, 0.0f, MovementType.NORMAL) { }

	public MoveAction(Vector3 target) : this(target, 0.0f, MovementType.NORMAL) { }

	public MoveAction(Vector3 target, float targetAngle, MovementType movementType) :
		this(target, targetAngle, movementType, false, 0.0f, string.Empty) { }

	public MoveAction(Vector3 target, float targetAngle, MovementType movementType, bool ignorePathfinding, float customSpeed, string customAnimation)
	{
		this.target = target;
		this.targetAngle = targetAngle;
		this.movementType = movementType;
		this.ignorePathfinding = ignorePathfinding;
		this.customSpeed = customSpeed;
		this.customAnimation = customAnimation;
	}

	public override void Init(Agent agent)
	{
		base.Init(agent);

		path = CalculatePath(agent);
		agent.LookAt(path[pathIndex]);

		float pathLength = 0f;
		Vector3 from = agent.position;
		for(int i = 0; i < path.Count; i++)
		{
			Vector3 point = path[i];
			if(ObstacleController.get != null)
				ObstacleController.get.GetSafeTargetPosition(agent, 0, ref point);
			pathLength += (point - from).magnitude;
			from = point;
		}

		// A move shorter than one step does not start the walk animation.
		if(pathLength > GetSpeed(agent) * Time.deltaTime)
			agent.AddAction(new AnimationAction(GetAnimationName(agent), true, false, true, 0.2f), true);

		if(ObstacleController.get != null)
			ObstacleController.get.MakeObstacleDynamic(agent, true);

		if(agent is Player)
		{
			Player player = agent as Player;
			string moveSound = movementType == MovementType.NORMAL ? player.moveNormalSound : player.moveFastSound;

			if(AudioController.get.HasSound(moveSound))
				AudioController.get.PlaySound("_PlayerMoveSound", moveSound, AudioController.Loop(true), AudioController.Pauseable(true));
		}
	}

	public override void Execute(Agent agent)
	{
		base.Execute(agent);

		Walk(agent, Time.deltaTime * GetSpeed(agent));
	}

	public override void Done(Agent agent)
	{
		base.Done(agent);

		agent.AddAction(new AnimationAction("Idle", true, false, true, 0.2f), this);

		pathIndex = 0;
		agent.moveVector = Vector3.zero;
		if(ObstacleController.get != null)
			ObstacleController.get.MakeObstacleDynamic(agent, false);

		if(agent is Player)
			AudioController.get.StopSound("_PlayerMoveSound");
	}

	/// <summary>
	/// Moves the agent up to distance along the path; a point reached with distance to spare
	/// passes the rest on to the next point in the same frame.
	/// </summary>
	void Walk(Agent agent, float distance)
	{
		Vector3 targetPos = path[pathIndex];
		ObstacleController.Avoidance avoidance = ObstacleController.Avoidance.NONE;

		if(ObstacleController.get != null)
			avoidance = ObstacleController.get.GetSafeTargetPosition(agent, distance, ref targetPos);

		Vector3 diff = targetPos - agent.position;
		float mag = diff.magnitude;

		if(mag < distance)
		{
			agent.position = targetPos;

			if(avoidance == ObstacleController.Avoidance.OBSTACLE)
			{
				Walk(agent, distance - mag);
			}
			else if(pathIndex == path.Count - 1)
			{
				isDone = true;
			}
			else
			{
				pathIndex++;
				Walk(agent, distance - mag);
			}
		}
		else
		{
			agent.moveVector = diff / mag * distance;
			agent.position += agent.moveVector;

			agent.LookAt(targetPos);
		}
	}

	float GetSpeed(Agent agent)
	{
		return movementType == MovementType.CUSTOM ? customSpeed : agent.template.movement.speed[movementType];
	}

	string GetAnimationName(Agent agent)
	{
		return movementType == MovementType.CUSTOM ? customAnimation : agent.template.movement.animation[movementType];
	}

	NavPath CalculatePath(Agent agent)
	{
		pathIndex = 0;

		if(ignorePathfinding || PathFinder.get == null)
			return new NavPath(agent.position, target, true);

		return PathFinder.get.GetMesh(agent.scene).FindPath(agent.position, target, agent.template.costFactors);
	}

	public override Hashtable storageData
	{
		get
		{
			Hashtable data = base.storageData;
			data["target"] = target;
			data["targetAngle"] = targetAngle;
			data["movementType"] = (int)movementType;
			data["ignorePathfinding"] = ignorePathfinding;
			data["customSpeed"] = customSpeed;
			data["customAnimation"] = customAnimation;
			return data;
		}
		set
		{
			base.storageData = value;
			target = (Vector3)value["target"];
			targetAngle = (float)value["targetAngle"];
			movementType = (MovementType)((int)value["movementType"]);
			ignorePathfinding = (bool)value["ignorePathfinding"];
			customSpeed = (float)value["customSpeed"];
			customAnimation = (string)value["customAnimation"];
		}
	}

	public override Hashtable storageDataDefaults
	{
		get
		{
			Hashtable data = base.storageDataDefaults;
			data["target"] = Vector3.zero;
			data["targetAngle"] = 0.0f;
			data["movementType"] = (int)MovementType.NORMAL;
			data["ignorePathfinding"] = false;
			data["customSpeed"] = 0.0f;
			data["customAnimation"] = string.Empty;
			return data;
		}
	}
}

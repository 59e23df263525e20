#region Using Statements

using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// Used by the agent to move towards the specified target position
/// </summary>
public class PirateChaseAction : AgentAction
{
	/// <summary>
	/// The position that the agent will move towards
	/// </summary>
    public Vector3 target;
    /// <summary>
    /// Which movement animation type to use
    /// </summary>
    public MovementType movementType;
    /// <summary>
    /// Ignore path finding - this is for debug only, as the agents need to be cognizant of the environment
    /// </summary>
    public bool ignorePathfinding = false;
    /// <summary>
    /// The angle (y-axis counter-clockwise from global z-axis) that the agent should look at the end of the action if not interrupted
    /// </summary>
    public float targetAngle = 0.0f;
    /// <summary>
    /// Custom speed for this action
    /// </summary>
    public float customSpeed = 0.0f;
    public string customAnimation = string.Empty;
    
    NavPath path;
    int pathIndex;
    
    /// <summary>
    /// Default constructor
    /// </summary>
    public PirateChaseAction() : this(Vector3.zero, 0.0f, MovementType.NORMAL) { }

    /// <summary>
    /// Constructor that takes in a position that the agent will move towards
    /// </summary>
    public PirateChaseAction(Vector3 target) : this(target, 0.0f, MovementType.NORMAL) { }

    /// <summary>
    /// Constructor that takes in a position that the agent will move towards, and an angle the agent should be looking afterwards
    /// </summary>
    public PirateChaseAction(Vector3 target, float targetAngle) :
        this(target, targetAngle, MovementType.NORMAL) { }

    public PirateChaseAction(Vector3 target, float targetAngle, MovementType movementType) :
        this(target, targetAngle, movementType, false, 0.0f, string.Empty) { }

    public PirateChaseAction(Vector3 target, float targetAngle, MovementType movementType, bool ignorePathfinding, float customSpeed, string customAnimation)
    {
       	this.target = target;
       	this.targetAngle = targetAngle;
       	this.movementType = movementType;
       	this.ignorePathfinding = ignorePathfinding;
    	this.customSpeed = customSpeed;
        this.customAnimation = customAnimation;
    }
    
    /// <summary>
    /// Initializes a move action
    /// </summary>
    public override void Init(Agent agent)
    {
        base.Init(agent);
        
        // CalculatePath resets pathIndex to 0, so the LookAt targets the first path point.
        path = CalculatePath(agent.position, agent);
        agent.LookAt(path[pathIndex]);

        float dist = GetSpeed(agent) * Time.deltaTime;
        float pathdist = 0;
        Vector3 pos = agent.position;
        for (int i = 0; i < path.Count; i++)
        {
            Vector3 t = path[i];
            ObstacleController.get.GetSafeTargetPosition(agent, 0, ref t);
            pathdist += (t - pos).magnitude;
        }

        // Plays the walk animation only if the summed distance to the path points exceeds one
        // frame's step.
        if (pathdist > dist)
        {
            agent.AddAction(new AnimationAction(GetAnimationName(agent), true, false, true, 0.2f), true);
        }

        // The agent counts as a dynamic obstacle while moving; Done reverts this.
        ObstacleController.get.MakeObstacleDynamic(agent, true);

        #region cool
        if (agent is Player)
        {
            Player player = agent as Player;
            string moveSound = movementType == MovementType.NORMAL ? player.moveNormalSound : player.moveFastSound;

            if (AudioController.get.HasSound(moveSound))
                AudioController.get.PlaySound("_PlayerMoveSound", moveSound, AudioController.Loop(true), AudioController.Pauseable(true));
        }
        #endregion
    }
    
    /// <summary>
    /// Executes a move action
    /// </summary>
    public override void Execute(Agent agent)
    {
        base.Execute(agent);

        // Step length is speed times frame time.
        Chase(agent, Time.deltaTime * GetSpeed(agent));
    }

    /// <summary>
    /// When a move action is done
    /// </summary>
    public override void Done(Agent agent)
    {
        base.Done(agent);

        //Lower the committing if not used directly
        agent.AddAction(new AnimationAction("Idle", true, false, true, 0.2f), this);

        pathIndex = 0;
        agent.moveVector = Vector2.zero;
        ObstacleController.get.MakeObstacleDynamic(agent, false);

        if (agent is Player)
            AudioController.get.StopSound("_PlayerMoveSound");
    }

    void Chase(Agent agent, float distance)
    {
        Vector3 targetPos = path[pathIndex];
        ObstacleController.Avoidance avoidance = ObstacleController.Avoidance.NONE;

        if (ObstacleController.get != null)
            avoidance = ObstacleController.get.GetSafeTargetPosition(agent, distance, ref targetPos);

        Vector3 diff = (targetPos - agent.position);
        float mag = diff.magnitude;

        //If agent cannot take a full step towards the target
        if (mag < distance)
        {
            // Snaps to the target point, then spends the leftover distance on the next point in
            // the same frame.
            agent.position = targetPos;

            //Reduce the size of the remaining step and resolve movement towards the target position
            bool recursive = avoidance == ObstacleController.Avoidance.OBSTACLE;
            
            // On obstacle avoidance, the remaining distance is retried toward the same path point.
            if (recursive)
            {
                Chase(agent, distance - diff.magnitude);
            }
            else
            {
                //If there are still more waypoints to go through
                if (pathIndex == path.Count - 1)
                {
                    // Ends only after the last path point is reached.
                    isDone = true;
                }
                else
                {
                    pathIndex++;

                    Chase(agent, distance - diff.magnitude);
                }
            }
        }
        //Else, just do a full step towards the waypoint until the agent arrives there
        else
        {
            // Example: a diff of (3,0,4) with mag 5 and step 1 moves the agent by (0.6,0,0.8).
            agent.moveVector = diff / mag * distance; 
            agent.position += agent.moveVector;

            //Look towards the destination
            agent.LookAt(targetPos);
        }
    }

    override public System.String ToString()
    {
        return string.Format("MoveAction: target {0}, movementType {1}, ignorePathfinding {2}, customSpeed {3}, customAnimation {4}", 
            target, movementType, ignorePathfinding, customSpeed, customAnimation);
    }

    float GetSpeed(Agent agent)
    {
        // CUSTOM uses customSpeed. Other types read the speed table in the agent template.
        return movementType == MovementType.CUSTOM ? customSpeed : agent.template.movement.speed[movementType];
    }

    string GetAnimationName(Agent agent)
    {
        switch (movementType)
        {
            case MovementType.NORMAL:
            case MovementType.FAST:
                return agent.template.movement.animation[movementType];
            case MovementType.CUSTOM: 
                return customAnimation;
            default:
                Debug.LogError(string.Format("MovementType {0} not handled", movementType));
                return agent.template.movement.animation[MovementType.NORMAL];
        }     
    }

    NavPath CalculatePath(Vector3 currentPosition, Agent agent)
    {
    	NavPath path;

    	//NOTE: Might not happen at time of level load
        bool doPathFinding = !ignorePathfinding && PathFinder.get != null;
        // Without a PathFinder, for example during level load, the path falls back to a direct
        // path from position to target.
        path = doPathFinding ? 
            PathFinder.get.GetMesh(agent.scene).FindPath(currentPosition, target, agent.template.costFactors) :
            new NavPath(currentPosition, target, true);

        pathIndex = 0;
        Debug.Log(path);
        return path;
    }
    
    public override string storageID
    {
        get
        {
            return GetType().ToString();
        }
    }
    
    public override System.Collections.Hashtable storageData
    {
        get
        {
            System.Collections.Hashtable data = base.storageData;
            data["target"] = target;
            data["targetAngle"] = targetAngle;
            data["movementType"] = movementType;
            data["ignorePathfinding"] = ignorePathfinding;
            data["customSpeed"] = customSpeed;
            data["customAnimation"] = customAnimation;

            data["pathIndex"] = pathIndex;
            
            return data;
        }
        set
        {
            base.storageData = value;

            target = (Vector3)value["target"];
            targetAngle = (float)value["targetAngle"];
            // Stored as an enum but read back through an int cast, so the saved value must unbox
            // as int.
            movementType = (MovementType)((int)value["movementType"]);
            ignorePathfinding = (bool)value["ignorePathfinding"];
            customSpeed = (float)value["customSpeed"];
            customAnimation = (string)value["customAnimation"];

            pathIndex = (int)value["pathIndex"];
        }
    }
    
    public override System.Collections.Hashtable storageDataDefaults
    {
        get
        {
            System.Collections.Hashtable data = base.storageDataDefaults;
            data["target"] = Vector3.zero;
            data["targetAngle"] = 0.0f;
            data["speedType"] = MovementType.NORMAL;
            data["ignorePathfinding"] = false;
            data["customSpeed"] = 0.0f;
            data["customAnimation"] = string.Empty;
            data["path"] = false;
            data["pathIndex"] = 0;
            
            return data;
        }
    }
}

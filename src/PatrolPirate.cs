/*
 * An agent that, after the "StartPatrol" signal, visits its waypoints in order by queueing a move
 * animation and a move action toward each one. On reaching a waypoint it clears its queue and
 * heads to the next, wrapping to the first. It also records a shot time when the ship named "Ship"
 * is within shootRadius and the reload time has passed, and draws its range and route as gizmos.
 */
#region Using Statements

using UnityEngine;

#endregion

public class PatrolPirate : Agent
{
    public GameObject[] waypoints = new GameObject[0];
    int currentWaypointIndex;
    /// <summary>
    /// A waypoint counts as reached within 1 unit.
    /// </summary>
    float waypointRadius = 1;

    GameObject playerShip;
    /// <summary>
    /// False until StartPatrolling, so Update only runs the base agent logic before the signal.
    /// </summary>
    bool initted;

    public float shootRadius;
    float lastShootTime;
    public float cannonReloadTime;
    public GameObject cannonBallObj;
    public float cannonBallMoveSpeed;
    public float cannonBallMoveDistance;
    public float cannonBallDmgValue;

    protected override void Start()
    {
        base.Start();

        // Found once by name; AttemptToShoot reads its position every frame after the signal.
        playerShip = GameObject.Find("Ship");
        currentWaypointIndex = 0;
    }

    protected override void Update()
    {
        base.Update();

        if (initted)
        {
            MoveTowardsWaypoint();
            AttemptToShoot();
        }
    }

    void StartPatrolling()
    {
        AddAction(new AnimationAction("Ship_MoveNormal", true));
        AddAction(new MoveAction(currentWaypointPosition));

        initted = true;
    }

    void MoveTowardsWaypoint()
    {
        if (ReachedWaypoint())
        {
            currentWaypointIndex++;

            // Wraps around: with 3 waypoints, index 2 advances to 3 and resets to 0.
            if (currentWaypointIndex >= waypoints.Length)
                currentWaypointIndex = 0;

            // Drops queued actions before queueing the move to the next waypoint.
            ClearQueue();
            AddAction(new AnimationAction("Ship_MoveNormal", true));
            AddAction(new MoveAction(currentWaypointPosition));
        }
    }

    Vector3 currentWaypointPosition {
    	get 
    	{
            // A null entry logs a warning and yields the world origin as the target.
            if (waypoints[currentWaypointIndex] != null)
                return waypoints[currentWaypointIndex].transform.position;
            else {
                Debug.LogWarning("Waypoint " + currentWaypointIndex + " was null");
                return Vector3.zero;
            }
    	}
    }

    public override void Signal(string signal)
    {
        base.Signal(signal);

        if (signal == "StartPatrol")
            StartPatrolling();
    }

    bool ReachedWaypoint()
    {
        if (Vector3.Distance(puppet.transform.position, currentWaypointPosition) < waypointRadius)
            return true;

        return false;
    }

    void AttemptToShoot()
    {
        // Real time ignores the time scale: with reload 2 and a last shot at 10, the next can come
        // after 12.
        if (Vector3.Distance(puppet.transform.position, playerShip.transform.position) < shootRadius
            && Time.realtimeSinceStartup > lastShootTime + cannonReloadTime)
        {
            lastShootTime = Time.realtimeSinceStartup;
        }
    }

    public override void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (puppet)
            Gizmos.DrawWireSphere(puppet.transform.position, shootRadius);

        Gizmos.color = Color.blue;
        // Joins consecutive waypoints, then closes the loop from the last back to the first.
        for (int i = 0; i < waypoints.Length - 1; i++)
        {
            Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i + 1].transform.position);
        }
        if (waypoints.Length > 0)
            Gizmos.DrawLine(waypoints[waypoints.Length - 1].transform.position, waypoints[0].transform.position);
    }
}

using UnityEngine;

/// <summary>
/// Enemy AI driven from Update as a small state machine: IDLE waits for the player's ship, PURSUIT
/// steers toward a firing position beside it, and SHOOTING fires once and drops back to PURSUIT. It
/// moves through the inherited puppet object, not its own transform.
/// </summary>
public class PirateShip : Agent {
    private enum PirateState {
        IDLE,
        PURSUIT,
        SHOOTING
    }
    private enum Direction {
        LEFT,
        RIGHT
    }
    
    public bool repeatable;
    
    /// The distance the player needs to be at to trigger this pirate into action.  Calculation from this object.
    public float activateRadius = 5.0f;
    /// The distance the player needs to get away from before this pirate gives up.  Calculation from this object.
    public float chaseRadius = 10.0f;
    /// The distance the player needs to get away from the starting position bfore this pirate calls off the chase.  Calculation from this object.
    public float territoryRadius = 15.0f;
    /// The distance from the player that this ship needs to be moved to before shooting.
    public float shootDistance = 8f;
    /// The distance that the pirate needs to be within the correct firing position to be able to fire maintaining the same generic movement the rest of the time.
    public float shootRadius = 2f;

    /// The damage a cannonball does to the player.
    public float cannonBallDmgValue = 20f;
    /// The speed of the cannonball.
    public float cannonBallMoveSpeed = 800.0f;
    /// How far the cannonball moves into the sea as a tiny ethereal unit which is interpreted by Unity.
    public float cannonBallMoveDistance = 20.0f;
    /// The time needed to reload before firing another cannon ball.
    public float cannonReloadTime = 3f;

    /// The cannonball prefab to be instantiated when the player wants to fire a cannon ball.
    public GameObject cannonBallObj;

    /// The Npc object that this Pirate is associated with.
    private GameObject targetShip;
    
    /// Holds the starting position of this pirate in 3d space.
    private Vector3 startPosition = Vector3.zero;  // initial position.
    /// Signifies whether or not this pirate is ready to attack or not.
    private bool ready = true;
    /// Tells us whether or not this instance of a pirate is ready to fire it's cannon again.
    private bool readyToFire = true;
    /// Used to calculate the time between cannonball firing.
    private float lastCannonFiredTime;
    /// Holds the position that a cannonball needs to be fired from on the right side of the ship to shoot at the player.
    private Vector3 rightSideAttackPoint = Vector3.zero;
    /// Holds the position that a cannonball needs to be fired from on the left side of the ship to shoot at the player.
    private Vector3 leftSideAttackPoint = Vector3.zero;

    private bool firstInitDone = false;
    /// Holds the current state of the pirate AI in this level.
    private PirateState state = PirateState.IDLE;
    /// Stores the script that the GameController holds.  Minor refactoring should remove this variable.
    private NavigatorController controllerScript;
    
    private float pirateRotationSpeed = 360f;

	protected override void Start() {
        base.Start();
		// Set after base.Start so this turn rate replaces whatever the base class assigned.
		rotationSpeed = pirateRotationSpeed;
        controllerScript = GameObject.Find("NavigatorController").GetComponent(typeof(NavigatorController)) as NavigatorController;
    }
    
    protected override void Update() {
		base.Update();

		if(controllerScript.GameOver() == true) {
			return;
		}

		// The puppet may not exist yet on the first frames, so setup waits until it does. Reset
		// records the start position that the territory check measures from.
		if(!firstInitDone && puppet != null) {
			Reset();
			// Reset clears ready for a non-repeatable pirate, so it is forced back to true here.
			// That way every pirate can engage at least once.
			ready = true;
			firstInitDone = true;
		}

		//checks to see how much time is left for reloading the cannon
		if(!readyToFire) {
			// The reload is measured from the last shot. With cannonReloadTime 3, a shot at 10.0s
			// allows the next one after 13.0s.
			if(Time.time > lastCannonFiredTime + cannonReloadTime) {
				readyToFire = true;
			}
		}

        switch(state) {
            case PirateState.IDLE:
                RunIdle();
                break;
            case PirateState.PURSUIT:
                RunPursuit();
                break;
			case PirateState.SHOOTING:
				RunShooting();
				break;
           default:
				Debug.LogWarning("Unhandled State!");
                break;
        }
    }
    
    private void OnGUI() {
		string currentState = string.Empty;

		switch(state) {
            case PirateState.IDLE:
                currentState = "IDLE";
                break;
            case PirateState.PURSUIT:
                currentState = "PURSUIT";
                break;
			case PirateState.SHOOTING:
				currentState = "SHOOTING";
				break;
        }

		GUILayout.Label(currentState);
    }
    
    private void Reset() {
		startPosition = puppet.transform.position;

		targetShip = null;
		// A non-repeatable pirate that gives up stays unready, so CheckForShips never triggers it
		// again.
		ready = (repeatable) ? true : false;
    }
    
    private void RunIdle() {
		if(CheckForShips()) {
			state = PirateState.PURSUIT;
		}
    }
    
    private void RunPursuit() {
		if(IsBehindPlayerShip()) {
			MoveTowardsShip();
		}
		if(WithinFiringRange() && ReadyToFire()) {
			state = PirateState.SHOOTING;
		}
		
		//player has moved too much.  give up
		if(Vector3.Distance(startPosition, puppet.transform.position) >= territoryRadius || Vector3.Distance(targetShip.transform.position, puppet.transform.position) >= chaseRadius) {
			Reset();
			state = PirateState.IDLE;
		}
    }

	private void RunShooting() {
		//fire cannon if we can

		//check the left hand side first
		if(Vector3.Distance(puppet.transform.position, rightSideAttackPoint) < (shootRadius + 1)) {
			FireCannon(Direction.LEFT);
		}
		//check the right hand side
		else if(Vector3.Distance(puppet.transform.position, leftSideAttackPoint) < (shootRadius + 1)) {
			FireCannon(Direction.RIGHT);
		}

		// It always returns to PURSUIT, so each visit to SHOOTING makes at most one firing check.
		state = PirateState.PURSUIT;
	}

    private bool WithinFiringRange() {
		if(Vector3.Distance(puppet.transform.position, rightSideAttackPoint) < shootRadius || Vector3.Distance(puppet.transform.position, leftSideAttackPoint) < shootRadius) {
			return true;
		}
		return false;
    }

	private bool ReadyToFire() {
		return readyToFire;
	}

    private void FireCannon(Direction direction) {
		//Instantiate a cannonball
		GameObject cannonBall = Instantiate(cannonBallObj, puppet.transform.position, puppet.transform.rotation) as GameObject;
		//look at the ship
		cannonBall.transform.LookAt(targetShip.transform);
		
		Cannonball cannonBallController = cannonBall.GetComponent(typeof(Cannonball)) as Cannonball;
		cannonBallController.SetVariables(cannonBallMoveSpeed, cannonBallMoveDistance, cannonBallDmgValue);
		
		// This starts the reload timer that Update checks.
		readyToFire = false;
		lastCannonFiredTime = Time.time;
    }
    
    private void MoveTowardsShip() {
		// The attack points sit shootDistance to each side of the target, along its right axis.
		// With 8, they are 8 units left and right of the player.
		rightSideAttackPoint = targetShip.transform.position + (targetShip.transform.right * shootDistance);
		leftSideAttackPoint = targetShip.transform.position - (targetShip.transform.right * shootDistance);
		
		Vector3 attackPosition = rightSideAttackPoint;
		
		//Calculate which side we should be attacking.  We want the closest position.
		if(Vector3.Distance(puppet.transform.position, leftSideAttackPoint) < Vector3.Distance(puppet.transform.position, rightSideAttackPoint)) {
			attackPosition = leftSideAttackPoint;
		}
		
		float distance = Vector3.Distance(puppet.transform.position, attackPosition);
		
		// This leads the target along its heading by the current gap to the chosen point. A pirate
		// 6 units from the point aims 6 units ahead of it.
		attackPosition = attackPosition + (targetShip.transform.forward * distance); 
		
		// The queue is cleared first so the chase action always aims at this frame's point, not a
		// stale one.
		ClearQueue();
		AddAction(new PirateChaseAction(attackPosition));		
    }
    
    private bool IsBehindPlayerShip() {
		GameObject playerShip = GameObject.Find("Ship");
		Vector3 pirateForward = puppet.transform.forward;
		Vector3 relativePosition = (puppet.transform.position - playerShip.transform.position);
		
		// The vector runs from the player to the pirate. A positive dot means the player lies
		// behind the pirate's facing, so this returns false. A zero dot, with the player exactly
		// abeam, counts as true.
		if(Vector3.Dot(pirateForward.normalized, relativePosition.normalized) > 0) {			
			return false;
		}
		return true;
	}
	
	private bool CheckForShips() {
		Vector3 shipPosition = GameObject.Find("Ship").transform.position;
		
		// Both conditions are needed: the player must be inside activateRadius and the pirate must
		// still be allowed to attack. Until the puppet exists, nothing is checked.
		if(puppet != null && activateRadius > Vector3.Distance(shipPosition, puppet.transform.position) && ready == true) {
			targetShip = GameObject.Find("Ship");
			return true;
		}
		return false;
    }
}

/*
 * Moves the player's ship as a physics body. Start adds a box collider and a gravity-free
 * rigidbody. After ActivateShip, each Update samples the water under the ship, applies forward
 * thrust and steering torque, and picks animations. Steering comes from the arrow keys or from
 * keyPress, which NavigatorGUI sets from its buttons. The camera follows from a fixed height and
 * offset but stops at the boundary box. Damage lowers hitPoints to no less than zero, and
 * DrawShipHealth shows a value stepping toward it.
 */
using UnityEngine;

public class NavigatorShip : MonoBehaviour
{
    /// <summary>
    /// Added in Start and destroyed by DeactivateShip; Pushed checks it for null because of that.
    /// </summary>
    private Rigidbody rigidBody;
    private Light     spotLight;

    /// <summary>
    /// Recomputed every active frame by SetMovementVars as a base value times the water modifier.
    /// </summary>
    private float forwardAcc;
    private float turnAcc;

    /// <summary>
    /// False until ActivateShip; while false, Update does nothing.
    /// </summary>
    private bool shipActive;

    //For triggering animations
    private bool turningLeft;
    private bool turningRight;

    //Animations
    public bool shipSpotLight = true;
    public GameObject shipRoot;
    Animation shipAnim;
    public AnimationClip bankLeft;
    public AnimationClip bankRight;
    public AnimationClip idle;
    public AnimationClip move;

    //For left/right arrow controllers
    public KeyPress keyPress;

    //Camera stuff
    public GameObject mainCamera;

    /// <summary>
    /// Never goes below 0, because TakeDamage clamps it.
    /// </summary>
    public float hitPoints  = 100;
    /// <summary>
    /// Displayed health steps toward hitPoints by up to 1 per draw, so the label counts down or up
    /// gradually.
    /// </summary>
    private float shownHitPoints = 100;

    /// <summary>
    /// World x and z limits beyond which the camera stops following and holds at the clamped edge.
    /// </summary>
    public float LEFT_BOUNDARY;
    public float RIGHT_BOUNDARY;

    public float TOP_BOUNDARY;
    public float BOTTOM_BOUNDARY;

    //-------------------------------------------------------------------------------------------
    //Movement consts
    //-------------------------------------------------------------------------------------------
    public float BASE_FORWARD_ACC_SPEED = 80;
    public float BASE_DRAG              = 0.5f;
    /// <summary>
    /// Per-frame drag, recomputed from BASE_DRAG and the water under the ship.
    /// </summary>
    private float drag                 = 0.5f;

    public float BASE_TURN_ACC_SPEED = 10;

    public float angularDrag = 0.5f;

    /// <summary>
    /// Thrust and turn are multiplied by a modifier and drag by one minus it. Dead water 0.4 gives
    /// thrust 32, turn 4, drag 0.3; normal water 0.8 gives 64, 8 and 0.1.
    /// </summary>
    public float DEAD_WATER_MODIFIER = 0.4f;
    public float TRAIL_WATER_MODIFIER = 1.0f;
    public float NORMAL_WATER_MODIFIER = 0.8f;

    /// <summary>
    /// Height and x/z offset of the camera above the ship, also used to place the spot light.
    /// </summary>
    public float cameraDistance = 40.0f;
    public Vector2 cameraOffset = new Vector2(0, -10);
    //-------------------------------------------------------------------------------------------

    void Start()
    {
        shipActive = false;

        forwardAcc = BASE_FORWARD_ACC_SPEED;
        turnAcc = BASE_TURN_ACC_SPEED;

        // The 1x2x1 box is centred 1 unit up, so it spans y 0 to 2 above the ship's pivot.
        BoxCollider boxCol = gameObject.AddComponent("BoxCollider") as BoxCollider;
        boxCol.size = new Vector3(1, 2, 1);
        boxCol.center = new Vector3(0, 1, 0);

        rigidBody = gameObject.AddComponent("Rigidbody") as Rigidbody;
        // Gravity is off; DoMovement pins the ship to y 0 each frame instead.
        rigidBody.useGravity  = false;
        rigidBody.drag        = drag;
        rigidBody.angularDrag = angularDrag;

        if (shipSpotLight) 
            SetupSpotLight();

        // shipRoot must carry an Animation component; DoAnims uses it without a check.
        shipAnim = shipRoot.GetComponent(typeof(Animation)) as Animation;
    }

    void Update()
    {
        if (shipActive)
        {
            // The camera follows only when assigned; otherwise a warning is logged every active
            // frame.
            if (mainCamera != null)
                UpdateCameraPosition();
            else
                Debug.LogWarning("There is no camera attached to the 'Ship' object");

            // Water values are set before forces are applied, so this frame's thrust and turn use
            // them.
            SetMovementVars();
            DoMovement();
            DoAnims();
        }
    }

    public void ActivateShip()
    {
        shipActive = true;
    }

    public void DeactivateShip()
    {
        shipActive = false;

        // After this, Pushed does nothing and Update is already stopped by the cleared flag.
        Destroy(rigidBody);
    }

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Sets up the ship's spot light.
    /// </summary>
    //-------------------------------------------------------------------------------------------
    private void SetupSpotLight()
    {
        GameObject spotLightObj = new GameObject();
        // The light sits where the camera would be and looks down at the ship; parenting makes it
        // follow.
        spotLightObj.transform.position = new Vector3(gameObject.transform.position.x + cameraOffset.x,
                                                      cameraDistance,
                                                      gameObject.transform.position.z + cameraOffset.y);
        spotLightObj.transform.LookAt(gameObject.transform);
        spotLightObj.transform.parent = gameObject.transform;

        spotLight = spotLightObj.AddComponent("Light") as Light;
        spotLight.type = LightType.Spot;
        // Reaches 10 units past the camera height, so the cone reaches the water.
        spotLight.range = cameraDistance + 10;
        spotLight.spotAngle = 15;
        spotLight.intensity = 2.0f;
    }
    //-------------------------------------------------------------------------------------------

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Does the ship movement.
    /// </summary>
    //-------------------------------------------------------------------------------------------
    private void DoMovement()
    {
        // Thrust is applied every frame along the ship's facing, with or without input.
        rigidBody.AddForce(gameObject.transform.forward * forwardAcc * Time.deltaTime, ForceMode.Acceleration);

        //For testing only - allow arrow keys too
        if (Input.GetKey(KeyCode.RightArrow) || keyPress == KeyPress.RIGHT)
        {
            // Turning needs some speed, and banking flags need more than 1. Right is checked
            // first, so it wins when both are pressed.
            if (rigidBody.velocity.magnitude > 0)
            {
                rigidBody.AddTorque(Vector3.up * turnAcc * Time.deltaTime);

                if (rigidBody.velocity.magnitude > 1.0f)
                {
                    turningRight = true;
                    turningLeft = false;
                }
            }
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || keyPress == KeyPress.LEFT)
        {
            if (rigidBody.velocity.magnitude > 0)
            {
                // Negative torque about the up axis turns the ship the other way from the
                // right-arrow case.
                rigidBody.AddTorque(Vector3.up * -turnAcc * Time.deltaTime);

                if (rigidBody.velocity.magnitude > 1.0f)
                {
                    turningLeft = true;
                    turningRight = false;
                }
            }
        }
        else
        {
            // With no input, both banking flags clear, so DoAnims falls back to idle or move.
            turningLeft = false;
            turningRight = false;
        }

        // Overwrites rotation and height after the forces, so the ship stays level and at y 0.
        gameObject.transform.eulerAngles = new Vector3(0, gameObject.transform.eulerAngles.y, 0);
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z);
    }
    //-------------------------------------------------------------------------------------------

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Sets the movement variables.
    /// </summary>
    //-------------------------------------------------------------------------------------------
    public void SetMovementVars()
    {
        // Reset each call so modifiers do not compound from frame to frame.
        forwardAcc = BASE_FORWARD_ACC_SPEED;
        turnAcc = BASE_TURN_ACC_SPEED;
        drag = BASE_DRAG;

        RaycastHit hit = new RaycastHit();
        // Casts 20 units straight down; the hit object's name picks the modifier. With no hit, the
        // base values are used.
        if (Physics.Raycast(gameObject.transform.position, -Vector3.up, out hit, 20))
        {
            // Any surface other than the trail and dead water counts as normal water.
            if (hit.collider.gameObject.name != "Water_Trail")
            {
                if (hit.collider.gameObject.name == "Water_Dead")
                {
                    forwardAcc *= DEAD_WATER_MODIFIER;
                    turnAcc *= DEAD_WATER_MODIFIER;
                    drag *= (1 - DEAD_WATER_MODIFIER);
                }
                else
                {
                    forwardAcc *= NORMAL_WATER_MODIFIER;
                    turnAcc *= NORMAL_WATER_MODIFIER;
                    drag *= (1 - NORMAL_WATER_MODIFIER);
                }
            }
            else
            {
                forwardAcc *= TRAIL_WATER_MODIFIER;
                turnAcc *= TRAIL_WATER_MODIFIER;
                // With the trail modifier at 1.0, drag becomes 0.
                drag *= (1 - TRAIL_WATER_MODIFIER);
            }
        }
        rigidBody.drag = drag;
    }
    //-------------------------------------------------------------------------------------------

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Makes the ship get pushed from an outside force (like an obstacle)
    /// </summary>
    /// <param name="force">
    /// A <see cref="Vector3"/>
    /// </param>
    //-------------------------------------------------------------------------------------------
    public void Pushed(Vector3 force)
    {
        // Scaled by deltaTime and 200: the collision push of 150 becomes 30000 times deltaTime, or
        // 600 at 0.02 s.
        if (rigidBody != null)
            rigidBody.AddForce(force * Time.deltaTime * 200);
    }
    //-------------------------------------------------------------------------------------------

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Makes the ship take damage
    /// </summary>
    /// <param name="damage">
    /// A <see cref="System.Single"/>
    /// </param>
    //-------------------------------------------------------------------------------------------
    public void TakeDamage(float damage)
    {
        // Clamps at zero: 100 minus 30 leaves 70, then 70 minus 80 gives 0; damage equal to the
        // health also gives 0.
        if (hitPoints - damage > 0)
            hitPoints -= damage;
        else
            hitPoints = 0;
    }

    public float GetHealth()
    {
        return hitPoints;
    }

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Control ship's GUI                       
    /// </summary>
    //-------------------------------------------------------------------------------------------
    public void DrawShipHealth()
    {
        // Steps one point per call, so a drop from 100 to 70 shows 99, 98 and so on over 30 calls.
        if (shownHitPoints > hitPoints)
            shownHitPoints = Mathf.Max(shownHitPoints - 1, hitPoints);
        else if (shownHitPoints < hitPoints)
            shownHitPoints = Mathf.Min(shownHitPoints + 1, hitPoints);

        GUILayout.Label("ShipHealth: " + shownHitPoints);
    }
    //-------------------------------------------------------------------------------------------

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Does the animations based on the velocity of the ship and whether they're turning/etc
    /// </summary>
    //-------------------------------------------------------------------------------------------
    private void DoAnims()
    {
        bool shipMoving = rigidBody.velocity.magnitude > 1.0f ? true : false;

        // The idle or move crossfade comes first; a bank crossfade issued after it becomes the
        // target while turning.
        if (!shipMoving)
            shipAnim.CrossFade("Ship_Idle");
        else
            shipAnim.CrossFade("Ship_MoveNormal");

        if (turningLeft)
            shipAnim.CrossFade("Ship_BankLeft");
        else if (turningRight)
            shipAnim.CrossFade("Ship_BankRight");
    }
    //-------------------------------------------------------------------------------------------

    void OnCollisionEnter(Collision collisionInfo)
    {
        //Push the ship back off the island a little when bumping into the rock
        if (collisionInfo.gameObject.name == "frame" || collisionInfo.gameObject.name == "terrain" 
        	|| collisionInfo.gameObject.name == "terrain2" || collisionInfo.gameObject.name == "headusOBJexport_1"
          || collisionInfo.gameObject.name == "terrain3")
        {
            // Pushes the ship opposite its facing through Pushed, so nothing happens once the
            // rigidbody is gone.
            Pushed(-transform.forward * 150f);
        }
    }

    //-------------------------------------------------------------------------------------------
    /// <summary>
    /// Updates the camera position, but check if the ship is in positive/negative x or z
    /// </summary>
    //-------------------------------------------------------------------------------------------
    private void UpdateCameraPosition()
    {
        // Inside the bounds the camera follows and looks at the ship; outside, OutOfBounds has
        // already moved it and it keeps its last orientation.
        if (!OutOfBounds()) {
            mainCamera.transform.position = new Vector3(gameObject.transform.position.x + cameraOffset.x, cameraDistance, gameObject.transform.position.z + cameraOffset.y);
            mainCamera.transform.LookAt(gameObject.transform);
        }
    }
    //-------------------------------------------------------------------------------------------
    
    private bool OutOfBounds() {
        // Besides testing, this moves the camera to the clamped position when the ship is outside.
        float x = gameObject.transform.position.x;
        float z = gameObject.transform.position.z;

        if(x < LEFT_BOUNDARY || x > RIGHT_BOUNDARY
            || z < BOTTOM_BOUNDARY || z > TOP_BOUNDARY) {
            // Each axis is clamped separately: with LEFT_BOUNDARY -50 and x -60, the camera x is
            // -50 plus the offset.
            mainCamera.transform.position = new Vector3((x < LEFT_BOUNDARY ? LEFT_BOUNDARY : x > RIGHT_BOUNDARY ? RIGHT_BOUNDARY : x) + cameraOffset.x,
                cameraDistance,
                (z < BOTTOM_BOUNDARY ? BOTTOM_BOUNDARY : z > TOP_BOUNDARY ? TOP_BOUNDARY : z) + cameraOffset.y);

            return true;
        }

        return false;
    }
}

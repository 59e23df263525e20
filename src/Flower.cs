/*
 * Runs the flower minigame in two phases. While the flower is locked, dragging the branch with the
 * mouse fills a drag meter that drains every frame. StartTracing, called by the mouse controller,
 * unlocks the flower, shrinks it, adds a sphere collider and removes the branch-phase scenery.
 * While tracing, the flower follows the pointer, and OnTriggerStay turns contact with named
 * objects into damage, an instant loss or victory. FlowerGUI reads the attempt count, the blink
 * flag and the victory flag through the public accessors.
 */
using UnityEngine;
using System.Collections;

public class Flower : MonoBehaviour {
	/// <summary>
	/// Screen depth passed to ScreenToWorldPoint whenever the flower is placed, so ClampPosition,
	/// DoTracing and the tracing start all put it at this distance from the camera.
	/// </summary>
	private float flowerDepth=1f;
	private bool dragging = false, unlocked = false;
	
	private Vector3 previousMousePos = Vector3.zero;
	
	private Camera orthoCamera;
	/// <summary>
	/// Screen-pixel box set once in InitDraggingBoundaries, dragLimitBoundary pixels either side of
	/// the start point; ClampPosition keeps the flower inside it.
	/// </summary>
	private float minX, minY, maxX, maxY;
	private Vector3 startingPosition;
	
	public float dragLimitBoundary;
	
	private bool doneOffset = false;
	
	private Vector3 mouseOffset;
	
	private Vector3 flowerScreenPos;
	
	public GameObject branchObj;
	
	/// <summary>
	/// Drag meter: BranchMove raises it, and AdjustDragDistance drains it but never below zero.
	/// </summary>
	private float dragDistance = 0;
	public float targetDragDistance = 2000f;
	
	public GameObject particles_flowerPoof;
	private Vector3 startingRotation;
	
	public GameObject flowerBase;
	
	public float dragRate;
	public float dragDecreaseRate;
	
	private Vector3 branchStartingPos;
	
	private bool destroyedParticles = false;
	
	public Vector2 tracingStartPos;
	
	private bool tracing = false;
	
	//sounds
	private string rustleSound = "Flower_rustle";
	private string freeSound = "Flower_free_2";
	private string hurtSound = "Flower_hurt";
	private string lostSound = "Flower_lost";
	private string wonSound = "Flower_win";
	
	//end game conditions
	private bool victorious = false;
	public float damageDelayTime = 1f;
	/// <summary>
	/// Real-time stamp of the last hit. Border contact damages again only once damageDelayTime
	/// seconds have passed since this stamp.
	/// </summary>
	private float lastDamagedTime;
	public int allowedAttempts = 4;
	
	private bool _damageBlink;

    /// <summary>
    /// Set for half a second after each hit by ShowDamageBlink. FlowerGUI tints the stick
    /// background red while it is set.
    /// </summary>
    public bool damageBlink {
        get {
            return _damageBlink;
        }
        set {
            _damageBlink = value;
        }
    }

    private IEnumerator ShowDamageBlink()
    {
        damageBlink = true;
        yield return new WaitForSeconds(0.5f);
        damageBlink = false;
    }

    private void TakeDamage()
    {
		// numAttempts stops at allowedAttempts, so NumAttemptsLeft bottoms out at zero however
		// many hits land.
		if(numAttempts < allowedAttempts) numAttempts++;
		lastDamagedTime = Time.realtimeSinceStartup;
		StartCoroutine("ShowDamageBlink");
	}
	
	//ui
	private int numAttempts;
	
	// Use this for initialization
	void Start () {
		startingPosition = transform.position;
		
		branchStartingPos = branchObj.transform.position;
		
		orthoCamera = CameraController.get.orthographicCameras[0];
		
		startingRotation = transform.eulerAngles;
		
		// Needs orthoCamera and startingPosition, so it has to stay after the assignments above.
		InitDraggingBoundaries();
	}
	
	void InitDraggingBoundaries() {
		Vector3 screenPos = orthoCamera.WorldToScreenPoint(startingPosition);
		minX = screenPos.x - dragLimitBoundary;
		maxX = screenPos.x + dragLimitBoundary;
		minY = screenPos.y - dragLimitBoundary;
		maxY = screenPos.y + dragLimitBoundary;
	}
	
	/// <summary>
	/// Works in screen pixels: the point is projected, clamped per axis to the box, then
	/// unprojected at flowerDepth. Example: a start at x 400 with dragLimitBoundary 50 gives the
	/// range 350 to 450, so a point at x 480 lands at 450.
	/// </summary>
	Vector3 ClampPosition(Vector3 unclamped) {
		Vector3 screenPos = orthoCamera.WorldToScreenPoint(unclamped);
		
		Vector3 clampPos = new Vector3(
			Mathf.Clamp(screenPos.x, minX, maxX),
			Mathf.Clamp(screenPos.y, minY, maxY),
			flowerDepth);
		
		return orthoCamera.ScreenToWorldPoint(clampPos);
	}

		private RaycastHit hitInfo = new RaycastHit();
		private Ray ray = new Ray();
	
		/// <summary>
		/// Returns the pixel distance the mouse moved since the previous call and records the new
		/// position, so a second call in the same frame returns 0. Example: a move from (100,100)
		/// to (103,104) returns 5.
		/// </summary>
		float MouseDelta() {
		float mouseDelta = (Input.mousePosition - previousMousePos).magnitude;
		previousMousePos = Input.mousePosition;
		
		return mouseDelta;
		}
		
		// Update is called once per frame
		void Update () {
		// While locked, the meter drains first and BranchMove then adds this frame's drag, so
		// holding the branch still lets the meter fall.
		if(!unlocked) {
				AdjustDragDistance();
		}
		
		if(dragging && !unlocked) BranchMove();
		
		if(tracing)
			DoTracing();
	}
	
	public bool Unlocked() {
		return unlocked;
	}
	
	public bool Tracing() {
		return tracing;
	}
	
	//Sounds
	public void StopAllSounds()
	{
		// Stops whichever of the five flower sounds are playing. StartTracing calls it before
		// playing the free sound.
		if (AudioController.get.IsPlaying(rustleSound))
			AudioController.get.StopSound(rustleSound);
		
		if (AudioController.get.IsPlaying(freeSound))
			AudioController.get.StopSound(freeSound);
		
		if (AudioController.get.IsPlaying(hurtSound))
			AudioController.get.StopSound(hurtSound);
		
		if (AudioController.get.IsPlaying(lostSound))
			AudioController.get.StopSound(lostSound);
		
		if (AudioController.get.IsPlaying(wonSound))
			AudioController.get.StopSound(wonSound);
	}
	
	public bool IsAnySoundPlaying()
	{
		// Returns true as soon as any of the five flower sounds is found playing, checked in the
		// same order as StopAllSounds.
		if (AudioController.get.IsPlaying(rustleSound))
			return true;
		
		if (AudioController.get.IsPlaying(freeSound))
			return true;
		
		if (AudioController.get.IsPlaying(hurtSound))
			return true;
		
		if (AudioController.get.IsPlaying(lostSound))
			return true;
		
		if (AudioController.get.IsPlaying(wonSound))
			return true;
		
		return false;
	}
	
	public float GetDragDistance() {
		return dragDistance;
	}
	
	public float GetTargetDragDistance() {
		return targetDragDistance;
	}

    public bool ReachedEnd() {
    	return victorious;
    }
	
	void OnGUI() {
	}
	
	void AdjustDragDistance() {
		// Drains at dragDecreaseRate per second and clamps at zero. Example: a rate of 100 at
		// deltaTime 0.02 removes 2, so a meter at 1.5 becomes 0.
		float rate = dragDecreaseRate * Time.deltaTime;
		if((dragDistance-rate)<=0) dragDistance = 0;
			else dragDistance -= rate;
	}
	
	void ResetPosition() {
		transform.position = startingPosition;
	}
	
	void ResetBranchPosition() {
		branchObj.transform.position = branchStartingPos;
		// Shows the hint particles again; every drag start and every BranchMove call hides them.
		GameObject.Find("Particles_BranchHint").renderer.enabled = true;
	}
	
	/// <summary>
	/// Before unlocking, this begins a branch drag. After unlocking, it enters tracing and removes
	/// the poof particle instance, found by its clone name.
	/// </summary>
	public void StartDragging() {
		if(!unlocked)
		{
			GameObject.Find("Particles_BranchHint").renderer.enabled = false;
			dragging = true;
		}
		else
		{
			tracing = true;
			
			if(!destroyedParticles)
			Destroy(GameObject.Find("Particles_FlowerPoof(Clone)"));
		}
	}
	
	public void PickupBranch() {
		if(!unlocked)
			dragging = true;
	}

	public void BranchMove()
	{
		// On the first frame of a drag, this stores the branch-to-cursor offset so the branch does
		// not jump to the cursor. It also resets previousMousePos so the first MouseDelta is 0
		// rather than the movement since the last drag.
		if(!doneOffset)
		{
			Vector3 screenPos = orthoCamera.WorldToScreenPoint(branchObj.transform.position);
			mouseOffset = branchObj.transform.position - orthoCamera.ScreenToWorldPoint (new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z));
			previousMousePos = Input.mousePosition;
			doneOffset = true;
		}
		
		// Every pixel the branch is dragged fills the meter by dragRate.
		dragDistance += MouseDelta() * dragRate;
		
		// Places the branch 0.03 further from the camera than flowerDepth.
		Vector3 clampPos = new Vector3(
			Input.mousePosition.x,
			Input.mousePosition.y,
			flowerDepth + 0.03f);
		
		Vector3 clamped = orthoCamera.ScreenToWorldPoint (clampPos) + mouseOffset;
		
		branchObj.transform.position = clamped;
		
		GameObject.Find("Particles_BranchHint").renderer.enabled = false;
	}
	
	public void StopDragging() {
		dragging = false;
		// Clearing doneOffset makes the next drag recompute its grab offset.
		doneOffset = false;
	}
	
	
	/// <summary>
	/// Moves the flower itself while the left button is held, clamped by ClampPosition, and snaps
	/// it back to its start when the button is released.
	/// </summary>
	void DoDragging() {
		if(Input.GetMouseButtonUp(0))
		{
			StopDragging();
			ResetPosition();
		}
		else if(Input.GetMouseButton(0)) {
			if(!doneOffset) {
				flowerScreenPos = orthoCamera.WorldToScreenPoint(transform.position);
				mouseOffset = transform.position - orthoCamera.ScreenToWorldPoint (new Vector3(Input.mousePosition.x, Input.mousePosition.y, flowerScreenPos.z));
				doneOffset = true;
			}
			
			Vector3 clampPos = new Vector3(
				Input.mousePosition.x,
				Input.mousePosition.y,
				flowerDepth);
			
			Vector3 clamped = orthoCamera.ScreenToWorldPoint (clampPos) + mouseOffset;
			
			transform.position = ClampPosition(clamped);
		}
	}
	
	/// <summary>
	/// Casts from the orthographic camera through the mouse position and reports whether the hit
	/// collider's object is named Flower.
	/// </summary>
	private bool MouseCheck()
    {
		ray = orthoCamera.ScreenPointToRay(Input.mousePosition);
		
		if(Physics.Raycast(ray, out hitInfo))
        {
			if(hitInfo.collider.gameObject.name == "Flower")
				return true;
        }
		return false;
    }
	
	void DoTracing()
	{
		// On iPhone, lifting every finger returns the flower to the tracing start, one touch moves
		// it to the pointer, and two or more touches leave it where it is. On other platforms it
		// always follows the mouse.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Input.touchCount==0)
			{
				TracingReset();
			}
			else if(Input.touchCount == 1)
			{
				Vector3 newPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, flowerDepth);
				transform.position = orthoCamera.ScreenToWorldPoint(newPos);
			}	
		}
		else
		{
			Vector3 newPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, flowerDepth);
			transform.position = orthoCamera.ScreenToWorldPoint(newPos);
		}
	}
	
	protected void TracingReset()
	{
		// Scales tracingStartPos from a 960 by 540 layout to the current screen and adds the
		// screenRect offset. Example: screenWidth 1920 gives factorX 2, so x 100 becomes 200 plus
		// screenRect.x.
		float factorX = CameraController.get.screenWidth/960;
        float factorY = CameraController.get.screenHeight/540;
        float adjustX = tracingStartPos.x * factorX + CameraController.get.screenRect.x;
        float adjustY = tracingStartPos.y * factorY + CameraController.get.screenRect.y;
        transform.position = orthoCamera.ScreenToWorldPoint(new Vector3(adjustX, adjustY, flowerDepth));
	}
	
	public void StartTracing()
	{
		// The tracing flag makes the unlock run only once, so repeated calls while the flower base
		// stays hit do nothing.
		if(!tracing){
		
			tracing = true;
			
			if(!destroyedParticles)
				Destroy(GameObject.Find("Particles_FlowerPoof(Clone)"));
			
			unlocked = true;
			dragging = false;
			
			float factorX = CameraController.get.screenWidth/960;
	        float factorY = CameraController.get.screenHeight/540;
	        float adjustX = tracingStartPos.x * factorX + CameraController.get.screenRect.x;
	        float adjustY = tracingStartPos.y * factorY + CameraController.get.screenRect.y;
	        transform.position = orthoCamera.ScreenToWorldPoint(new Vector3(adjustX, adjustY, flowerDepth));
						
			transform.localScale = new Vector3(0.65f,0.65f,0.65f);
			transform.eulerAngles = startingRotation;
			
			// The sphere collider and kinematic rigidbody let contacts reach OnTriggerStay while
			// the flower is moved by setting its transform directly.
			SphereCollider col = gameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
			col.radius = 0.0305f;
			
			rigidbody.isKinematic = true;
			
			Instantiate(particles_flowerPoof, transform.position, Quaternion.identity);
			
			// Removes the branch-phase scenery by name, so these names must match the scene
			// objects.
			Destroy(GameObject.Find ("PickingBranch"));
			Destroy(GameObject.Find ("bedofleaves"));
			Destroy(GameObject.Find ("FlowerBase"));
			Destroy(GameObject.Find ("FlowerBase2"));
			Destroy(GameObject.Find("Particles_BranchHint"));
			
			StopAllSounds();
			AudioController.get.PlaySound(freeSound);
		}
	}
	
	void OnTriggerStay(Collider collisionInfo)
	{
		// Contacts count only while tracing.
		if(!tracing)return;
		
		switch(collisionInfo.gameObject.name)
		{
		case "Border":
			// Border damage is rate-limited. With damageDelayTime 1, a hit at 10.0 s allows the
			// next hit only after 11.0 s while contact continues.
			if(Time.realtimeSinceStartup > lastDamagedTime + damageDelayTime)
			{
				TakeDamage();
				AudioController.get.PlaySound(hurtSound);
			}
			break;
		case "DeadZone":
			// Takes one hit per allowed attempt, which fills numAttempts and drops NumAttemptsLeft
			// to zero at once.
			for(int i=0; i<allowedAttempts; i++)
				TakeDamage();
			break;
		case "ObstaclePlane(Clone)":
			TakeDamage();
			AudioController.get.PlaySound(hurtSound);
			// Destroying the obstacle stops it from hitting again on the next physics step.
			GameObject.Destroy(collisionInfo.gameObject);
			break;
		case "FinishZone":
			victorious = true;
			break;
		default:
			break;
		}
	}
	
	public void DestroyFlower() {
		// Removes only this component, not the game object, so pointer following and trigger
		// handling stop while the flower stays in the scene.
		Destroy(this);
	}

    public int NumAttemptsLeft()
    {
        // FlowerGUI uses this value as an index into flowerStickImages and ends the game when it
        // reaches zero.
        return allowedAttempts - numAttempts;
    }
}

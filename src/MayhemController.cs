/*
 * Runs the minigame: StartPreliminary calls StartGame and sets preliminaryDone, after which Update
 * moves the player object to the clamped mouse or touch point and spawns hats and rights pickups
 * on timers. Hats and pickups are parented under DummyParent, and they call back into this
 * controller to add score, start BuffPlayer or StartLoseShield, or call KillPlayer. The score
 * setter calls KillPlayer once VICTORY_SCORE is reached, so winning and losing both end with
 * gameOver set, which MayhemGUI polls. Screen bounds are read lazily from four scene marker
 * objects on the first UpdateCursor call, and the spawn-point properties use them.
 */
using UnityEngine;
using System.Collections;

public class MayhemController : MonoBehaviour {

	/// <summary>
	/// Flipped by Update every shieldBlinkFrequency seconds, even when no game is running;
	/// StartLoseShield copies it onto the shield renderer to make the shield blink.
	/// </summary>
	private bool showShield;
	public float shieldBlinkFrequency;
	private float lastShieldBlinkChange;

	/// <summary>
	/// Update does nothing game-related until both this and gameRunning are true; StartPreliminary
	/// sets it after StartGame.
	/// </summary>
	private bool preliminaryDone;

	#region Game Running
	private bool _gameRunning;
	private bool _gameOver;
	/// <summary>
	/// Realtime seconds when StartGame ran; the first hat and rights spawn delays are measured from
	/// it.
	/// </summary>
	private float gameStartTime;
	public GameObject playerRenderObj;
	/// <summary>
	/// The score setter compares against this on every assignment, so each score++ from a hat can
	/// end the game.
	/// </summary>
	public float VICTORY_SCORE;

	private float _score;

	public bool gameRunning{
		get{
			return _gameRunning;
		}
		set{
			_gameRunning = value;
		}
	}
	
	public bool gameOver{
		get{
			return _gameOver;
		}
		set{
			_gameOver = value;
		}
	}

	/// <summary>
	/// Starts the first-wave coroutine by name, so BeginFirstWaveSpawning must stay an IEnumerator
	/// with that exact name.
	/// </summary>
	public void StartGame(){
		gameRunning = true;
		gameStartTime = Time.realtimeSinceStartup;

		StartCoroutine("BeginFirstWaveSpawning");

		if(playerRenderObj)
			playerRenderObj.renderer.enabled = true;
	}
	#endregion

	#region Cursor
	public GameObject playerObject;
	public Vector2 playerCursorOffset = Vector2.zero;
	/// <summary>
	/// Screen-pixel bounds of the play area, filled by InitPlayerScreenBoundaries; both player
	/// clamping and the random spawn points use them.
	/// </summary>
	private float minScreenX, maxScreenX, minScreenY, maxScreenY;
	private bool screenInitted;
	#endregion

	#region Player
	public float shieldBuffDownTime;
	private float rightsBuffTime = 3.0f;

	/// <summary>
	/// True only while StartLoseShield is fading the shield; while it is true and the player is not
	/// buffed, hats touching the player neither score nor kill.
	/// </summary>
	private bool _losingShield;

	public GameObject playerParticlesObj;

	private bool _isBuffed;
	public GameObject shieldObj;
	#endregion

	#region Spawning
	//variable declarations
	public SpawnObject[] spawnSet = new SpawnObject[0];
	
	/// <summary>
	/// Copied from spawnSet.Length in Start, so templates added to spawnSet later are not iterated.
	/// </summary>
	private int NUM_SPAWN_TEMPLATES;
	
	/// <summary>
	/// Parallel to spawnSet by index and sized in Start; HandleSpawning and StartSpawn index all of
	/// them with the same template index.
	/// </summary>
	private float[] lastSpawnTime;
	private float[] currentSpawnFrequency;
	private bool[] spawnedFirst;
	
	public float timeToStartSpawningMoreHats;
	public float hatSpawnFrequency;
	private bool doneFirstSpawn;
	private float lastHatSpawnTime;

	public float timeToStartSpawningRights;
	public float rightsSpawnFrequency;
	private bool doneFirstRightsSpawn;
	private float lastRightsSpawnTime;
	#endregion

	#region Prefabs
	public GameObject kkkHatObj;
	public GameObject pickup_rightsObj;
	#endregion

	#region Screen Config
	
	//the amount of space around the view in which objects will not spawn
	public float screenBorder = 100.0f;
	
	//the depth -- in world units -- at which objects will spawn
	public float objectSpawnDepth = 3.0f;
	#endregion

	// Use this for initialization
	void Start () {

		// With an empty spawnSet all arrays are zero length and HandleSpawning does nothing.
		NUM_SPAWN_TEMPLATES = spawnSet.Length;
		
		//init arrays
		lastSpawnTime = new float[NUM_SPAWN_TEMPLATES];
		currentSpawnFrequency = new float[NUM_SPAWN_TEMPLATES];
		spawnedFirst = new bool[NUM_SPAWN_TEMPLATES];
		
		//initial values
		for(int i = 0; i < NUM_SPAWN_TEMPLATES; i++){
			
			currentSpawnFrequency[i] = spawnSet[i].startingSpawnFrequency;
			spawnedFirst[i] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// UpdateCursor runs first so the screen bounds are set up before HandleKKKSpawning and
		// HandleRightsSpawning use them for spawn points.
		if(gameRunning && preliminaryDone){
			UpdateCursor();
			
			HandleKKKSpawning();
			HandleRightsSpawning();
		}

		// With shieldBlinkFrequency 0.25 the flag changes about four times a second, checked once
		// per frame, so the actual interval rounds up to the next frame.
		if(Time.realtimeSinceStartup > lastShieldBlinkChange + shieldBlinkFrequency){
			showShield = showShield ? false : true;
			lastShieldBlinkChange = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// The gameRunning guard keeps a second call from starting the game and the first-wave
	/// coroutine again.
	/// </summary>
	public void StartPreliminary(){
		if(!gameRunning){
			StartGame();
			preliminaryDone = true;
		}
	}

	public float score{
		get{
			return _score;
		}
		set{
			_score = value;
			// Reads back through the getter, so the comparison uses the value just stored; with
			// VICTORY_SCORE 6, setting 6 calls KillPlayer.
			if(score >= VICTORY_SCORE){
				KillPlayer();
			}
		}
	}
	
	/// <summary>
	/// Needs scene objects named PlayerScreenDummy_Left, _Right, _Bottom and _Top; their world
	/// positions are projected through the first orthographic camera and only the x or y pixel
	/// coordinate of each is kept.
	/// </summary>
	private void InitPlayerScreenBoundaries(){
		minScreenX = CameraController.get.orthographicCameras[0].WorldToScreenPoint(GameObject.Find("PlayerScreenDummy_Left").transform.position).x;
		maxScreenX = CameraController.get.orthographicCameras[0].WorldToScreenPoint(GameObject.Find("PlayerScreenDummy_Right").transform.position).x;
		minScreenY = CameraController.get.orthographicCameras[0].WorldToScreenPoint(GameObject.Find("PlayerScreenDummy_Bottom").transform.position).y;
		maxScreenY = CameraController.get.orthographicCameras[0].WorldToScreenPoint(GameObject.Find("PlayerScreenDummy_Top").transform.position).y;

		screenInitted = true;
	}
	
	/// <summary>
	/// Projects to screen pixels, clamps x and y into the stored bounds, forces depth to
	/// objectSpawnDepth and projects back; a pointer at x 1100 with maxScreenX 1000 places the
	/// player at x 1000.
	/// </summary>
	private Vector3 ClampToLevelBoundaries(Vector3 targetWorldPosition){
		Vector3 targetScreenPosition = CameraController.get.orthographicCameras[0].WorldToScreenPoint(targetWorldPosition);
		Vector3 result = new Vector3(Mathf.Clamp(targetScreenPosition.x, minScreenX,maxScreenX),Mathf.Clamp(targetScreenPosition.y, minScreenY,maxScreenY), objectSpawnDepth);
		return CameraController.get.orthographicCameras[0].ScreenToWorldPoint(result);
	}

	#region Player Control
	
	void UpdateCursor(){
		if(!screenInitted){
			InitPlayerScreenBoundaries();
		}
		
		// On iPhone the player moves only while exactly one finger touches; with zero or two
		// touches it stays where it was.
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			if(playerObject != null && (Input.touchCount == 1)){
				Vector3 touchScreenPosition = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, objectSpawnDepth);
				playerObject.transform.position = ClampToLevelBoundaries(CameraController.get.orthographicCameras[0].ScreenToWorldPoint(touchScreenPosition));
			}
		}else{
			if(playerObject != null){
				Vector3 mouseScreenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, objectSpawnDepth);
				playerObject.transform.position = ClampToLevelBoundaries(CameraController.get.orthographicCameras[0].ScreenToWorldPoint(mouseScreenPosition));
			}
		}
	}
	
	/// <summary>
	/// A pickup buffs for rightsBuffTime (3 s), then fades. A hat smash during the buff has already
	/// started the fade, so the timer then starts no second one.
	/// </summary>
	IEnumerator BuffPlayer(){
		AudioController.get.PlaySound("Shielded_sound_1");

		isBuffed = true;
		losingShield = false;
		yield return new WaitForSeconds(rightsBuffTime);

		if(isBuffed)
			StartCoroutine("StartLoseShield");
	}

	public bool losingShield{
		get{
			return _losingShield;
		}
		set{
			_losingShield = value;
		}
	}

	/// <summary>
	/// Besides storing the flag, it shows or hides the particle and shield renderers, so
	/// playerParticlesObj and shieldObj both need renderers.
	/// </summary>
	public bool isBuffed{
		get{
			return _isBuffed;
		}
		set{
			_isBuffed = value;

			playerParticlesObj.renderer.enabled = value;
			shieldObj.renderer.enabled = value;
		}
	}

	/// <summary>
	/// Started by name from BuffPlayer when the buff times out and by Mayhem_Hat when a buffed
	/// player smashes a hat; it clears the buff at once and sets losingShield for the fade.
	/// </summary>
	IEnumerator StartLoseShield(){

		isBuffed = false;
		losingShield = true;

		AudioController.get.StopSound("Shielded_sound_1");
		AudioController.get.PlaySound("Forcefield_fading_2");
		
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime;
		// The body runs at least once, then every frame until shieldBuffDownTime realtime seconds
		// pass; with 1.5 s and a 0.25 s blink period the shield toggles about six times.
		do{
			elapsedTime = Time.realtimeSinceStartup - startTime;
			shieldObj.renderer.enabled = showShield;
			yield return 0;
		}while(shieldBuffDownTime > elapsedTime);
		
		// After the loop the shield is hidden and losingShield cleared, so from here an unbuffed
		// player touching a ready hat is killed.
		shieldObj.renderer.enabled = false;
		losingShield = false;
	}
	
	//game is over
	public void KillPlayer(){
		gameOver = true;
		gameRunning = false;
		
		if(playerRenderObj)
			playerRenderObj.renderer.enabled = false;

		isBuffed = false;

		// Removes every hat and pickup, since DoSingleSpawn and DoRightsSpawn parent each spawn
		// under DummyParent.
		Destroy(GameObject.Find("DummyParent"));
	}

	#endregion

	#region Spawning Handlers
	/// <summary>
	/// First hat after timeToStartSpawningMoreHats seconds of game time, then one per
	/// hatSpawnFrequency; with 10 and 4 hats appear at about 10, 14 and 18 s.
	/// </summary>
	private void HandleKKKSpawning(){
		
		if(!doneFirstSpawn && Time.realtimeSinceStartup > gameStartTime + timeToStartSpawningMoreHats){
			DoSingleSpawn();

			lastHatSpawnTime = Time.realtimeSinceStartup;
			doneFirstSpawn = true;
		}else if(doneFirstSpawn && Time.realtimeSinceStartup > lastHatSpawnTime + hatSpawnFrequency){
			DoSingleSpawn();
			
			lastHatSpawnTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Same timing pattern as HandleKKKSpawning, using the rights fields and spawning pickups
	/// instead of hats.
	/// </summary>
	private void HandleRightsSpawning(){
		
		if(!doneFirstRightsSpawn && Time.realtimeSinceStartup > gameStartTime + timeToStartSpawningRights){
			DoRightsSpawn();
			
			lastRightsSpawnTime = Time.realtimeSinceStartup;
			doneFirstRightsSpawn = true;
		}else if(doneFirstRightsSpawn && Time.realtimeSinceStartup > lastRightsSpawnTime + rightsSpawnFrequency){
			DoRightsSpawn();
			
			lastRightsSpawnTime = Time.realtimeSinceStartup;
		}
	}
	
	#endregion

	public float NUM_FIRST_WAVE_SPAWNS;
	public float delayBeforeFirstWaveSpawns;
	public float spawnInitTime;
	/// <summary>
	/// Waits delayBeforeFirstWaveSpawns, then spawns the opening hats in a single frame.
	/// </summary>
	IEnumerator BeginFirstWaveSpawning(){
		yield return new WaitForSeconds(delayBeforeFirstWaveSpawns);

		// The counter is compared to a float, so a value of 3.5 gives four spawns (i = 0 to 3).
		for(int i=0; i<NUM_FIRST_WAVE_SPAWNS; i++){
			DoSingleSpawn();
		}
	}

	/// <summary>
	/// Hats use the framed spawn points, kept 30 pixels inside the play area bounds.
	/// </summary>
	private void DoSingleSpawn(){
		GameObject newSpawn = Instantiate(kkkHatObj,randomWorldPositionSpawnPointFramed,Quaternion.identity) as GameObject;
		newSpawn.transform.parent = GameObject.Find("DummyParent").transform;
	}

	private void DoRightsSpawn(){
		GameObject newSpawn = Instantiate(pickup_rightsObj,randomWorldPositionSpawnPoint,Quaternion.identity) as GameObject;
		newSpawn.transform.parent = GameObject.Find("DummyParent").transform;
	}

	/// <summary>
	/// Uniform random screen point inside the bounds from InitPlayerScreenBoundaries at
	/// objectSpawnDepth, projected to world space through the first orthographic camera.
	/// </summary>
	public Vector3 randomWorldPositionSpawnPoint{
		get{
			Vector3 randomScreenPosition = new Vector3(Random.Range(minScreenX,maxScreenX), Random.Range(minScreenY,maxScreenY),objectSpawnDepth);
			return CameraController.get.orthographicCameras[0].ScreenToWorldPoint(randomScreenPosition);
		}
	}

	/// <summary>
	/// Insets each bound by 30 pixels; with x bounds 0 and 800 the x coordinate falls between 30
	/// and 770.
	/// </summary>
	public Vector3 randomWorldPositionSpawnPointFramed{
		get{
			Vector3 randomScreenPosition = new Vector3(Random.Range(minScreenX + 30, maxScreenX - 30), Random.Range(minScreenY + 30,maxScreenY - 30),objectSpawnDepth);
			return CameraController.get.orthographicCameras[0].ScreenToWorldPoint(randomScreenPosition);
		}
	}

	/// <summary>
	/// For each template, the first spawn comes firstSpawnTime after game start and later ones when
	/// currentSpawnFrequency has passed since lastSpawnTime.
	/// </summary>
	void HandleSpawning(){
		for(int i = 0; i < NUM_SPAWN_TEMPLATES; i++){
			
			if(!spawnedFirst[i]){
				if(Time.realtimeSinceStartup > gameStartTime + spawnSet[i].firstSpawnTime){
					StartSpawn(i);
					
					spawnedFirst[i] = true;
				}
			}else if(Time.realtimeSinceStartup > lastSpawnTime[i] + currentSpawnFrequency[i]){
				StartSpawn(i);
			}
		}
	}
	
	//start coroutines
	void StartSpawn(int spawnSetIndex){
		switch(spawnSet[spawnSetIndex].type){
		case SpawnObjectType.THROW:
			StartCoroutine("PerformThrowSpawn",spawnSetIndex);
			break;
		case SpawnObjectType.APPEAR:
			StartCoroutine("PerformAppearSpawn",spawnSetIndex);
			break;
		default:
			Debug.LogWarning("Unhandled SpawnObjectType!");
			break;
		}
		
		// Recorded even when the type falls to the default case, so an unhandled template waits a
		// full period before HandleSpawning tries again.
		lastSpawnTime[spawnSetIndex] = Time.realtimeSinceStartup;
	}
	
	//actually spawn, return the object
	GameObject DoActualSpawn(GameObject objectToSpawn, Vector3 position, Quaternion rotation, Vector3 scale){
		GameObject newSpawn = Instantiate(objectToSpawn,position,rotation) as GameObject;
		newSpawn.transform.localScale = scale;
		
		return newSpawn;
	}
	
	/// <summary>
	/// Random.Range(0,4) yields 0 to 3 and picks an edge: 0 left to right, 1 right to left, 2
	/// bottom to top, 3 top to bottom; each endpoint draws its own random coordinate, so paths
	/// usually cross diagonally.
	/// </summary>
	void GetRandomMovementPath(ref Vector3 origin,ref Vector3 destination,ref Vector3 movementVector){
		switch(Random.Range(0,4)){
		case 0:	
			origin = CameraController.current.ScreenToWorldPoint(new Vector3(shrunkScreenRect.x,RandomVerticalScreenBoundaryPoint,objectSpawnDepth));
			destination = CameraController.current.ScreenToWorldPoint(new Vector3(shrunkScreenRect.x + shrunkScreenRect.width ,RandomVerticalScreenBoundaryPoint,objectSpawnDepth));
			break;
		case 1:	
			origin = CameraController.current.ScreenToWorldPoint(new Vector3(shrunkScreenRect.x + shrunkScreenRect.width ,RandomVerticalScreenBoundaryPoint, objectSpawnDepth));
			destination = CameraController.current.ScreenToWorldPoint(new Vector3(shrunkScreenRect.x,RandomVerticalScreenBoundaryPoint,objectSpawnDepth));
			break;
		case 2:	
			origin = CameraController.current.ScreenToWorldPoint(new Vector3(RandomHorizontalScreenBoundaryPoint, shrunkScreenRect.y,objectSpawnDepth));
			destination = CameraController.current.ScreenToWorldPoint(new Vector3(RandomHorizontalScreenBoundaryPoint, shrunkScreenRect.y + shrunkScreenRect.height,objectSpawnDepth));
			break;
		case 3:	
			origin = CameraController.current.ScreenToWorldPoint(new Vector3(RandomHorizontalScreenBoundaryPoint, shrunkScreenRect.y + shrunkScreenRect.height,objectSpawnDepth));
			destination = CameraController.current.ScreenToWorldPoint(new Vector3(RandomHorizontalScreenBoundaryPoint, shrunkScreenRect.y,objectSpawnDepth));
			break;
		default:
			break;
		}
		
		// Unit length, so moveSpeedOnThrow alone sets the magnitude of the force in
		// PerformThrowSpawn.
		movementVector = (destination - origin).normalized;
	}
	
	public float RandomHorizontalScreenBoundaryPoint{
		get{
			return Random.Range(shrunkScreenRect.x, shrunkScreenRect.x + shrunkScreenRect.width);
		}
	}
	
	public float RandomVerticalScreenBoundaryPoint{
		get{
			return Random.Range(shrunkScreenRect.y, shrunkScreenRect.y + shrunkScreenRect.height);
		}
	}
	
	/// <summary>
	/// Spawns at the path origin, makes sure a rigidbody and collider exist, pushes the object
	/// toward the destination and destroys it after lifeSpan seconds whether or not it left the
	/// screen.
	/// </summary>
	IEnumerator PerformThrowSpawn(int spawnSetIndex){
		Vector3 worldOriginPoint = Vector3.zero, worldDestinationPoint = Vector3.zero, movementVector = Vector3.zero;
		
		GetRandomMovementPath(ref worldOriginPoint, ref worldDestinationPoint, ref movementVector);
		
		GameObject newSpawn = DoActualSpawn(spawnSet[spawnSetIndex].actualObject, worldOriginPoint, Quaternion.identity,Vector3.one * spawnSet[spawnSetIndex].objectScale);
		
		//some object checking
		CheckObjectProperties(ref newSpawn);
		
		newSpawn.rigidbody.AddForce(movementVector * spawnSet[spawnSetIndex].moveSpeedOnThrow);
		
		if(spawnSet[spawnSetIndex].randomRotationOnThrow){
			// The int overload of Random.Range gives a torque multiplier of 20 to 68, applied
			// around this controller's forward axis.
			newSpawn.rigidbody.AddTorque(transform.forward * Random.Range(20,69));
		}
		
		yield return new WaitForSeconds(spawnSet[spawnSetIndex].lifeSpan);
		
		Destroy(newSpawn);
	}
	
	/// <summary>
	/// Places the object at randomWorldPosition inside the shrunk screen rectangle and destroys it
	/// after lifeSpan seconds; it gets no force.
	/// </summary>
	IEnumerator PerformAppearSpawn(int spawnSetIndex){
		GameObject newSpawn = DoActualSpawn(spawnSet[spawnSetIndex].actualObject, randomWorldPosition, Quaternion.identity, Vector3.one * spawnSet[spawnSetIndex].objectScale);
		
		CheckObjectProperties(ref newSpawn);
		
		yield return new WaitForSeconds(spawnSet[spawnSetIndex].lifeSpan);
		
		GameObject.Destroy(newSpawn);
	}

	/// <summary>
	/// Recomputed from CameraController.get.screenRect on every read, so a screen size change is
	/// picked up immediately; screenBorder and twice its negative are passed to
	/// Utilities.ModifyRect.
	/// </summary>
	Rect shrunkScreenRect{
		get{
			return Utilities.ModifyRect(CameraController.get.screenRect, screenBorder, screenBorder,-screenBorder * 2, -screenBorder * 2);
		}
	}

	Vector3 randomWorldPosition{
		get{
			float xSpot = Random.Range(shrunkScreenRect.x, shrunkScreenRect.x + shrunkScreenRect.width);
			float ySpot = Random.Range(shrunkScreenRect.y, shrunkScreenRect.y + shrunkScreenRect.height);
			
			return CameraController.current.ScreenToWorldPoint(new Vector3(xSpot,ySpot,objectSpawnDepth));
		}
	}
	
	/// <summary>
	/// Any missing Rigidbody or collider is added so the force and trigger code that follows can
	/// work on any prefab.
	/// </summary>
	void CheckObjectProperties(ref GameObject newSpawn){
		if(newSpawn.rigidbody == null){
			Debug.LogWarning("the object does not have a rigidbody attached, adding default");
			newSpawn.AddComponent("Rigidbody");
			// Gravity is turned off on the added body, so a thrown object keeps moving along its
			// path.
			newSpawn.rigidbody.useGravity = false;
		}
		
		if(newSpawn.collider == null){
			Debug.LogWarning("the object does not have a collider attached, adding default");
			newSpawn.AddComponent("BoxCollider");
		}
	}
}

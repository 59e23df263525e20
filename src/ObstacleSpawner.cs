/*
 * While the flower is tracing, launches an obstacle every spawnFrequency real-time seconds and
 * shortens the interval each time, down to fastestSpawnFrequency. Each launch picks a screen edge
 * and pops a figure in by popOutDistance and back, over two popOutTime spans. It then plays a
 * sound, waits a second and throws an object from the same edge toward where the flower is at that
 * moment. Everything spawned is parented under the Dummy object, so Cleanup can stop all
 * coroutines and remove all spawned objects with one destroy.
 */
using UnityEngine;
using System;
using System.Collections;

public class ObstacleSpawner : MonoBehaviour {
	
	//prefab planes
	public GameObject obstaclePlane;
	
	//spawn options
	public float spawnOffset;
	public float popOutDistance;
	public float popOutTime;
	public float spawnFrequency;
	public float frequencySpeedupPerFling;
	public float fastestSpawnFrequency;
	public float appearBoundary;
	
	private float xMin, xMax, yMin, yMax;
	
	public FlingerSet[] flingers = new FlingerSet[0];
	
	// Use this for initialization
	void Start () {
		// Timing starts here, so if tracing begins more than spawnFrequency seconds after Start,
		// the first fling comes on the first tracing frame.
		lastSpawnTime = Time.realtimeSinceStartup;
		controllerScript = GameObject.Find("Flower").GetComponent(typeof(Flower)) as Flower;
		
		dummyParent = GameObject.Find("Dummy");
	}
	
	private float lastSpawnTime;
	private Flower controllerScript;
	
	private GameObject dummyParent;
	
	// Update is called once per frame
	void Update () {
		if(controllerScript.Tracing() && Time.realtimeSinceStartup >= lastSpawnTime + spawnFrequency)
		{
			FlingSomething();
		}
	}
	
	void FlingSomething() {
		SetBoundaries();
		
		StartCoroutine("StartFling");
		
		lastSpawnTime = Time.realtimeSinceStartup;
		AdjustSpawnSpeed();
	}
	
	IEnumerator StartFling() {
		float xPos = 0, yPos = 0;
		// Integer Range excludes its maximum, so this picks an edge from 1 to 4.
		int spawnPosIndex = UnityEngine.Random.Range(1, 5);
		
		switch(spawnPosIndex)
		{
			case 1: //from above
				xPos = UnityEngine.Random.Range(xMin, xMax);
				
				// Edge positions and the random coordinate along that edge from SetBoundaries both
				// add the screenRect offsets.
				yPos = CameraController.get.screenHeight + spawnOffset + CameraController.get.screenRect.y;
				break;
			case 2: //from below
				xPos = UnityEngine.Random.Range(xMin, xMax);
				
				yPos = 0 - spawnOffset + CameraController.get.screenRect.y;
				break;
			case 3: //from left
				xPos = 0 - spawnOffset + CameraController.get.screenRect.x;
				yPos = UnityEngine.Random.Range(yMin, yMax);
				break;
			case 4: //from right
				xPos = CameraController.get.screenWidth + spawnOffset + CameraController.get.screenRect.x;
				yPos = UnityEngine.Random.Range(yMin, yMax);
				break;
		}
		
		Vector3 newObstaclePos = CameraController.get.orthographicCameras[0].ScreenToWorldPoint(new Vector3(xPos, yPos, 1));
		
		GameObject newObstacle = Instantiate(obstaclePlane, newObstaclePos, Quaternion.identity) as GameObject;
		
		newObstacle.transform.parent = dummyParent.transform;
		newObstacle.transform.Rotate(-90f,0,0);
		
		int obstacleIndex = UnityEngine.Random.Range(0, flingers.Length);
		
		newObstacle.renderer.materials[0].mainTexture = flingers[obstacleIndex].flingFromBottomImage;
		
		// Turns the pop-out image to face inward from its edge; the top edge keeps the base
		// rotation.
		if(spawnPosIndex==2) newObstacle.transform.Rotate(0,180f,0, Space.Self);
		else if(spawnPosIndex==3) newObstacle.transform.Rotate(0,270f,0, Space.Self);
		else if(spawnPosIndex==4) newObstacle.transform.Rotate(0,90,0, Space.Self);
		
		// The pop-out target lies popOutDistance pixels inward from the spawn point.
		Vector3 destinationScreen = new Vector3(xPos, yPos, 1);
		
		if(spawnPosIndex==1) destinationScreen.y -= popOutDistance;
		else if(spawnPosIndex==2) destinationScreen.y += popOutDistance;
		else if(spawnPosIndex==3) destinationScreen.x += popOutDistance;
		else destinationScreen.x -= popOutDistance;
		
		Vector3 destinationWorld = CameraController.get.orthographicCameras[0].ScreenToWorldPoint(destinationScreen);
		
		float startMoveTime = Time.realtimeSinceStartup;
		float endMoveTime = startMoveTime + popOutTime;
		
		do {
			// t runs from 0 to 1 as time passes. With popOutTime 0.5, 0.1 s in leaves 0.4
			// remaining and gives t 0.2, and Lerp clamps any overshoot on the last frame.
			newObstacle.transform.position = Vector3.Lerp(newObstaclePos, destinationWorld, 1-((endMoveTime-Time.realtimeSinceStartup)/popOutTime));
		
			yield return 0;
		} while((endMoveTime - Time.realtimeSinceStartup)/popOutTime > 0);
		
		startMoveTime = Time.realtimeSinceStartup;
		endMoveTime = startMoveTime + popOutTime;
		
		do {
			newObstacle.transform.position = Vector3.Lerp(destinationWorld, newObstaclePos, 1-((endMoveTime-Time.realtimeSinceStartup)/popOutTime));
			
			yield return 0;
		} while((endMoveTime - Time.realtimeSinceStartup)/popOutTime > 0);
		
		Destroy(newObstacle);
		
		AudioController.get.PlaySound(flingers[obstacleIndex].GetRandomSound());
		
		yield return new WaitForSeconds(1f);
		
		//throw
		
		GameObject throwObject = Instantiate(obstaclePlane, newObstaclePos, Quaternion.identity) as GameObject;
		throwObject.transform.parent = dummyParent.transform;
		throwObject.transform.Rotate(-90f,0,0);
		
		throwObject.renderer.materials[0].mainTexture = flingers[obstacleIndex].flingObjImage;
		
		Vector3 flowerWorldPos = GameObject.Find("Flower").transform.position;
		Vector3 throwObjectWorldPos = throwObject.transform.position;
		
		// The direction is fixed at throw time, so the object flies in a straight line and does
		// not follow the flower afterwards.
		Vector3 movementVec = (flowerWorldPos - throwObjectWorldPos).normalized;
		
		// Integer Range gives 40 to 79 degrees per second, and the next line gives an even chance
		// of making it negative.
		float randomRotateSpeed = UnityEngine.Random.Range(40, 80);
		
		if(UnityEngine.Random.Range(0, 2)>0) randomRotateSpeed = -randomRotateSpeed;
		
		float expireTime = Time.realtimeSinceStartup + 8f;
		// Stops after 8 s or once the object is gone, as when Flower destroys it on contact. The
		// object moves at throwSpeed / 10 world units per second.
		while(Time.realtimeSinceStartup < expireTime && throwObject != null)
		{
			throwObject.transform.Translate(movementVec * flingers[obstacleIndex].throwSpeed * Time.deltaTime/10, Space.World);
			
			throwObject.transform.Rotate(0f,0f,randomRotateSpeed*Time.deltaTime, Space.World);
			
			yield return 0;
		}
		
		if(throwObject!=null) Destroy(throwObject);
	}
	
	private void AdjustSpawnSpeed() {
		// Example: spawnFrequency 3, a speedup of 0.5 and a fastest value of 2 give 2.5, then 2,
		// and after that it stays at 2.
		if((spawnFrequency - frequencySpeedupPerFling)>=fastestSpawnFrequency)
			spawnFrequency -= frequencySpeedupPerFling;
		else  spawnFrequency = fastestSpawnFrequency;
	}
	
	void SetBoundaries() {
		// Recomputed before every fling so the edge ranges follow the current screen size, inset
		// by appearBoundary.
		xMin = appearBoundary + CameraController.get.screenRect.x;
		xMax = CameraController.get.screenWidth - appearBoundary + CameraController.get.screenRect.x;
		yMin = appearBoundary + CameraController.get.screenRect.y;
		yMax = CameraController.get.screenHeight - appearBoundary + CameraController.get.screenRect.y;
	}
	
	public void Cleanup() {
		StopAllCoroutines();
		// Destroying Dummy removes every spawned obstacle, and destroying this component stops
		// Update from launching more.
		Destroy(dummyParent);
		Destroy(this);
	}
}

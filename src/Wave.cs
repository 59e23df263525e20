/*
 * Moves a spawned wave forward with one physics push, then sinks and removes it once it has
 * travelled far enough. If it touches a NavigatorShip first, it pushes and damages the ship and
 * removes itself. SetVariables must be called after spawning; until then the wave does nothing.
 */
using UnityEngine;

public class Wave : MonoBehaviour {
	private Vector3 startPosition = Vector3.zero;

	private float moveSpeed;
	private float distanceToMove;

	private float distanceMoved;
	
	private bool moving;

	private float pushValue, dmgValue;
	
	public void SetVariables(float speed, float distance, float pushVal, float dmgVal) {
		moveSpeed = speed;
		distanceToMove = distance;
		pushValue = pushVal;
		dmgValue = dmgVal;

		startPosition = transform.position;
			
		// Gravity is off, so the wave keeps its height and only the push moves it.
		gameObject.AddComponent("Rigidbody");
		gameObject.rigidbody.useGravity = false;
		
		gameObject.rigidbody.AddForce(gameObject.transform.forward * moveSpeed, ForceMode.Acceleration);
		
		moving = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(moving == true) {
			Moving();
		}
	}
	
	private void Moving() {
		distanceMoved = Vector3.Distance(transform.position, startPosition);
		
		if(distanceMoved >= distanceToMove) {
			GoDown();
		}
	}

	private void GoDown() {
		// Sinks 0.001 per frame, so a wave at height 0.01 is destroyed about ten frames after
		// passing its distance.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - .001f, gameObject.transform.position.z); 

		if(gameObject.transform.position.y <= 0) {
			Destroy(gameObject);
		}
	}

	private void OnTriggerEnter(Collider collisionInfo) {
		if(collisionInfo.gameObject.GetComponent(typeof(NavigatorShip)) != null) {
			NavigatorShip shipController = collisionInfo.gameObject.GetComponent(typeof(NavigatorShip)) as NavigatorShip;
			shipController.Pushed(gameObject.transform.forward * pushValue);
			shipController.TakeDamage(dmgValue);
			Destroy(gameObject);
		}
	}
}

/*
 * Moves a ball straight ahead until it has covered a set distance, then sinks and destroys it;
 * touching an object with NavigatorShip damages that ship and removes the ball. SetVariables must
 * run first, since Update does nothing until it sets moving.
 */
using UnityEngine;

public class Cannonball : MonoBehaviour {
	private float moveSpeed;
	private float distanceToMove;
	private float distanceMoved = 0f;
	private bool moving = false;
	private float dmgValue;
	
	private Vector3 startPosition = Vector3.zero;
	
	public void SetVariables (float speed, float distance, float dmgVal) {
		moveSpeed = speed;
		distanceToMove = distance;
		dmgValue = dmgVal;
		// Distance is measured from this point, so the ball must already be placed when this is
		// called.
		startPosition = transform.position;
		
		
		gameObject.AddComponent("Rigidbody");
		gameObject.rigidbody.useGravity=false;
		// Gravity is off, so this one push along forward is what moves the ball.
		gameObject.rigidbody.AddForce(gameObject.transform.forward*moveSpeed, ForceMode.Acceleration);
		moving = true;
	}
	
	void Update () {
		if(moving){
			Moving();
		}
	}
	
	private void Moving () {
		distanceMoved = Vector3.Distance(transform.position, startPosition);
		if(distanceMoved >= distanceToMove){
			GoDown();
		}
	}
	private void GoDown () {
		// Drops 0.001 units each frame once past range; from y = 0 that takes 1000 frames to reach
		// the y <= -1 removal check.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x,
													gameObject.transform.position.y-.001f,
													gameObject.transform.position.z);
		if(gameObject.transform.position.y <= -1){
			Destroy(gameObject);	
		}
	}
	
	private void OnTriggerEnter(Collider collisionInfo){
		if(collisionInfo.gameObject.GetComponent(typeof(NavigatorShip))!= null){
			NavigatorShip script = collisionInfo.gameObject.GetComponent(typeof(NavigatorShip))as NavigatorShip;
			script.TakeDamage(dmgValue);
			Destroy(gameObject);
		}
	}
	
}

/*
 * Pushes any NavigatorShip inside this trigger along the object's forward direction on every
 * physics step it stays there.
 */
using UnityEngine;

public class Wind : MonoBehaviour {
	public float pushSpeed = 10.0f;

	void OnTriggerStay(Collider collisionInfo) {
		if(collisionInfo.gameObject.GetComponent(typeof(NavigatorShip)) != null) {
			NavigatorShip shipController = collisionInfo.gameObject.GetComponent(typeof(NavigatorShip)) as NavigatorShip;
			shipController.Pushed(gameObject.transform.forward * pushSpeed);
		}
	}
	
	public void OnDrawGizmos() {
		Color prev = Gizmos.color;
		Gizmos.color = Color.blue;
		
		// The line is a tenth of pushSpeed long, so a pushSpeed of 10 draws one unit.
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * pushSpeed/10);
		
		Gizmos.color = prev;
	}
}

/*
 * When a NavigatorShip enters this trigger, tells the scene's NavigatorController that the ship
 * reached the end.
 */
using UnityEngine;

public class FinishZone : MonoBehaviour {
	
	void OnTriggerEnter(Collider collisionInfo){
		if(collisionInfo.gameObject.GetComponent(typeof(NavigatorShip))!= null){
			NavigatorController script = GameObject.Find("NavigatorController").GetComponent(typeof(NavigatorController)) as NavigatorController;
			script.ReachedEnd();
		}
	}
}

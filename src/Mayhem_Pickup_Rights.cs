/*
 * Rights pickup that blinks for rightsInitTime seconds after spawning, then on contact with an
 * object named Player starts the controller's BuffPlayer coroutine and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Mayhem_Pickup_Rights : MonoBehaviour {

	private MayhemController controllerScript;

	// Use this for initialization
	void Start () {
		controllerScript = GameObject.Find("MayhemController").GetComponent(typeof(MayhemController)) as MayhemController;
		
		StartCoroutine("Init");
	}

	bool initDone;
	/// <summary>
	/// Grace period during which the pickup blinks and cannot be collected.
	/// </summary>
	private float rightsInitTime = 2.0f;
	IEnumerator Init(){
		yield return new WaitForSeconds(rightsInitTime);
		initDone = true;
	}
	
	// Update is called once per frame
	private bool visible = true;
	private float blinkFrequency = 0.2f;
	private float lastBlinkTime = 0f;
	void Update () {
		if(!initDone){
			if(Time.realtimeSinceStartup > lastBlinkTime + blinkFrequency){
				visible = !visible;
				DoVisibilityChanges(visible);
				
				lastBlinkTime = Time.realtimeSinceStartup;
			}
		}else if(!visible){
			DoVisibilityChanges(true);
		}
	}

	void DoVisibilityChanges(bool show){
		Component[] renderers = this.GetComponentsInChildren(typeof(Renderer));
		
		foreach(Renderer currentRenderer in renderers){
			currentRenderer.enabled = show;
		}
	}
	
	/// <summary>
	/// OnTriggerStay, not OnTriggerEnter, so a player already overlapping when the grace period
	/// ends still collects the pickup.
	/// </summary>
	void OnTriggerStay(Collider colliderInfo){
		switch(colliderInfo.transform.name){
		case "Player":
			if(initDone){
				// Started on the controller so the buff coroutine survives this pickup being
				// destroyed on the next line.
				controllerScript.StartCoroutine("BuffPlayer");
				Destroy(this.gameObject);
			}

			break;
		}
	}
}

/*
 * A pickup on the sea: the first time a NavigatorShip enters its trigger, it spawns optional
 * particles, adds timeBonus seconds to the NavigatorController's game time, hides its raft and
 * plays a sound.
 */
using UnityEngine;
public class NavigatorCheckpoint : MonoBehaviour {
	private bool _activated = false;
	
	public float timeBonus;
	public NavigatorController controllerScript;
	private Renderer raftRenderer;
    
    public GameObject onPickupParticles;
    
    public bool activated	{
		get{return _activated;}
		set{_activated = value;}
	}
	void Start () {
		// Replaces any value set in the inspector with the controller on the object named
		// NavigatorController.
		controllerScript 	= GameObject.Find("NavigatorController").GetComponent(typeof(NavigatorController)) as NavigatorController;
		raftRenderer		= gameObject.GetComponentInChildren(typeof(Renderer)) as Renderer;
	}
	void OnTriggerEnter(Collider collisionInfo){
		// The activated flag makes each checkpoint pay out only once.
		if(collisionInfo.gameObject.GetComponent(typeof(NavigatorShip))!= null && !activated){
            //Do beach party
            if (onPickupParticles)
            {
                Instantiate(onPickupParticles, transform.position, Quaternion.identity);
            }
			activated = true;
			controllerScript.AddTime(timeBonus);
			// Hiding only the renderer leaves the trigger in place; the activated flag then blocks
			// repeats.
			raftRenderer.enabled = false;
            AudioController.get.PlaySound("Open_inventory");
		}
	}
}

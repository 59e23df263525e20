/*
 * Moves a spawned hat: Start picks a random yaw, a diagonal direction, a speed and a spin, then
 * starts Init. For hatInitTime seconds the hat blinks in place and cannot hurt; afterwards it
 * drifts in world space and spins. OnTriggerEnter reflects the direction at border objects and
 * pushes away from other hats. On touching the player it scores when the player is buffed, kills
 * the player when no shield is fading, and otherwise is ignored.
 */
using UnityEngine;
using System.Collections;

public class Mayhem_Hat : MonoBehaviour {

	private Vector3 currentMoveDirection;
	private float moveSpeed;

	private float spinSpeed;

	private MayhemController controllerScript;

	public GameObject particles_hatDestroyed;



	// Use this for initialization
	void Start () {
		controllerScript = GameObject.Find("MayhemController").GetComponent(typeof(MayhemController)) as MayhemController;
		this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, Random.Range(0f,360f),this.transform.eulerAngles.z);

		// Each component is 0.5 to 1 in size before normalizing, so the hat never moves close to
		// purely horizontal or vertical.
		float xDirection = Random.Range(0.5f,1f);
		float yDirection = Random.Range(0.5f,1f);
		// Seed 0 flips x, 1 flips y, 2 flips both and 3 keeps both positive, giving one of four
		// diagonal quadrants.
		int directionSeed = Random.Range(0,4);
		if(directionSeed == 0f){
			xDirection = -xDirection;
		}else if(directionSeed == 1f){
			yDirection = -yDirection;
		}else if(directionSeed == 2f){
			xDirection = -xDirection;
			yDirection = -yDirection;
		}
		
		currentMoveDirection = new Vector3(xDirection, yDirection,0).normalized;
		moveSpeed = Random.Range(0.3f,0.5f);

		spinSpeed = Random.Range(-60f,60f);

		StartCoroutine("Init");
	}

	bool initDone;
	private float hatInitTime = 2.0f;
	IEnumerator Init(){
		yield return new WaitForSeconds(hatInitTime);
		initDone = true;
	}
	
	// Update is called once per frame
	private bool visible = true;
	private float blinkFrequency = 0.2f;
	private float lastBlinkTime = 0f;
	/// <summary>
	/// lastBlinkTime starts at 0, so the first check toggles almost at once; with 0.2 s over 2 s
	/// the hat blinks about ten times.
	/// </summary>
	void Update () {
		if(!initDone){
			if(Time.realtimeSinceStartup > lastBlinkTime + blinkFrequency){
				visible = !visible;
				DoVisibilityChanges(visible);

				lastBlinkTime = Time.realtimeSinceStartup;
			}
		}else{
			// Ensures the hat ends visible even if the last blink left it hidden.
			if(!visible){
				DoVisibilityChanges(true);
			}


			// The movement direction is in world space, so the spin does not turn it.
			transform.Translate(currentMoveDirection * moveSpeed * Time.deltaTime, Space.World);
			transform.Rotate(Vector3.up * spinSpeed * Time.deltaTime, Space.World);
		}
	}

	void DoVisibilityChanges(bool show){
		Component[] renderers = this.GetComponentsInChildren(typeof(Renderer));

		foreach(Renderer currentRenderer in renderers){
			currentRenderer.enabled = show;
		}
	}

	void OnTriggerEnter(Collider colliderInfo){
		switch(colliderInfo.gameObject.name){
		case "Border_Bottom":
		case "Border_Top":
			// Only the component across the wall is negated, so the hat keeps its speed and
			// bounces like a reflection.
			currentMoveDirection.y = -currentMoveDirection.y;
			AudioController.get.PlaySound("Bounce_sound_3");
			break;
		case "Border_Right":
		case "Border_Left":
			currentMoveDirection.x = -currentMoveDirection.x;
			AudioController.get.PlaySound("Bounce_sound_3");
			break;
		case "Player":
			if(initDone){
				if(controllerScript.isBuffed){
					Instantiate(particles_hatDestroyed,this.transform.position,Quaternion.identity);
					// Started on the controller rather than this hat so the fade keeps running
					// after the hat is destroyed below.
					controllerScript.StartCoroutine("StartLoseShield");
					AudioController.get.PlaySound("Score_sound");

					// Goes through the controller's score setter, which calls KillPlayer when
					// VICTORY_SCORE is reached.
					controllerScript.score++;
					Destroy(this.gameObject);
				}else if(!controllerScript.losingShield){
					AudioController.get.PlaySound("Player_hit");
					controllerScript.KillPlayer();

					Destroy(this.gameObject);
				}
			}
			break;
		// Matches the default name Unity gives an instantiated copy of a prefab named Mayhem_Hat;
		// renaming the prefab or the clones turns this into the default case.
		case "Mayhem_Hat(Clone)":
			// The new direction points from the other hat's centre to this one; speed is unchanged
			// because moveSpeed is kept apart from the direction.
			currentMoveDirection = (this.gameObject.transform.position - colliderInfo.gameObject.transform.position).normalized;
			AudioController.get.PlaySound("Bounce_sound_3");
			break;
		default:
			break;
		}
	}
}

/*
 * Spawns a wave every spawnFrequency seconds, slightly above this object and facing its way. It
 * passes the wave its speed, travel distance, push and damage values.
 */
using UnityEngine;

public class WaveSpawner : MonoBehaviour {
	
	public GameObject wave;
	private float lastSpawnTime;
	public float spawnFrequency = 3.0f;
	public float waveMoveSpeed = 80f, waveMoveDistance = 70f;
	public float pushValue = 30f;
	public float dmgValue = 5f;
	
	// Update is called once per frame
	void Update () {
		// lastSpawnTime starts at 0, so with the default of 3 the first wave appears at 3 seconds
		// of game time.
		if (Time.time >= lastSpawnTime + spawnFrequency) {
			SpawnWave();
		}
	}

	private void SpawnWave() {
		GameObject waveObj = Instantiate(wave, transform.position + (transform.up * 0.01f), transform.rotation) as GameObject;
		
		Wave waveController = waveObj.GetComponent(typeof(Wave)) as Wave;
		waveController.SetVariables(waveMoveSpeed, waveMoveDistance, pushValue, dmgValue);
		
		lastSpawnTime = Time.time;		
	}

	public void OnDrawGizmos() {
		Color prev = Gizmos.color;
		Gizmos.color = Color.blue;
		
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * waveMoveDistance);
		
		Gizmos.color = prev;
	}
}

/*
 * Draws the waypoints in the editor as a closed loop, linking each one to the next and the last
 * back to the first.
 */
using UnityEngine;

public class WaypointSet : MonoBehaviour {

	public GameObject[] waypoints= new GameObject[0];
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		
		// Returns early so an empty array never indexes element -1.
		if(waypoints.Length == 0) {
			return;
		}
		
		for(int i = 0; i < waypoints.Length - 1; i++) {
			Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i+1].transform.position);
		}
		
		Gizmos.DrawLine(waypoints[waypoints.Length - 1].transform.position, waypoints[0].transform.position);
	}
}

using UnityEngine;

public class Water : MonoBehaviour {	
	// Update is called once per frame
	void Update () {
		// This pins the sea at height -10 every frame whatever moves it, while x and z are kept.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, -10, gameObject.transform.position.z);
	}
}

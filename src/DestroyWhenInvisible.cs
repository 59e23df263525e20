/*
 * Destroys its object once no camera renders it any longer.
 */
using UnityEngine;

public class DestroyWhenInvisible : MonoBehaviour {
	void OnBecameInvisible(){
		Object.Destroy(gameObject);
	}
}

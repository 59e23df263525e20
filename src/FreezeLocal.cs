/*
 * Pins the object's local position and rotation to their values at Awake, undoing any change made
 * to them each frame, while a moving parent still carries it along.
 */
using UnityEngine;

public class FreezeLocal : MonoBehaviour {
	private Transform cachedTransform;
	private Vector3 startLocalPosition = Vector3.zero;
	private Quaternion startLocalRotation = Quaternion.identity;
	
	void Awake () {
		cachedTransform = transform;
		startLocalPosition = cachedTransform.localPosition;
		startLocalRotation = cachedTransform.localRotation;
	}
	
	void Update () {
		cachedTransform.localPosition = startLocalPosition;
		cachedTransform.localRotation = startLocalRotation;
	}
}

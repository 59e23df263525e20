using UnityEngine;

public class FlowerBase : MonoBehaviour {
	
	/// <summary>
	/// Only holds a flag for other scripts; this class does nothing with it.
	/// </summary>
	public bool branchCollision {
        get {
            return _branchCollision;
        }
        set {
            _branchCollision = value;
        }
    }
    private bool _branchCollision;
	
	// Update is called once per frame
	void Update () {
	
	}
}

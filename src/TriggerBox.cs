/*
 * A clicked box sends its signal through GameController unless canFire is false, which by default
 * follows the component's enabled flag; Click's return value tells whether it fired.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TriggerBox : MonoBehaviour, IClickable {
	public MouseCursor _cursor;
	public bool showHint = true;
	public string signal = string.Empty;
	
	public BoxCollider collider {
		get { return GetComponent(typeof(BoxCollider)) as BoxCollider; }
	}
	
	public virtual bool canFire {
		get { return enabled; }
	}
	
	public virtual MouseCursor cursor {
		get { return _cursor; }
	}
	
	public virtual bool Click() {
		if(!canFire) {
			return false;
		}
		GameController.get.SendSignal(signal);
		return true;
	}
}

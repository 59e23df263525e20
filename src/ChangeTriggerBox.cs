/*
 * On wake, gives the TriggerBox on the same object webCursor as its cursor.
 */
using UnityEngine;

public class ChangeTriggerBox : MonoBehaviour {
	
	public MouseCursor iOSCursor;
	public MouseCursor webCursor;
	private TriggerBox triggerBoxscript;
	
	void Awake () {
		triggerBoxscript = GetComponent(typeof (TriggerBox)) as TriggerBox;
		triggerBoxscript._cursor = webCursor;
	}

}

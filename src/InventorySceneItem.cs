using UnityEngine;

public class InventorySceneItem : MonoBehaviour, IClickable {
	public string codeName = string.Empty;
	public MouseCursor _cursor;
	
	public MouseCursor cursor {
		get { return _cursor; }
	}
	
	/// <summary>
	/// An item already picked up has left the scene, also when the scene is built again.
	/// </summary>
	void Awake() {
		if(InfoController.get.IsVariableSet(codeName)) {
			Destroy(gameObject);
		}
	}
	
	public virtual bool Click() {
		InfoController.get.SetVariable(codeName);
		Destroy(gameObject);
		return true;
	}
}

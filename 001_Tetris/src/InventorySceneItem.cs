using UnityEngine;

public class InventorySceneItem : MonoBehaviour, IClickable {
	public string codeName = string.Empty;
	public MouseCursor _cursor;
	
	public MouseCursor cursor {
		get { return _cursor; }
	}
	
	public virtual bool Click() {
		InfoController.get.SetVariable(codeName);
		Destroy(gameObject);
		return true;
	}
}

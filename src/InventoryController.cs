/*
 * Keeps one inventory catalogue, loaded from Resources on first access and indexed by name.
 * HasItem is true only for a listed item whose variable is set.
 */
using UnityEngine;

public class InventoryController : ItemController<InventoryItem> {
	private static InventoryController instance = null;
	public static InventoryController get {
		get {
			if(instance == null) {
				instance = Resources.Load("PlayingHistory/InventoryController", typeof(InventoryController)) as InventoryController;
				instance.Init();
			}
			return instance;
		}
	}
	
	public InventoryItem selectedItem { get; set; }
	
	public bool HasItem(string name) {
		InventoryItem item;
		return itemsByName.TryGetValue(name, out item) && item.unlocked;
	}
}

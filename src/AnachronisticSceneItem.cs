using UnityEngine;

/**
 * A certain SceneItem in a scene that flickers with the anachronisticGoggles.
 *
 * If anachronisticGoggles are enabled, then this will function like a SceneItem
 * Otherwise clicking will do nothing.
 *
 * @since 0.9.8
 */
[AddComponentMenu("Wiring/Anachronistic Scene Item")]
public class AnachronisticSceneItem : InventorySceneItem {
	/**
	 * If the player doesn't have any anachronistic goggles when this SceneItem spawns,
	 * then this GameObject will deactivate immediately.
	 *
	 * @since 0.9.8
	 */
	public void Start () {
		// The check runs once at Start. If the goggles are missing, this object and its children
		// stay inactive.
		if (!InfoController.get.IsVariableSet("Inventory_Goggles")) {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	/**
	 * If anachronisticGoggles are enabled, have the SceneItem behave
	 * normally (this is from the SceneItem base class).
	 *
	 * Otherwise, clicked does nothing.
	 * @since 0.9.8
	 */
	public override bool Click () {
		// Returns false without calling base.Click while the goggles are switched off.
		return InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled") ? base.Click() : false;
	}
}

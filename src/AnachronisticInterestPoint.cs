using UnityEngine;

/**
 * A certain InterestPoint in a scene that flickers with the anachronisticGoggles.
 *
 * If anachronisticGoggles are enabled, then this will function like an InterestPoint
 * Otherwise clicking will do nothing.
 *
 * @since 0.9.8
 */
[AddComponentMenu("Wiring/Scene Item")]
public class AnachronisticInterestPoint : InterestPoint {
	/**
	 * If the player doesn't have any anachronistic goggles when this InterestPoint spawns,
	 * then this GameObject will deactivate immediately.
	 *
	 * @since 0.9.8
	 */
	public void Start () {
		// The check runs once at Start, so goggles picked up later do not reactivate this object.
		if (!InfoController.get.IsVariableSet("Inventory_Goggles")) {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	/**
	 * If anachronisticGoggles are enabled, have the InterestPoint behave
	 * normally (this is from the InterestPoint base class).
	 *
	 * Otherwise, clicked does nothing.
	 * @since 0.9.8
	 */
	public override bool Click () {
		// The goggles must be owned and also switched on for a click to do anything.
		if (InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled")) {return base.Click();}
		return false;
	}
}

using UnityEngine;

/**
 * A TriggerBox that needs to be enabled with the anachronistic goggles.
 *
 * If the goggles are on, then this behaves as a normal trigger box. Otherwise,
 * it will do nothing.
 */
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Wiring/Trigger Box")]
public class AnachronisticTriggerBox : TriggerBox {
	/**
	 * This TriggerBox can fire if anachronistic goggles are enabled.
	 */
	public override bool canFire {
		get {
			// Both the base rule and the goggles flag must hold for the box to fire.
			return base.canFire && InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled");
		}
	}
	
	/** 
	 * The cursor for this TriggerBox should only show if the anachronistic goggles are
	 * enabled.
	 */
	public override MouseCursor cursor {
		get {
			// Returning null means hovering leaves the cursor unchanged.
			return InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled") ? base.cursor : null;
		}
	}
}

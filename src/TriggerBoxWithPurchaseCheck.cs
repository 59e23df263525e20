/*
 * Overrides Click, but returns whatever the TriggerBox base Click returns.
 */
using UnityEngine;

public class TriggerBoxWithPurchaseCheck : TriggerBox 
{
	public override bool Click ()
	{
		return base.Click();
	}
}

/*
 * Overrides every hit and miss handler with a no-op, so clicks do nothing; a cursor miss clears
 * the cursor.
 */
using UnityEngine;

public class MayhemMouseController : MouseController {
	
	protected override void ProcessMiss(Click click){
	}
	
	protected override bool ProcessCursorHit(RaycastHit hit){
		return false;
	}
	
	protected override void ProcessCursorMiss(Ray ray){
		cursor = null;
	}
	
	protected override bool ProcessHit (RaycastHit hit, Click click){
		return false;
	}
}

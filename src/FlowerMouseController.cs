/*
 * Keeps the branch cursor while the Flower component exists. It starts tracing when a single
 * touch, or a click the base class reports as a miss, raycasts onto the object named FlowerBase
 * while the flower is still locked.
 */
using UnityEngine;

public class FlowerMouseController : MouseController {
	
	public MouseCursor branchCursor;
	public MouseCursor handCursor;
	
	public GameObject flowerObj;
	private Flower flowerScript;
	
	void Update()
	{
		SetCursor();
		
		// Only single touches count. The check repeats each frame the touch stays on FlowerBase,
		// and StartTracing ignores the repeats.
		if(Input.touchCount==1)
		{
			ray = CameraController.get.orthographicCameras[0].ScreenPointToRay(new Vector3(
				Input.touches[0].position.x, Input.touches[0].position.y, 0));
		
			if(Physics.Raycast(ray, out hitInfo))
			{
				if(hitInfo.collider.gameObject.name=="FlowerBase" && !flowerScript.Unlocked() )
				{
					flowerScript.StartTracing();
				}
			}
		}
	}

    private RaycastHit hitInfo = new RaycastHit();
    private Ray ray = new Ray();
	
	private void SetCursor() {
		// Unity's object test fails once the Flower component is destroyed, so the cursor stops
		// being set.
		if(flowerScript)
			cursor = branchCursor.info;
	}
	
	protected override void Init() {
		base.Init();
		flowerScript = flowerObj.GetComponent(typeof(Flower)) as Flower;
		
		treatMouseHoldAsClick = false;
	}
	
	protected override bool ProcessHit(RaycastHit hit, MouseController.Click click) 
    {
		return false;
    }
	
	protected override void ProcessMiss(MouseController.Click click)
    {
		ray = CameraController.get.orthographicCameras[0].ScreenPointToRay(new Vector3(
			Input.mousePosition.x, Input.mousePosition.y, 0));

		if(Physics.Raycast(ray, out hitInfo))
		{
			if(hitInfo.collider.gameObject.name=="FlowerBase" && !flowerScript.Unlocked() )
			{
				flowerScript.StartTracing();
			}
		}
    }
	
	protected override bool ProcessCursorHit(RaycastHit hit) {
		SetCursor();
		return false;
	}
	
	protected override void ProcessCursorMiss(Ray ray) {
		SetCursor();
	}
}

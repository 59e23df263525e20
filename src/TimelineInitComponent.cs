/*
 * Serves as the setup action that opens each timeline state: it reports a start position at zero
 * time cost and draws its preview through the Timeline on the same object.
 */
using UnityEngine;

public class TimelineInitComponent : TimelineComponent {

	public float rotation = 0;
	public bool forceRotation = false;
	public bool snapToRotation = false;

	public Vector3 position = Vector3.zero;
	public bool forcePosition = true;
	
	public override float GetExecutionTime(ref Vector3 position)
	{
		// Passes its start position on to the following actions and takes no time.
		position = this.position;
		return 0f;
	}
	
	public override string GetLabel(bool adv)
	{
		return adv ? position.ToString() : "Setup";
	}
	
	public override void DrawGizmo(ref Vector3 position)
	{
		position = this.position;
		Timeline timeline = GetComponent(typeof(Timeline)) as Timeline;
		if(timeline != null)
		{
			timeline.DrawPreview(position, rotation, forcePosition, forceRotation);
		}
		else
		{
			Debug.LogError("This TimelineInitComponent isn't attached to a timeline, this shouldn't hapen");
		}
	}
	
	protected override void OnValidate()
	{
		base.OnValidate();
		// Rotation is kept in radians within 0..2π; e.g. 7 becomes about 0.717.
		this.rotation = Mathf.Repeat(this.rotation, 2 * Mathf.PI);
	}
}

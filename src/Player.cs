using UnityEngine;

/// <summary>
/// The agent the user controls; get is the one in the loaded scene.
/// </summary>
[AddComponentMenu("Agents/Player")]
public class Player : Agent
{
	static Player instance;

	public TemplateID templateID;
	/// <summary>
	/// Names of the looping sounds played while walking and running.
	/// </summary>
	public string moveNormalSound = string.Empty;
	public string moveFastSound = string.Empty;

	public static Player get
	{
		get { return instance; }
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(instance == this)
			instance = null;
	}

	/// <summary>
	/// Drops what the player was doing and walks (or runs) to the destination.
	/// </summary>
	public void MoveTo(Vector3 destination, bool run)
	{
		ClearQueue();
		AddAction(new MoveAction(destination, 0.0f, run ? MovementType.FAST : MovementType.NORMAL));
	}
}

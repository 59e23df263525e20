using UnityEngine;

/// <summary>
/// An agent the player can talk to: clicking it starts its conversation unless someone is talking.
/// Subclasses open and close the talk in DoStartConversation and DoStopConversation.
/// </summary>
public abstract class ConversationAgent : Agent, IClickable
{
	/// <summary>
	/// The cursor shown while hovering over the agent (optional).
	/// </summary>
	public MouseCursor _cursor;

	public bool isTalking { get; protected set; }

	/// <summary>
	/// True while any agent of the scene is talking.
	/// </summary>
	public static bool isAnyTalking
	{
		get
		{
			foreach(Agent agent in GameController.get.agents)
			{
				ConversationAgent conversationAgent = agent as ConversationAgent;
				if(conversationAgent != null && conversationAgent.isTalking)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Where the agent is seen: its puppet's position when it has one.
	/// </summary>
	public Vector3 realPosition
	{
		get { return puppet ? puppet.position : position; }
	}

	public MouseCursor cursor
	{
		get { return _cursor; }
	}

	bool IClickable.enabled
	{
		get { return base.enabled; }
		set { base.enabled = value; }
	}

	public virtual bool Click()
	{
		if(isAnyTalking)
		{
			return false;
		}
		StartConversation();
		return true;
	}

	public void StartConversation()
	{
		isTalking = true;
		DoStartConversation();
	}

	public void StopConversation()
	{
		isTalking = false;
		DoStopConversation();
	}

	protected abstract void DoStartConversation();

	protected abstract void DoStopConversation();
}

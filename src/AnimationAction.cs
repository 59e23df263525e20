using UnityEngine;

/// <summary>
/// Plays (or crossfades to) a named animation on the Animation component of the agent's puppet.
/// The action ends at once, or after one length of the clip when waitForEnd is set.
/// </summary>
public class AnimationAction : AgentAction
{
	public string animation;
	public bool loop;
	public bool waitForEnd;
	public bool crossFade;
	public float fadeLength;

	Animation player;
	float length;

	public AnimationAction(string animation, bool loop) : this(animation, loop, false, false, 0f) { }

	public AnimationAction(string animation, bool loop, bool waitForEnd, bool crossFade, float fadeLength)
	{
		this.animation = animation;
		this.loop = loop;
		this.waitForEnd = waitForEnd;
		this.crossFade = crossFade;
		this.fadeLength = fadeLength;
	}

	public override void Init(Agent agent)
	{
		base.Init(agent);

		Transform body = agent.puppet != null ? agent.puppet : agent.transform;
		player = body.GetComponentInChildren<Animation>();

		// An agent without animations has nothing to play.
		if(player == null || string.IsNullOrEmpty(animation))
		{
			isDone = true;
			return;
		}

		AnimationState state = player[animation];
		if(state == null)
		{
			Debug.LogWarning(string.Format("{0} has no animation {1}", agent.name, animation));
			isDone = true;
			return;
		}

		state.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		if(crossFade)
			player.CrossFade(animation, fadeLength);
		else
			player.Play(animation);

		length = state.length;
		isDone = !waitForEnd;
	}

	public override void Execute(Agent agent)
	{
		base.Execute(agent);

		if(player == null || time >= length)
			isDone = true;
	}
}

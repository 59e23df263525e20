using System;

/// <summary>
/// Inspector settings of an agent: how fast it moves and which animations it plays for each
/// movement type, and the cost factors it gives the path finder.
/// </summary>
[Serializable]
public class AgentTemplate
{
	[Serializable]
	public class Movement
	{
		public SpeedTable speed = new SpeedTable();
		public AnimationTable animation = new AnimationTable();
	}

	/// <summary>
	/// Units per second for NORMAL and FAST; CUSTOM speeds come with the action.
	/// </summary>
	[Serializable]
	public class SpeedTable
	{
		public float normal = 2f;
		public float fast = 5f;

		public float this[MovementType type]
		{
			get
			{
				switch(type)
				{
					case MovementType.NORMAL:
						return normal;
					case MovementType.FAST:
						return fast;
					default:
						throw new ArgumentOutOfRangeException("type", type, "Only NORMAL and FAST speeds are in the template");
				}
			}
		}
	}

	/// <summary>
	/// Animation names for NORMAL and FAST; CUSTOM animations come with the action.
	/// </summary>
	[Serializable]
	public class AnimationTable
	{
		public string normal = "Walk";
		public string fast = "Run";

		public string this[MovementType type]
		{
			get
			{
				switch(type)
				{
					case MovementType.NORMAL:
						return normal;
					case MovementType.FAST:
						return fast;
					default:
						throw new ArgumentOutOfRangeException("type", type, "Only NORMAL and FAST animations are in the template");
				}
			}
		}
	}

	public Movement movement = new Movement();
	/// <summary>
	/// Path cost multiplier per NavNode area index (missing entries count 1, zero or less means
	/// the agent cannot walk there).
	/// </summary>
	public float[] costFactors = new float[0];
}

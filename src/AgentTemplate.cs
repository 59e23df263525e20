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
	/// A value for NORMAL and one for FAST; CUSTOM values come with the action.
	/// </summary>
	[Serializable]
	public class MovementTable<T>
	{
		public T normal;
		public T fast;

		public T this[MovementType type]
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
						throw new ArgumentOutOfRangeException("type", type, "Only NORMAL and FAST values are in the template");
				}
			}
		}
	}

	/// <summary>
	/// Units per second.
	/// </summary>
	[Serializable]
	public class SpeedTable : MovementTable<float>
	{
		public SpeedTable()
		{
			normal = 2f;
			fast = 5f;
		}
	}

	/// <summary>
	/// Animation names.
	/// </summary>
	[Serializable]
	public class AnimationTable : MovementTable<string>
	{
		public AnimationTable()
		{
			normal = "Walk";
			fast = "Run";
		}
	}

	public Movement movement = new Movement();
	/// <summary>
	/// Path cost multiplier per NavNode area index (missing entries count 1, zero or less means
	/// the agent cannot walk there).
	/// </summary>
	public float[] costFactors = new float[0];
}

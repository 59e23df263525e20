using System.Collections.Generic;

namespace Dialogue
{
	/// <summary>
	/// A player's answer to a card: offered while its condition holds (always without one), runs its
	/// effects when chosen and leads to the card named by next (empty ends the talk).
	/// </summary>
	public class Reply
	{
		public readonly Conversation conversation;
		public string text = string.Empty;
		public ConditionParser condition;
		public readonly List<ActionParser> effects = new List<ActionParser>();
		public string next = string.Empty;

		public Reply(Conversation conversation)
		{
			this.conversation = conversation;
		}

		public bool valid
		{
			get { return condition == null || condition.Run(conversation); }
		}
	}
}

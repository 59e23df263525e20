using System.Collections.Generic;

namespace Dialogue
{
	/// <summary>
	/// One step of a conversation: the line the agent says and the replies the player may give.
	/// </summary>
	public class Card
	{
		public readonly Conversation conversation;
		public readonly string name;
		public readonly Question question = new Question();
		public readonly List<Reply> replies = new List<Reply>();

		public Card(Conversation conversation, string name)
		{
			this.conversation = conversation;
			this.name = name;
		}

		/// <summary>
		/// The replies whose conditions hold now, in file order; SelectReply counts in this list.
		/// </summary>
		public List<Reply> validReplies
		{
			get { return replies.FindAll(reply => reply.valid); }
		}

		/// <summary>
		/// Moves the conversation to the reply's next card, then runs the reply's effects in order, so
		/// an effect's signal may still move the conversation on.
		/// </summary>
		public void SelectReply(int index)
		{
			Reply reply = validReplies[index];
			conversation.next = reply.next;
			foreach(ActionParser effect in reply.effects)
			{
				effect.Run(conversation);
			}
		}
	}

	public class Question
	{
		public string text = string.Empty;
		public string guid = string.Empty;
	}
}

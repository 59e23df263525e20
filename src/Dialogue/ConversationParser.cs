// Conversation files: Resources/Conversations/<Name>.txt, given to a TreeConversationAgent as a
// TextAsset and read by ConversationParser into cards.
//
// One statement a line: a keyword, a space, then the rest of the line. Leading spaces and tabs are
// ignored, so replies may be indented; blank lines and lines starting with '#' are skipped.
//   card <name>         starts a card. A click starts the talk at the file's first card; a signal
//                       that names a card (e.g. s_Reward_Navigator2) starts it at that card.
//   question <text>     what the agent says on the card; "\n" is a new line.
//   voice <guid>        optional: the sound (AudioController clip name) played with the question.
//   reply <text>        a reply to the card above. An empty text gives no button but still counts.
//   condition <text>    optional, one per reply: offered only while it holds (ConditionParser).
//   effect <text>       any number per reply, run in order when it is chosen (ActionParser).
//   next <card>         the card the reply leads to; without one the reply ends the talk.
// Card names are unique. A card with no offered reply shows a Close button that ends the talk.
// A shown card sets the variable "<file name>_<card>_Seen", which conditions may test.
// Texts are shown as written.
// Conditions (VARIABLE_CONDITION, words not case sensitive): IF name, IF_NOT name, NONE, and
//   GREATER_THEN / LESS_THEN / EQUAL / GREATER_THEN_EQUAL / LESS_THEN_EQUAL name number, which compare
//   the variable's number (0 when unset) with the number.
// Effects (VariableOperation, and SIGNAL): SET name, CLEAR name, ASSIGN name value (a number, or the
//   rest of the line as a string), MODIFY name delta, SIGNAL name (GameController.get.SendSignal).
//
//   card Start
//   question Ahoy!
//   voice Guide_Start
//   	reply Who are you?
//   	next Who
//   	reply Bye.
//   	condition IF Guide_Who_Seen
//   	effect SET Guide_Met

using System;
using System.Collections.Generic;

namespace Dialogue
{
	public static class ConversationParser
	{
		public static List<Card> Parse(string text, Conversation conversation)
		{
			List<Card> cards = new List<Card>();
			Card card = null;
			Reply reply = null;

			string[] lines = text.Split('\n');
			for(int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if(line == string.Empty || line.StartsWith("#"))
				{
					continue;
				}

				int space = line.IndexOfAny(new char[] { ' ', '\t' });
				string keyword = space < 0 ? line : line.Substring(0, space);
				string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
				string where = conversation.id + ":" + (i + 1);

				if(keyword == "card")
				{
					if(rest == string.Empty)
					{
						throw new FormatException(where + ": a card needs a name");
					}
					card = new Card(conversation, rest);
					cards.Add(card);
					reply = null;
					continue;
				}

				if(card == null)
				{
					throw new FormatException(where + ": \"" + keyword + "\" before the first card");
				}

				switch(keyword)
				{
				case "question":
					card.question.text = rest.Replace("\\n", "\n");
					continue;
				case "voice":
					card.question.guid = rest;
					continue;
				case "reply":
					reply = new Reply(conversation);
					reply.text = rest.Replace("\\n", "\n");
					card.replies.Add(reply);
					continue;
				}

				if(reply == null)
				{
					throw new FormatException(where + ": \"" + keyword + "\" is not a card statement or comes before the card's first reply");
				}

				switch(keyword)
				{
				case "condition":
					reply.condition = new ConditionParser(rest, where);
					break;
				case "effect":
					reply.effects.Add(new ActionParser(rest, where));
					break;
				case "next":
					reply.next = rest;
					break;
				default:
					throw new FormatException(where + ": unknown statement \"" + keyword + "\"");
				}
			}

			return cards;
		}
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dialogue
{
	/// <summary>
	/// The cards of one conversation and the name of the card it is at. currentCard is the card
	/// named by next; an empty next, or one that names no card, ends the talk.
	/// </summary>
	public class Conversation
	{
		public readonly string id;
		public readonly string start = string.Empty;
		public string next = string.Empty;

		protected Dictionary<string, Card> cards = new Dictionary<string, Card>();

		/// <summary>
		/// A conversation with no cards, for effects run outside a talk; its id is the agent's name.
		/// </summary>
		public Conversation(ConversationAgent agent)
		{
			id = agent != null ? agent.name : string.Empty;
		}

		/// <summary>
		/// The cards of a conversation file; its id is the file's name and it starts at the first card.
		/// </summary>
		public Conversation(TextAsset file)
		{
			id = file.name;
			List<Card> parsed = ConversationParser.Parse(file.text, this);
			foreach(Card card in parsed)
			{
				if(cards.ContainsKey(card.name))
				{
					throw new FormatException(id + ": card " + card.name + " is declared twice");
				}
				cards.Add(card.name, card);
			}
			if(parsed.Count > 0)
			{
				start = parsed[0].name;
			}
			next = start;
		}

		public Card currentCard
		{
			get
			{
				Card card;
				if(string.IsNullOrEmpty(next) || !cards.TryGetValue(next, out card))
				{
					return null;
				}
				return card;
			}
		}

		public bool HasCard(string cardName)
		{
			return cards.ContainsKey(cardName);
		}

		/// <summary>
		/// The variable that records a seen card: "&lt;id&gt;_&lt;card&gt;_Seen".
		/// </summary>
		public string SeenVariable(string cardName)
		{
			return id + "_" + cardName + "_Seen";
		}

		public void SetSeen(string cardName)
		{
			string variable = SeenVariable(cardName);
			if(!InfoController.get.IsVariableSet(variable))
			{
				InfoController.get.SetVariable(variable);
			}
		}

		/// <summary>
		/// Every variable the cards read or write, seen variables included, sorted by name.
		/// </summary>
		public IEnumerable<string> GetSortedVariables()
		{
			List<string> variables = new List<string>();
			foreach(Card card in cards.Values)
			{
				variables.Add(SeenVariable(card.name));
				foreach(Reply reply in card.replies)
				{
					if(reply.condition != null && reply.condition.variable != null)
					{
						variables.Add(reply.condition.variable);
					}
					foreach(ActionParser effect in reply.effects)
					{
						if(effect.variable != null)
						{
							variables.Add(effect.variable);
						}
					}
				}
			}
			return variables.Distinct().OrderBy(v => v, StringComparer.Ordinal);
		}
	}
}

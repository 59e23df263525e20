using UnityEngine;
using System.Collections.Generic;
using Dialogue;

/// <summary>
/// A ConversationAgent whose talk is a tree of cards read from conversationFile (see
/// ConversationParser for the format). The talk is drawn in a GUI block by Draw while it lasts.
/// </summary>
public class TreeConversationAgent : ConversationAgent
{
	public TextAsset conversationFile;

	/// <summary>
	/// Names of the props the agent shows, e.g. "Infected FX".
	/// </summary>
	public List<string> visibleProps = new List<string>();

	protected const string voiceChannel = "_ConversationVoice";

	protected Conversation _conversation;
	protected GUIController.GUIBlock currentBlock;
	protected Card spokenCard;

	public T GetConversation<T>() where T : Conversation
	{
		if(_conversation == null)
		{
			_conversation = new Conversation(conversationFile);
		}
		return _conversation as T;
	}

	/// <summary>
	/// A signal that names a card of the conversation starts the talk at that card, or moves a
	/// running talk there.
	/// </summary>
	public override void Signal(string signal)
	{
		base.Signal(signal);

		Conversation conversation = GetConversation<Conversation>();
		if(conversation.HasCard(signal))
		{
			conversation.next = signal;
			if(!isTalking)
			{
				StartConversation();
			}
		}
	}

	/// <summary>
	/// Opens the conversation block. A talk that is at no card starts at the file's first card.
	/// </summary>
	protected override void DoStartConversation()
	{
		Conversation conversation = GetConversation<Conversation>();
		if(conversation.currentCard == null)
		{
			conversation.next = conversation.start;
		}
		currentBlock = GUIController.get.ShowBlock(Draw);
	}

	/// <summary>
	/// A talk ends with its agent, e.g. when the level that holds it is unloaded.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(currentBlock != null)
		{
			isTalking = false;
			GUIController.get.CloseBlock(currentBlock);
			AudioController.get.StopSound(voiceChannel);
		}
	}

	protected override void DoStopConversation()
	{
		GUIController.get.CloseBlock(currentBlock);
		currentBlock = null;
		spokenCard = null;
		AudioController.get.StopSound(voiceChannel);
	}

	/// <summary>
	/// Logs the line and plays the sound named guid, its voice, in place of the last
	/// line's, which stops even when the new line has none.
	/// </summary>
	protected void Speak(string text, string guid)
	{
		Debug.Log(name + ": " + text);
		AudioController.get.StopSound(voiceChannel);
		if(guid != string.Empty)
		{
			AudioController.get.PlaySound(voiceChannel, guid);
		}
	}

	/// <summary>
	/// Draws the current card at the bottom of the screen: the question, a button per offered reply
	/// and a Close button when none is offered; a card is spoken when it first shows. With no card
	/// left the talk stops on the repaint pass.
	/// </summary>
	protected virtual void Draw(GUIController.GUIBlock block)
	{
		Conversation conversation = GetConversation<Conversation>();
		Card card = conversation.currentCard;

		if(card == null)
		{
			if(isTalking && Event.current.type == EventType.Repaint)
			{
				StopConversation();
			}
			return;
		}

		conversation.SetSeen(card.name);
		if(card != spokenCard)
		{
			spokenCard = card;
			Speak(card.question.text, card.question.guid);
		}

		float width = Mathf.Min(640f, Screen.width);
		float height = Screen.height / 3f;
		GUILayout.BeginArea(new Rect((Screen.width - width) / 2, Screen.height - height, width, height), GUI.skin.box);

		GUILayout.Label(card.question.text);

		List<Reply> replies = card.validReplies;
		for(int i = 0; i < replies.Count; i++)
		{
			if(replies[i].text != string.Empty && GUILayout.Button(replies[i].text))
			{
				card.SelectReply(i);
				break;
			}
		}

		if(replies.Count == 0 && GUILayout.Button("[" + Local.STR["Close"] + "]"))
		{
			conversation.next = string.Empty;
		}

		GUILayout.EndArea();
	}
}

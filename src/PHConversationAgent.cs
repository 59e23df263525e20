/*
 * Runs dialogue-tree conversations in the scene. On start it may apply infection damage, moves the
 * NPC and player puppets onto layer 16 and slides them to camera-relative spots, then speaks the
 * first card. Draw shows the current card's question and reply buttons on every GUI pass, and once
 * no card remains it stops the conversation. Stopping slides both puppets out, waits for the slide
 * to finish, then restores the conversation icons, puppet control and original layers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogue;
using Dialogue.Tree;

public class PHConversationAgent : TreeConversationAgent
{
    // Members

    // GUI
    protected Vector2 conversationScroll = Vector2.zero;

    // Conversation 
    public float infectionDamage = 5;

    /// <summary>
    /// These are camera-local points turned into world positions with TransformPoint; the player
    /// uses the mirrored x.
    /// </summary>
    public Vector3 conversationPosition = new Vector3(0.65f, -1, 5.5f);
    public Vector3 playerConversationPosition = new Vector3(-0.65f, -1, 5.5f);
    /// <summary>
    /// The NPC slides in from this camera-space offset and the player from its negation, so they
    /// enter from opposite sides.
    /// </summary>
    public Vector3 slideVector = new Vector3(2, 0, 0);
    public float slideDuration = 0.4f;

    protected override void DoStartConversation()
    {
        base.DoStartConversation();

        GameGUI.get.HideConversationIcons();

        if(visibleProps.Contains("Infected FX"))
        {
            // Each start with the infection prop visible costs infectionDamage through the
            // GameInfo.health setter, which clamps the value and may show the one-time
            // explanation.
            GameInfo.get.health -= infectionDamage;
            AudioController.get.PlaySound("Player_infection_increase");
        }

        if (puppet)
        {
            // Suspend puppet animations
            suspendPuppet = true;

            // For now, remove rotation information.
            puppet.rotation = Quaternion.LookRotation(-CameraController.get.forward, Vector3.up);

            // Only children on layer 9 move to layer 16, and the stop routine reverses exactly
            // that mapping; the player uses layer 10.
            Utilities.SetLayerRecursively(puppet, 16, (int layer) => { return layer == 9; });
            StartCoroutine(SlideIntoView(puppet, conversationPosition, slideVector));
        }

        if (Player.get.puppet)
        {
            Player.get.suspendPuppet = true;

            // For now, remove rotation information.
            Player.get.puppet.rotation = Quaternion.LookRotation(-CameraController.get.forward, Vector3.up);

            Utilities.SetLayerRecursively(Player.get.puppet, 16, (int layer) => { return layer == 10; });
            // The player's slide runs as a coroutine on the Player component, not on this agent.
            Player.get.StartCoroutine(SlideIntoView(Player.get.puppet, playerConversationPosition, -slideVector));
        }

        // Handle initial card.
        if (GetConversation<Conversation>().currentCard != null)
        {
            // The first card is logged and spoken just like cards reached later through replies in
            // DrawCard.
            WriteCardToLog(GetConversation<Conversation>().currentCard);
            Speak(GetConversation<Conversation>().currentCard.question.text, GetConversation<Conversation>().currentCard.question.guid);
        }
    }

    protected override void DoStopConversation()
    {
        base.DoStopConversation();

        // A coroutine is needed because the restore steps must wait for the slide-out.
        StartCoroutine(DoStopConversationRoutine());
    }

    protected IEnumerator DoStopConversationRoutine()
    {
        if (puppet)
        {
            StartCoroutine(SlideOutOfView(puppet, conversationPosition, slideVector));
        }

        if (Player.get.puppet)
        {
            StartCoroutine(SlideOutOfView(Player.get.puppet, playerConversationPosition, -slideVector));
        }

        // Waits the slide time plus 0.1 s so both slides finish first; with the default 0.4 s this
        // is 0.5 s.
        yield return new WaitForSeconds(slideDuration+0.1f);

        GameGUI.get.ShowConversationIcons();

        suspendPuppet = false;
        // Order matters: puppet control resumes, the puppet snaps, then its layer goes from 16
        // back to 9.
        SnapPuppet();
        Utilities.SetLayerRecursively(puppet, 9, (int layer) => { return layer == 16; });

        Player.get.suspendPuppet = false;
        Player.get.SnapPuppet();
        Utilities.SetLayerRecursively(Player.get.puppet, 10, (int layer) => { return layer == 16; });
    }

    protected IEnumerator SlideIntoView(Transform t, Vector3 conversationPosition, Vector3 slideVector)
    {
        // The puppet starts at the target plus slideVector in camera orientation. With the
        // defaults the NPC starts 2 units right of (0.65, -1, 5.5) and slides left.
        Vector3 to = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
        Vector3 from = to + CameraController.get.cachedTransform.TransformDirection(slideVector);
        yield return StartCoroutine(Slide(t, from, to, slideDuration));
    }

    protected IEnumerator SlideOutOfView(Transform t, Vector3 conversationPosition, Vector3 slideVector)
    {
        // This mirrors SlideIntoView: the puppet leaves from the conversation spot toward the
        // offset.
        Vector3 from = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
        Vector3 to = from + CameraController.get.cachedTransform.TransformDirection(slideVector);
        yield return StartCoroutine(Slide(t, from, to, slideDuration));
    }

    protected IEnumerator Slide(Transform t, Vector3 from, Vector3 to, float time)
    {
        float startTime = Time.time;
        // ratio starts at 1 so the loop is entered. Each frame it becomes elapsed/time, so with
        // time 0.4 it is 0.5 at 0.2 s. The loop ends after the frame where it passes 1, or when
        // the transform is destroyed; Vector3.Lerp clamps the ratio, so the last position is
        // exactly to.
        float ratio = 1.0f;
        while(ratio <= 1.0f && t)
        {
            ratio = (Time.time - startTime) / time;
            t.position = Vector3.Lerp(from, to, ratio);
            yield return 0;
        }
    }

    protected void OnValidate()
    {
        // Editing the positions in the inspector during a conversation moves the puppets at once,
        // so they can be tuned live.
        if(isTalking)
        {
            if (puppet)
            {
                puppet.position = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
            }

            if (Player.get.puppet)
            {
                Player.get.puppet.position = CameraController.get.cachedTransform.TransformPoint(playerConversationPosition);
            }
        }
    }

    // GUI

    protected override void Draw(GUIController.GUIBlock block)
    {
        Conversation conversation = GetConversation<Conversation>();
        Card currentCard = conversation.currentCard;

        // Only draw the window if there is an active card.
        if(currentCard != null)
        {
            // The card is marked seen on every draw pass, not only once.
            conversation.SetSeen(currentCard.name);

            Rect screen = CameraController.get.screenRect;
            GUI.BeginGroup(screen);

            GUIStyle area = GUI.skin.GetStyle("ConversationArea");

            // The box is centred horizontally and sits on the bottom edge, using the style's fixed
            // size; for example, a 1280-wide screen and an 800-wide style give x = 240.
            Rect conversationRect = new Rect(
                (screen.width - area.fixedWidth) / 2,
                screen.height - area.fixedHeight,
                area.fixedWidth,
                area.fixedHeight
            );

            GUILayout.BeginArea(conversationRect, area);

            DrawCard(currentCard);

            GUILayout.EndArea();

            DrawName(screen, conversationRect);

            GUI.EndGroup();
        }
        else
        {
            // GUI code runs for several event types per frame; checking for Repaint limits the
            // stop to one event type.
            if(isTalking && Event.current.type == EventType.Repaint)
            {
                StopConversation();
            }
        }
    }

    protected void DrawCard(Card card)
    {
        // Start scroll area
        conversationScroll = GUILayout.BeginScrollView(conversationScroll);

        // Write question
        GUILayout.Label(card.question.text, GUI.skin.GetStyle("ConversationText"));

        // Write replies
        for (int i = 0; i < card.validReplies.Count; i++)
        {
            // Replies with empty text get no button but keep their index, so SelectReply(i) still
            // matches the validReplies position; ReplySelected receives the texts before the reply
            // is applied.
            if(card.validReplies[i].text != string.Empty && GUILayout.Button("\t\t" + card.validReplies[i].text, GUI.skin.GetStyle("ConversationChoiceText")))
            {
                // Trigger callbacks
                ReplySelected(card.question.text, card.validReplies[i].text);

                // Select reply
                card.SelectReply(i);

                // Check if new card was actually selected
                if (GetConversation<Conversation>().currentCard != null)
                {
                    // Only a non-null next card is logged and spoken; a null card makes Draw stop
                    // the conversation.
                    WriteCardToLog(GetConversation<Conversation>().currentCard);
                    Speak(GetConversation<Conversation>().currentCard.question.text, GetConversation<Conversation>().currentCard.question.guid);
                }
            }
        }

        // Add close button
        if (card.validReplies.Count == 0 && GUILayout.Button("\t\t[" + Local.STR["Close"] + "]", GUI.skin.GetStyle("ConversationChoiceText")))
        {
            // The Close button appears only when the card has no valid replies, and it sets next
            // to an empty string.
            GetConversation<Conversation>().next = string.Empty;
        }

        // End scroll area
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Hook for subclasses; the default does nothing.
    /// </summary>
    protected virtual void ReplySelected(string question, string reply)
    {
    }

    protected void WriteCardToLog(Card card)
    {
        Conversation conversation = GetConversation<Conversation>(); 

        foreach(string v in conversation.GetSortedVariables())
        {
        }

        foreach(Reply r in card.validReplies)
        {
        }
    }

    protected void DrawArrow(Rect screen, Rect conversationArea)
    {
        GUIStyle arrow = GUI.skin.GetStyle("ConversationArrowRight");
        Rect arrowRect = new Rect(
            conversationArea.width * 1 / 2f - arrow.fixedWidth / 2f,
            screen.height - conversationArea.height - arrow.fixedHeight + 20,
            arrow.fixedWidth,
            arrow.fixedHeight
        );
        GUI.Box(arrowRect, string.Empty, arrow);
    }

    protected void DrawName(Rect screen, Rect conversationArea)
    {
        GUIStyle tag = GUI.skin.GetStyle("ConversationNameTag");
        // The tag is centred at three quarters of the conversation width, measured from the
        // group's left edge, and straddles the box's top edge. For example, an 800-wide area and a
        // 200-wide tag give x = 500.
        Rect tagRect = new Rect(
            conversationArea.width * 3 / 4f - tag.fixedWidth / 2f,
            screen.height - conversationArea.height - tag.fixedHeight / 2f,
            tag.fixedWidth,
            tag.fixedHeight
        );
        // The agent's name is used as a localization key.
        GUI.Label(tagRect, Local.STR[name], tag);
    }
}

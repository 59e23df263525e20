/*
 * Declares a plain class that has no members.
 */
using UnityEngine;
using Dialogue;
using Dialogue.Tree;

public class PHConversationAgent_GUI
{
}

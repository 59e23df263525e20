/*
 * Declares a same-shaped contract in Dialogue.Tree, a distinct type from Dialogue.IScriptCommand.
 */
using UnityEngine;

namespace Dialogue.Tree
{
	public interface IScriptCommand
	{
		bool Run(Conversation state);
	}
}

/*
 * Declares a script command contract: Run receives the Conversation state and returns a bool.
 */
using Dialogue.Tree;

namespace Dialogue
{  
	public interface IScriptCommand
	{
		bool Run(Conversation state);
	}
}

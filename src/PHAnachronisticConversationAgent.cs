/*
 * A conversation agent that can only talk while the goggles variable is set; otherwise it stops at
 * once. baseStarted records which path ran, so stopping undoes only what starting did.
 */
using UnityEngine;
using Dialogue;
using Dialogue.Tree;

public class PHAnachronisticConversationAgent : PHConversationAgent
{
    
    // Members

    protected bool baseStarted;

    protected override void DoStartConversation()
    {
        if(!InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled"))
        {
            baseStarted = false;
            StopConversation();
            return;
        }
        baseStarted = true;
        base.DoStartConversation();
    }

    protected override void DoStopConversation()
    {
        if(baseStarted)
        {
            base.DoStopConversation();
            return;
        }
        // When the base start was skipped, stopping only hides the current block.
        if(currentBlock != null)
        {
            currentBlock.alpha = 0;
        }
    }
}

/*
 * Holds a named state's ordered actions and edits that array in place, with index 0 reserved for
 * the init component. Each change that can alter the list calls TimelineComponent.SetAllDirty, so
 * every component reads as dirty afterwards.
 */
using UnityEngine;
using System;

[System.Serializable()]
public class TimelineState 
{
	public string name=string.Empty;
	public TimelineComponent[] actions;
	
	public TimelineState(string name)
	{
		this.name = name;
		this.actions = new TimelineComponent[0];
	}
	
	public void AddAction(TimelineComponent action, TimelineComponent insertAfter)
	{		
		// The array grows first, so the shifting loop has a free last slot to move into.
		Array.Resize<TimelineComponent>(ref this.actions, actions.Length+1);
		// An insertAfter that is not in the list falls back to appending, with an error logged.
		if(insertAfter != null && Array.IndexOf(actions, insertAfter) < 0)
		{
			Debug.LogError(string.Format("Couldn't find action ({0}) in state {1}. Inserting at end instead",action,name));
			insertAfter = null;
		}
		if(insertAfter != null)
		{
			// Walks backwards, shifting entries right by one until the slot just after insertAfter
			// is reached.
			for (int i = actions.Length-1; i > 0; i--)
			{
				// E.g. [A, B, C, empty] inserting after A: C and B shift right, then slot 1 takes
				// the new action, giving [A, new, B, C].
				if(actions[i-1] == insertAfter)
				{
					this.actions[i] = action;
					
					action.state = name;
					TimelineComponent.SetAllDirty();
					return;
				}
				this.actions[i] = this.actions[i-1];
			}
		}
		else
		{
			this.actions[this.actions.Length-1] = action;
			action.state = name;
			TimelineComponent.SetAllDirty();
		}
	}
	
	public TimelineComponent DeleteAction(TimelineComponent action)
	{
		for (int i = 0; i < this.actions.Length; i++) {
			if(this.actions[i] == action)
			{
				if(i != 0) //InitComponent can't be removed
				{
					action.OnDeleted();
					this.actions[i] = null;
					Utilities.TrimArray(ref this.actions);
					UnityEngine.Object.DestroyImmediate(action);
					TimelineComponent.SetAllDirty();
				}
				// Returns the action now at the same index, or the one before if the deleted
				// action was last; for index 0 nothing is removed and the init component itself
				// comes back.
				if(this.actions.Length > i)
				{
					return this.actions[i];
				}
				return this.actions[i-1];
			}
		}
		Debug.LogError(string.Format("Action ({0}) not found in state {1}", action, this.name));
		// Returns the argument unchanged when it isn't found.
		return action;
	}
	
	public void ShiftLeft(TimelineComponent action)
	{
		int index = Array.IndexOf<TimelineComponent>(actions, action);
		// Requiring index above 1 keeps the init component at 0 and stops any action from swapping
		// into its slot.
		if(index>1)
		{
			TimelineComponent tmp = actions[index-1];
			actions[index-1] = action;
			actions[index] = tmp;
		}
		// Dirties all components even when nothing moved.
		TimelineComponent.SetAllDirty();
	}
	
	public void ShiftRight(TimelineComponent action)
	{
		int index = Array.IndexOf<TimelineComponent>(actions, action);
		// The init component at index 0 and the last action are left in place.
		if(index<actions.Length-1 && actions[index+1] != null && index != 0)
		{
			TimelineComponent tmp = actions[index+1];
			actions[index+1] = action;
			actions[index] = tmp;
		}
		TimelineComponent.SetAllDirty();
	}

	
	public bool HasAction(TimelineComponent action)
	{
		bool found = false;
		foreach(TimelineComponent tmp in actions)
		{
			if(tmp == action)
			{
				found = true;
				break;
			}
		}
		return found;
	}
}

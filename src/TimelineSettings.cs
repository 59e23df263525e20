/*
 * Holds timeline editor preferences as an asset: GUI styles and icons, toolbar action buttons,
 * display widths and flags, and a list of locked state names. The lock methods treat lockedStates
 * as a set of names, growing or shrinking the array by one through a copy each time.
 */
using UnityEngine;
using System.Collections;

public class TimelineSettings : ScriptableObject {
	
	#region Styles and textures
	public GUIStyle greyBackground;

	public GUIStyle button;
	public GUIStyle buttonLeft;
	public GUIStyle buttonMid;
	public GUIStyle buttonRight;
	public GUIStyle buttonLeftSelected;
	public GUIStyle buttonRightSelected;

	public GUIStyle sliderThumb;
	public GUIStyle sliderHorizontal;

	public GUIStyle blueBar;
	public GUIStyle violetBar;
	public GUIStyle redBar;
	public GUIStyle greyBar;
	public GUIStyle blueBarSelected;
	public GUIStyle violetBarSelected;
	public GUIStyle redBarSelected;

	public GUIStyle rightText;

	public GUIStyle clickableLabel;
	public GUIStyle clickableLabelSelected;
	
	public Texture eyeTexture;
	public Texture zoomTexture;
	public Texture lockedTexture;
	public Texture unlockedTexture;
	public Texture tick;
	public Texture cross;
	
	

	#endregion

	public ActionButton[] actionButtons = new ActionButton[0];
	public string[] lockedStates = new string[0];

	public bool showTime = false;
	public bool updateContinuously = false;

	public int stateWidth = 150;
	public int actionWidth = 150;
	public bool showAllTimelines = true;

	public bool showAdvanced = true;

	public bool IsStateLocked(string state)
	{
		foreach(string tmp in lockedStates)
		{
			if(tmp == state)
			{
				return true;
			}
		}
		return false;
	}
	
	public void LockState(string state)
	{
		// A name already locked is not added again, which keeps the set free of duplicates.
		if(!IsStateLocked(state))
		{
			string[] tmp = lockedStates;
			lockedStates = new string[lockedStates.Length+1];
			tmp.CopyTo(lockedStates,0);
			lockedStates[lockedStates.Length-1] = state;
		}
	}
	
	public void UnlockState(string state)
	{
		if(IsStateLocked(state))
		{
			string[] tmp = lockedStates;
			// Shrinks by exactly one, relying on LockState adding a name only when absent; e.g.
			// unlocking b in [a, b, c] gives [a, c].
			lockedStates = new string[lockedStates.Length-1];
			int count=0;
			foreach(string str in tmp)
			{
				if(str != state)
				{
					lockedStates[count++] = str;
				}
			}
		}
	}
}

/// <summary>
/// Pairs a button label with a script name; the nested comparer sorts buttons by label, ignoring
/// case.
/// </summary>
[System.Serializable]
public class ActionButton
{
	public string name;
	public string script;

	public ActionButton(string name, string script)
	{
		this.name = name;
		this.script = script;
	}
	
	public class ActionButtonComparer : IComparer 
	{
		int IComparer.Compare( object x, object y )
		{
			if(x is ActionButton && y is ActionButton)
			{
				ActionButton aX = (ActionButton) x;
				ActionButton aY = (ActionButton) y;
				return (new CaseInsensitiveComparer()).Compare(aX.name, aY.name);
			}
			else
			{
				Debug.LogError("Object x and/or y isn't a ActionButton!");
				return 0;
			}			
		}
	}
}

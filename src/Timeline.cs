/*
 * Defines the base for state machines whose states each hold an ordered list of action components,
 * and the base for those actions. A Timeline adds each new state with a TimelineInitComponent as
 * its first action, and passes a signal to the subclass's ChangeState only when a state of that
 * name exists. The static timelines property caches every Timeline in the scene, sorted with
 * timelines whose currentState names a real state first, then by name. TimelineComponent tracks
 * staleness with a global counter: structural changes call SetAllDirty, which marks every
 * component dirty at once.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class Timeline : MonoBehaviour 
{
	#region Abstract methods
	protected abstract void ChangeState(string state);
	[HideInInspector] public TimelineState[] states = new TimelineState[0];
	[System.NonSerialized][HideInInspector] public bool drawInstantaneousComponents = true;
	[System.NonSerialized][HideInInspector] public string currentState = string.Empty;
	#endregion
	
	#region Singleton variables
	private static Timeline[] cachedTimelines = null;
	public static Timeline[] timelines
	{
		get
		{
			// The cache is rebuilt when empty or when any cached timeline has been destroyed,
			// since destroyed Unity objects compare equal to null.
			bool refresh=false;
			if(cachedTimelines == null)
			{
				refresh = true;
			}
			else
			{
				foreach(Timeline timeline in cachedTimelines)
				{
					if(timeline == null)
					{
						refresh = true;
						break;
					}
				}
			}
			if(refresh)
			{
				cachedTimelines = FindObjectsOfType(typeof(Timeline)) as Timeline[];
				// Reading timelines here re-enters this getter, which returns the freshly filled
				// cache, so the sort runs in place on cachedTimelines.
				Array.Sort(timelines, new TimelineNameComparer());
			}
			
			return cachedTimelines;
		}
	}
	#endregion
	
	#region Inheritance methods
	protected Timeline()
	{
		// Constructing any timeline clears the cache and dirties all components, so the next read
		// finds the new timeline.
		cachedTimelines = null;
		TimelineComponent.SetAllDirty();
	}
	#endregion
	
	#region Public methods
	/// <summary>
	/// Signals the timeline
	/// </summary>
	/// <param name="signal">
	/// The signal sent to the timeline A <see cref="System.String"/>
	/// </param>
	public virtual void Signal(string signal)
	{
		if(HasState(signal))
		{
			ChangeState(signal);
		}
	}
	
	public void AddState(string name)
	{
		if(!HasState(name))
		{
			// Each new state starts with a TimelineInitComponent at the timeline's current
			// position as action 0, the slot TimelineState.DeleteAction refuses to remove.
			Array.Resize(ref this.states, states.Length+1);
			states[states.Length-1] = new TimelineState(name);
			TimelineInitComponent comp = gameObject.AddComponent(typeof(TimelineInitComponent)) as TimelineInitComponent;
			comp.position = transform.position;
			states[states.Length-1].AddAction(comp, null);
		}
		else
		{
			Debug.Log(gameObject.name + " already contains a state named "+name, this);
		}
	}
	
	public void DeleteState(string name)
	{
		if(HasState(name))
		{
			// Every state with the name has its actions destroyed and its slot nulled before
			// Utilities.TrimArray is applied.
			for (int i = 0; i < this.states.Length; i++)
			{
				if(states[i].name == name)
				{
					foreach(TimelineComponent comp in states[i].actions)
					{
						DestroyImmediate(comp);
					}
					states[i]=null;
				}
			}
			Utilities.TrimArray(ref this.states);
			TimelineComponent.SetAllDirty();
		}
		else
		{
			Debug.Log(gameObject.name + " doesn't contain a state named "+name, this);
		}
	}
	
	public TimelineState GetState(string name)
	{
		TimelineState state = null;
		// Returns the first state with the name, or null if there is none.
		foreach(TimelineState tmp in states)
		{
			if(tmp.name == name)
			{
				state = tmp;
				break;
			}
		}
		return state;
	}
	
	public bool HasState(string name)
	{	
		foreach(TimelineState state in this.states)
		{
			if(state.name == name)
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual void OnDrawGizmos()
	{
		DrawActionGizmos();
	}
	
	public void DrawActionGizmos()
	{
		if(HasState(currentState))
		{
			// Only the current state's actions are drawn; position is passed by reference through
			// each DrawGizmo call, so each action can read and update where the previous one left
			// off.
			Vector3 position = Vector3.zero;
			foreach(TimelineComponent component in GetState(currentState).actions)
			{
				component.DrawGizmo(ref position);
			}
		}
	}
	
	public virtual void DrawPreview(Vector3 position, float rotation, bool forcePosition, bool forceRotation)
	{
		// A magenta sphere marks the start position, a black wire sphere shows the position is
		// forced, and a line shows the forced facing from the rotation angle in radians.
		GizmoUtilities.DrawSphere(position, 0.2f, Color.magenta);
		if(forcePosition)
		{
			GizmoUtilities.DrawWireSphere(position, 0.2f, Color.black);
		}

		if(forceRotation)
		{
			GizmoUtilities.DrawLine(position, position + Utilities.RadToVector3(rotation), Color.magenta);
		}
	}
	#endregion

	#region Nested classes
	public class TimelineNameComparer : IComparer 
	{
		int IComparer.Compare( System.Object x, System.Object y )
		{
			if(x is Timeline && y is Timeline)
			{
				Timeline tX = x as Timeline;
				Timeline tY = y as Timeline;
				
				
				// Timelines whose currentState names an existing state sort before those that
				// don't.
				bool xInUse = tX.HasState(tX.currentState);
				bool yInUse = tY.HasState(tY.currentState);
				
				if(xInUse && !yInUse)
				{
					return -1;
				}
				else if(!xInUse && yInUse)
				{
					return 1;
				}
				else
				{
					// Names equal ignoring case fall back to ordering by hash code, so distinct
					// timelines with one name still get an order.
					if(tX.name.ToLower() == tY.name.ToLower())
					{
						return (new CaseInsensitiveComparer()).Compare(tX.GetHashCode(), tY.GetHashCode()); 
					}					
					else
					{
						return (new CaseInsensitiveComparer()).Compare(tX.name, tY.name);
					}
				}
			}
			else
			{
				Debug.LogError("Object x and/or y isn't a timeline!");
				return 0;
			}			
		}
	}
	#endregion
}
 

/// <summary>
/// Base for actions in a TimelineState; state holds the owning state's name and is set by
/// TimelineState.AddAction.
/// </summary>
public abstract class TimelineComponent : MonoBehaviour {
	
	#region Abstract methods
	public abstract float GetExecutionTime(ref Vector3 position);
	public abstract string GetLabel(bool adv);
	[HideInInspector] public string state = string.Empty;
	[HideInInspector] public bool error;
	#endregion
	
	#region Private dirty variables
	/// <summary>
	/// Global counter; a component is dirty while its own number is below it.
	/// </summary>
	private static int dirtyNr=0;
	[System.NonSerialized]private int myDirtyNr;
	public bool isDirty {
		get {
			return myDirtyNr < dirtyNr;
		}
		set {
			if(value)
			{
				// Marking dirty puts the component one behind the counter; clearing catches it up,
				// and the next SetAllDirty makes it dirty again.
				myDirtyNr = dirtyNr-1;
			}
			else
			{
				myDirtyNr = dirtyNr;
			}
		}
	}
	public static void SetAllDirty ()
	{
		dirtyNr++;
		// At int.MaxValue the counter restarts at 1, and components holding higher numbers then
		// read as clean until the counter passes them again.
		if (dirtyNr == int.MaxValue)
		{
			dirtyNr = 1;
			Debug.LogWarning("DirtyNr has wrapped around, please restart Unity");
		}
	}
	#endregion

	#region Inheritance methods
	protected TimelineComponent()
	{
	}
	#endregion

	#region Public methods
	public virtual void DrawGizmo(ref Vector3 position)
	{
	}
	
	/// <summary>
	/// Called when the component is about to be removed
	/// </summary>
	public virtual void OnDeleted()
	{
	}

	/// <summary>
	/// Called when a value is changed in the Inspector
	/// </summary>
	protected virtual void OnValidate()
	{
		// Any Inspector edit on any component dirties all components.
		SetAllDirty();
	}
	
	/// <summary>
	/// The default check only logs when the error flag is set and verbose output is requested;
	/// subclasses override it.
	/// </summary>
	protected virtual void CheckForErrors(bool verbose)
	{
		if(error && verbose)
		{
			Debug.Log("No error checking implemented for this component");
		}
	}
	
	[UnityEngine.ContextMenu ("Print Error")]
	void PrintErrors(){
		CheckForErrors(true);
	}
	#endregion
}

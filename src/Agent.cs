using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character of the scene. Its actions run one after another from a queue, each frame; the
/// agent's own transform is where it logically is, and the puppet (the visible object) follows
/// it unless suspended.
/// </summary>
[AddComponentMenu("Agents/Agent")]
public class Agent : MonoBehaviour, IStorable
{
	/// <summary>
	/// The visible object (a child or a separate object) put on the agent every frame.
	/// </summary>
	public Transform puppet;
	/// <summary>
	/// While set, the puppet is left where others put it.
	/// </summary>
	public bool suspendPuppet;
	/// <summary>
	/// Degrees per second the agent turns towards the point given to LookAt.
	/// </summary>
	public float rotationSpeed = 360f;
	public AgentTemplate template = new AgentTemplate();
	/// <summary>
	/// The level the agent belongs to; when left at None it is taken from the loaded level's name.
	/// </summary>
	public Scene scene;
	/// <summary>
	/// The last step a move action made.
	/// </summary>
	[HideInInspector]
	public Vector3 moveVector;

	List<AgentAction> queue = new List<AgentAction>();
	List<AgentAction> immediateActions = new List<AgentAction>();
	AgentAction current;
	Vector3 lookDirection;

	public Vector3 position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	protected virtual void Awake()
	{
		GameController.get.agents.Add(this);

		if(scene == Scene.None && Enum.IsDefined(typeof(Scene), Application.loadedLevelName))
			scene = (Scene)Enum.Parse(typeof(Scene), Application.loadedLevelName);
	}

	protected virtual void OnDestroy()
	{
		GameController.get.agents.Remove(this);
	}

	protected virtual void Start()
	{
		SnapPuppet();
	}

	protected virtual void Update()
	{
		RunActions();

		if(lookDirection != Vector3.zero)
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookDirection), rotationSpeed * Time.deltaTime);

		if(!suspendPuppet)
			SnapPuppet();
	}

	/// <summary>
	/// Base agents do not react to signals; subclasses override this.
	/// </summary>
	public virtual void Signal(string signal)
	{
	}

	/// <summary>
	/// Editor drawing; subclasses such as PatrolPirate draw their own.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
	}

	public void SnapPuppet()
	{
		if(puppet != null)
		{
			puppet.position = transform.position;
			puppet.rotation = transform.rotation;
		}
	}

	/// <summary>
	/// Turns the agent (over the next frames, at rotationSpeed) to face the point on the XZ plane.
	/// </summary>
	public void LookAt(Vector3 point)
	{
		Vector3 direction = point - position;
		direction.y = 0f;
		if(direction.sqrMagnitude > 0.000001f)
			lookDirection = direction;
	}

	/// <summary>
	/// Puts the action at the end of the queue.
	/// </summary>
	public void AddAction(AgentAction action)
	{
		queue.Add(action);
	}

	/// <summary>
	/// With immediately set, the action starts now beside the queue (the running action goes on)
	/// and runs each frame until done; otherwise it is queued at the end.
	/// </summary>
	public void AddAction(AgentAction action, bool immediately)
	{
		if(!immediately)
		{
			queue.Add(action);
			return;
		}

		action.Init(this);
		if(action.isDone)
			action.Done(this);
		else
			immediateActions.Add(action);
	}

	/// <summary>
	/// Queues the action right after the other one; at the end when the other is not queued.
	/// </summary>
	public void AddAction(AgentAction action, AgentAction after)
	{
		int index = queue.IndexOf(after);
		if(index < 0)
			queue.Add(action);
		else
			queue.Insert(index + 1, action);
	}

	/// <summary>
	/// Ends the running actions (their Done runs first, so what they queue after themselves is
	/// dropped too) and empties the queue.
	/// </summary>
	public void ClearQueue()
	{
		AgentAction running = current;
		current = null;
		if(running != null)
			running.Done(this);

		List<AgentAction> immediate = new List<AgentAction>(immediateActions);
		immediateActions.Clear();
		foreach(AgentAction action in immediate)
			action.Done(this);

		queue.Clear();
	}

	public string storageID
	{
		get { return name; }
	}

	/// <summary>
	/// Where the agent stands and faces, and its running queued action: its type and its own data.
	/// An action that cannot be made from its type alone (an animation) is left out. Setting it
	/// puts the agent there and queues the action afresh.
	/// </summary>
	public Hashtable storageData
	{
		get
		{
			Hashtable data = storageDataDefaults;
			data["position"] = position;
			data["rotation"] = transform.eulerAngles;
			AgentAction action = current ?? (queue.Count > 0 ? queue[0] : null);
			if(action != null && action.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				data["action"] = action.storageID;
				data["actionData"] = action.storageData;
			}
			return data;
		}
		set
		{
			ClearQueue();
			position = (Vector3)value["position"];
			transform.eulerAngles = (Vector3)value["rotation"];
			SnapPuppet();
			string action = (string)value["action"];
			if(action != string.Empty)
			{
				AgentAction restored = (AgentAction)Activator.CreateInstance(Type.GetType(action));
				restored.storageData = (Hashtable)value["actionData"];
				AddAction(restored);
			}
		}
	}

	public Hashtable storageDataDefaults
	{
		get
		{
			Hashtable data = new Hashtable();
			data["position"] = Vector3.zero;
			data["rotation"] = Vector3.zero;
			data["action"] = string.Empty;
			data["actionData"] = null;
			return data;
		}
	}

	void RunActions()
	{
		int i = 0;
		while(i < immediateActions.Count)
		{
			AgentAction action = immediateActions[i];
			action.Execute(this);
			if(!action.isDone)
				i++;
			else if(immediateActions.Remove(action))
				action.Done(this);
		}

		while(queue.Count > 0)
		{
			AgentAction action = queue[0];
			if(action != current)
			{
				current = action;
				action.Init(this);
				if(current != action)
					continue;
			}

			if(!action.isDone)
			{
				action.Execute(this);
				if(current != action)
					continue;
			}

			if(!action.isDone)
				break;

			current = null;
			action.Done(this);
			queue.Remove(action);
		}
	}
}

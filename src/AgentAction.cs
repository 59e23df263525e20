using System.Collections;
using UnityEngine;

/// <summary>
/// One step of an agent's queue: Init once when it starts, Execute every frame until isDone,
/// then Done (also when the queue is cleared under it).
/// </summary>
public class AgentAction : IStorable
{
	public bool isDone { get; protected set; }

	/// <summary>
	/// Seconds the action has been executing since Init.
	/// </summary>
	protected float time;

	public virtual void Init(Agent agent)
	{
		isDone = false;
		time = 0f;
	}

	public virtual void Execute(Agent agent)
	{
		time += Time.deltaTime;
	}

	public virtual void Done(Agent agent)
	{
		isDone = true;
	}

	public virtual string storageID
	{
		get { return GetType().ToString(); }
	}

	public virtual Hashtable storageData
	{
		get
		{
			Hashtable data = new Hashtable();
			data["isDone"] = isDone;
			data["time"] = time;
			return data;
		}
		set
		{
			isDone = (bool)value["isDone"];
			time = (float)value["time"];
		}
	}

	public virtual Hashtable storageDataDefaults
	{
		get
		{
			Hashtable data = new Hashtable();
			data["isDone"] = false;
			data["time"] = 0f;
			return data;
		}
	}
}

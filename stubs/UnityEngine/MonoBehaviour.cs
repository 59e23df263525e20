// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield instructions, for running the game's scripts without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeTime;
		internal bool finished;
		internal int stepFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if(waitingFor is Coroutine)
					return ((Coroutine)waitingFor).finished;
				if(waitingFor is AsyncOperation)
					return ((AsyncOperation)waitingFor).isDone;
				if(waitingFor is WaitForSeconds)
					return Time.time >= resumeTime;
				return true;
			}
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal void Step()
		{
			stepFrame = Time.frameCount;
			while(stack.Count > 0 && !finished)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch(Exception e)
				{
					Debug.LogException(e);
					finished = true;
					return;
				}
				if(!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				waitingFor = y;
				if(y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				if(y is WaitForSeconds)
					resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			finished = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invocations = new List<Invocation>();

		internal sealed class Invocation
		{
			public string method;
			public float time;
			public float repeatRate;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMessage(GetType(), methodName);
			if(m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine(this, routine, name);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach(Coroutine c in coroutines.ToArray())
				if(c.methodName == methodName)
					c.finished = true;
		}
		public void StopAllCoroutines()
		{
			foreach(Coroutine c in coroutines)
				c.finished = true;
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { method = methodName, time = Time.time + time, repeatRate = repeatRate });
		}
	}
}

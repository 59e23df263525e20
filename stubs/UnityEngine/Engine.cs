// Stand-in for the Unity engine: the player loop (one fixed 1/30 s frame at a time), message dispatch, destruction and level loading, for running the game's scripts without Unity. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static int deferDepth;
		static PendingLoad pendingLoad;

		/// <summary>The level names in build order (index = Application.loadedLevel).</summary>
		public static string[] levelNames = new string[0];
		/// <summary>Builds a level's objects, as Unity's scene loader would; set by the host.</summary>
		public static Action<string> levelBuilder;
		public static bool quitRequested;

		class PendingLoad
		{
			public int index;
			public bool additive;
			public AsyncOperation operation;
		}

		/// <summary>Destroys every object, kept ones and prefabs too, and starts time, input and randomness afresh.</summary>
		public static void Reset(int seed)
		{
			// OnDestroy may make new objects (a singleton's get); they go too.
			while(objects.Any(g => !g.destroyed && g.transform.parent == null))
				foreach(GameObject go in objects.ToArray())
					if(!go.destroyed && go.transform.parent == null)
						DestroyNow(go);
			objects.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			pendingLoad = null;
			deferDepth = 0;
			quitRequested = false;
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Screen.showCursor = true;
			Random.seed = seed;
			Application.loadedLevel = -1;
			Application.loadedLevelName = string.Empty;
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
		internal static IEnumerable<T> Live<T>() where T : Component
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
		}
		static IEnumerable<MonoBehaviour> Running()
		{
			return Live<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToArray();
		}

		/// <summary>Makes an object (and its children) a prefab: out of the scene, sent no messages, cloned by Instantiate.</summary>
		public static void MarkPrefab(GameObject go)
		{
			foreach(Transform t in go.transform.Subtree())
				t.gameObject.isAsset = true;
		}

		/// <summary>Runs a build with Awake and OnEnable held back until it is done, as when a scene is deserialized.</summary>
		public static void Build(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
				if(deferDepth == 0)
					FlushAwake();
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if(deferDepth > 0)
				pendingAwake.Add(c);
			else if(c.gameObject.activeInHierarchy && !c.gameObject.isAsset)
				Awaken(c);
		}

		static void FlushAwake()
		{
			List<Component> list = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach(Component c in list)
				if(!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && !c.awoken)
					Awaken(c);
		}

		static void Awaken(Component c)
		{
			c.awoken = true;
			if(!(c is MonoBehaviour))
				return;
			Send(c, "Awake");
			if(!c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
				Send(c, "OnEnable");
		}

		internal static void ActivationChanged(List<GameObject> subtree, Dictionary<GameObject, bool> before)
		{
			if(subtree[0].isAsset)
				return;
			foreach(GameObject g in subtree)
			{
				bool now = g.activeInHierarchy;
				if(now == before[g])
					continue;
				foreach(Component c in g.components.ToArray())
				{
					if(c.destroyed)
						continue;
					if(now)
					{
						if(deferDepth > 0)
							pendingAwake.Add(c);
						else if(!c.awoken)
							Awaken(c);
						else if(c is MonoBehaviour && ((Behaviour)c).enabled)
							Send(c, "OnEnable");
					}
					else if(c is MonoBehaviour && c.awoken)
					{
						if(((Behaviour)c).enabled)
							Send(c, "OnDisable");
						((MonoBehaviour)c).StopAllCoroutines();
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if(b is MonoBehaviour && b.awoken && b.gameObject.activeInHierarchy && !b.gameObject.isAsset)
				Send(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		/// <summary>The message declared nearest to the object's own type, private ones too, as Unity finds it.</summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if(messages.TryGetValue(key, out found))
				return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				if(found != null)
					break;
			}
			messages[key] = found;
			return found;
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMessage(c.GetType(), name);
			if(m == null)
				return;
			int n = m.GetParameters().Length;
			if(n > args.Length)
				return;
			try
			{
				object result = m.Invoke(c, args.Take(n).ToArray());
				if(result is IEnumerator && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Sends a message to every running behaviour of the scene.</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach(MonoBehaviour b in Running())
				if(!b.destroyed)
					Send(b, name, args);
		}
		internal static void SendToObject(GameObject go, string name, params object[] args)
		{
			foreach(MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
				if(!b.destroyed && b.enabled && b.awoken)
					Send(b, name, args);
		}

		internal static Type FindType(string name)
		{
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if(t != null)
					return t;
			}
			return null;
		}

		internal static void QueueDestroy(Object obj, float time) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }

		internal static void DestroyNow(Object obj)
		{
			if(obj.destroyed)
				return;
			if(obj is Transform)
				obj = ((Transform)obj).gameObject;
			GameObject go = obj as GameObject;
			if(go != null)
			{
				foreach(Transform t in go.transform.Subtree().Reverse().ToArray())
					foreach(Component c in t.gameObject.components.ToArray())
						DestroyComponent(c);
				foreach(Transform t in go.transform.Subtree().ToArray())
					t.gameObject.destroyed = true;
				go.transform.SetParentKeepLocal(null);
				objects.RemoveAll(g => g.destroyed);
			}
			else if(obj is Component)
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if(c.destroyed)
				return;
			MonoBehaviour b = c as MonoBehaviour;
			if(b != null && b.awoken && !c.gameObject.isAsset)
			{
				if(b.enabled && c.gameObject.activeInHierarchy)
					Send(b, "OnDisable");
				Send(b, "OnDestroy");
				b.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		internal static void RequestLoad(int index, bool additive, AsyncOperation operation)
		{
			if(index < 0 || index >= levelNames.Length)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it is not in the list of levels");
				return;
			}
			pendingLoad = new PendingLoad { index = index, additive = additive, operation = operation };
		}
		internal static bool isLoading { get { return pendingLoad != null; } }

		/// <summary>Loads a level at once (the host's start and its load command).</summary>
		public static void LoadNow(string level)
		{
			RequestLoad(Array.IndexOf(levelNames, level), false, null);
			DoPendingLoad();
		}

		static void DoPendingLoad()
		{
			PendingLoad load = pendingLoad;
			pendingLoad = null;
			if(load == null)
				return;
			if(!load.additive)
				foreach(GameObject go in SceneObjects())
					if(go.transform.parent == null && !go.keepOnLoad && !go.destroyed)
						DestroyNow(go);
			destroyQueue.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevel = load.index;
			Application.loadedLevelName = levelNames[load.index];
			Debug.Log("Loaded level " + load.index + ": " + levelNames[load.index]);
			Build(() => { if(levelBuilder != null) levelBuilder(levelNames[load.index]); });
			if(load.operation != null)
				load.operation.Complete();
			Broadcast("OnLevelWasLoaded", load.index);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			if(Input.GetMouseButtonDown(0))
				MouseDown();
			foreach(MonoBehaviour b in Running())
				if(!b.started && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			// Physics advances once per frame by the fixed step, and no FixedUpdate message is
			// sent. Unity calls FixedUpdate and steps its physics as many times in a frame as its
			// fixed timestep requires.
			if(Time.timeScale > 0)
				Physics.Simulate(Time.fixedDeltaTime * Time.timeScale);
			foreach(MonoBehaviour b in Running())
				if(b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Send(b, "Update");
			RunCoroutinesAndInvokes();
			foreach(MonoBehaviour b in Running())
				if(b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Send(b, "LateUpdate");
			Renderer.UpdateVisibility();
			GUIRecorder.BeginFrame();
			// Each behaviour's OnGUI runs just once per frame here, as a single pass. Unity calls
			// OnGUI for a Layout event and again for Repaint and for each input event.
			foreach(MonoBehaviour b in Running())
				if(!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && FindMessage(b.GetType(), "OnGUI") != null)
				{
					GUIRecorder.BeginOnGUI();
					Send(b, "OnGUI");
					GUIRecorder.EndOnGUI();
				}
			GUIRecorder.EndFrame();
			foreach(KeyValuePair<Object, float> d in destroyQueue.Where(d => d.Value <= Time.time).ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			DoPendingLoad();
			Input.EndFrame();
		}

		static void RunCoroutinesAndInvokes()
		{
			foreach(MonoBehaviour b in Live<MonoBehaviour>())
			{
				foreach(Coroutine c in b.coroutines.ToArray())
					if(!c.finished && c.stepFrame != Time.frameCount && c.Ready && !b.destroyed)
						c.Step();
				b.coroutines.RemoveAll(c => c.finished);
				if(!b.enabled)
					continue;
				foreach(MonoBehaviour.Invocation i in b.invocations.ToArray())
				{
					if(i.time > Time.time || b.destroyed)
						continue;
					if(i.repeatRate > 0)
						i.time += i.repeatRate;
					else
						b.invocations.Remove(i);
					if(FindMessage(b.GetType(), i.method) != null)
						Send(b, i.method);
					else
						Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + i.method + " couldn't be called.");
				}
			}
		}

		static void MouseDown()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if(cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				SendToObject(hit.collider.gameObject, "OnMouseDown");
		}

		public static void Focus(bool focus) { Broadcast("OnApplicationFocus", focus); }
		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			quitRequested = true;
		}
	}
}

// Part of the stand-in for the Unity engine: Host, not Unity API but how the host program and the tests drive it (frames, scenes, input, folders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		// Builds the named scene's objects (as Unity's scene file would hold them); false for a scene the table lacks.
		public static Func<string, bool> SceneLoader;
		public static string ResourcesPath;
		public static string PersistentDataPath;
		public static string TemporaryCachePath;
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Stand-in Java classes by class name (Android's Java bridge): see AndroidJavaObject. Reset empties it.
		public static readonly Dictionary<string, object> JavaClasses = new Dictionary<string, object>();

		// Input of the coming frame: touches are cleared after it, the mouse button stays as set.
		public static readonly List<Touch> Touches = new List<Touch>();
		public static Vector3 MousePosition;
		public static bool MouseButton;
		// The device's acceleration in g; at rest it lies flat, face up: gravity only.
		public static Vector3 Acceleration = new Vector3(0f, 0f, -1f);

		public static bool QuitRequested;
		public static bool LogToConsole = true;
		public static event Action<LogType, string> Logged;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		internal static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static bool mouseWasDown;
		internal static int buildingAsset;
		static int batchDepth;
		static readonly List<Component> batch = new List<Component>();
		static readonly Queue<(int frame, string name, string method, string message)> messages = new Queue<(int, string, string, string)>();

		// The live objects at the top of the tree, in creation order.
		public static List<GameObject> Roots
		{
			get { return objects.FindAll(go => go && go.transform.parent == null); }
		}

		// A key goes down in the coming frame (GetKeyDown) and up in the one after (GetKeyUp).
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// Loads a scene now (the host's first scene, or a jump): a single load first destroys every object not kept by
		// DontDestroyOnLoad. OnLevelWasLoaded follows every load but the first, as in Unity.
		public static bool LoadLevel(string name, bool additive = false)
		{
			bool first = Application.loadedLevelName == null;
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go && go.transform.parent == null && !go.keepOnLoad)
					{
						go.DestroyNow();
					}
				}
				Application.loadedLevelName = name;
			}
			BeginBatch();
			bool found = SceneLoader != null && SceneLoader(name);
			EndBatch();
			if (!found)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.live && !first)
				{
					b.CallMagic("OnLevelWasLoaded", 0);
				}
			}
			return true;
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.now += Time.step * Time.timeScale;
			behaviours.RemoveAll(b => b.destroyed);
			// The newest scripts first, as Unity's player runs them when no execution order is set.
			MonoBehaviour[] frame = behaviours.ToArray();
			Array.Reverse(frame);
			foreach (MonoBehaviour b in frame)
			{
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					b.CallMagic("Start");
				}
			}
			Time.inFixedUpdate = true;
			while (Time.fixedNow + Time.step <= Time.now + 1e-9)
			{
				Time.fixedNow += Time.step;
				Call(frame, "FixedUpdate");
				// as Unity runs its delayed calls after each fixed step: what a fixed step destroyed is gone before the next
				DestroyQueued();
			}
			Time.inFixedUpdate = false;
			while (messages.Count > 0 && messages.Peek().frame < Time.frameCount)
			{
				var m = messages.Dequeue();
				GameObject receiver = GameObject.Find(m.name);
				if (receiver)
				{
					receiver.SendMessage(m.method, m.message);
				}
				else
				{
					Debug.LogError("UnitySendMessage: object " + m.name + " not found");
				}
			}
			Call(frame, "Update");
			foreach (InvokeTimer timer in invokes.ToArray())
			{
				if (timer.due > Time.now + 1e-6 || !invokes.Contains(timer))
				{
					continue;
				}
				if (timer.rate > 0f)
				{
					timer.due += timer.rate;
				}
				else
				{
					invokes.Remove(timer);
				}
				object result;
				if (timer.owner && !timer.owner.CallByName(timer.method, null, out result))
				{
					Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.method + " couldn't be called.");
				}
			}
			invokes.RemoveAll(i => !i.owner);
			foreach (Coroutine c in coroutines.ToArray())
			{
				c.Step();
			}
			coroutines.RemoveAll(c => c.done || !c.owner);
			Call(frame, "LateUpdate");
			DestroyQueued();
			objects.RemoveAll(go => go.destroyed);
			for (int n = loads.Count; n > 0; n--)
			{
				var load = loads[0];
				LoadLevel(load.name, load.additive);
				loads.RemoveAt(0);
				load.op.done = true;
			}
			Touches.Clear();
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
			mouseWasDown = MouseButton;
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				obj.DestroyNow();
			}
		}

		// The Resources/ folder of the project: above the working folder or the program.
		public static string FindResources()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (Directory.Exists(Path.Combine(d.FullName, "Resources", "TABLE")))
					{
						return Path.Combine(d.FullName, "Resources");
					}
				}
			}
			throw new DirectoryNotFoundException("no Resources/ folder above " + Directory.GetCurrentDirectory());
		}

		// A Java plugin's UnitySendMessage (Android's UnityPlayer): the message goes to the GameObject of that name on the
		// next frame, before its Update.
		public static void UnitySendMessage(string name, string method, string message)
		{
			messages.Enqueue((Time.frameCount, name, method, message));
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// What the player does when the application is paused, resumed or closed.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed)
				{
					b.CallMagic("OnApplicationPause", paused);
				}
			}
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed)
				{
					b.CallMagic("OnApplicationQuit");
				}
			}
		}

		// Destroys every object at once (OnDisable, OnDestroy) and clears time, input, loads, loaded assets and the stand-in
		// Java classes, for a clean start.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go && go.transform.parent == null)
				{
					go.DestroyNow();
				}
			}
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			loads.Clear();
			messages.Clear();
			batch.Clear();
			batchDepth = 0;
			buildingAsset = 0;
			Touches.Clear();
			keysDown.Clear();
			keysUp.Clear();
			JavaClasses.Clear();
			MousePosition = Vector3.zero;
			Acceleration = new Vector3(0f, 0f, -1f);
			MouseButton = mouseWasDown = false;
			QuitRequested = false;
			Time.Reset();
			Application.Reset();
			Resources.Reset();
		}

		static void Call(MonoBehaviour[] frame, string method)
		{
			foreach (MonoBehaviour b in frame)
			{
				if (b.live && b.started && !b.destroyed)
				{
					b.CallMagic(method);
				}
			}
		}

		// Application.LoadLevel*: the load happens at the end of the frame.
		internal static AsyncOperation RequestLoad(string name, bool additive = true)
		{
			AsyncOperation op = new AsyncOperation();
			loads.Add((name, additive, op));
			return op;
		}

		// Objects built together (a scene, a clone) all exist before the first Awake, as Unity's Inspector values are set before it.
		internal static void BeginBatch()
		{
			batchDepth++;
		}

		internal static void EndBatch()
		{
			if (--batchDepth > 0)
			{
				return;
			}
			Component[] built = batch.ToArray();
			batch.Clear();
			foreach (Component c in built)
			{
				c.pending = false;
			}
			foreach (Component c in built)
			{
				c.Refresh();
			}
		}

		internal static void Awaken(Component c)
		{
			if (batchDepth > 0)
			{
				c.pending = true;
				batch.Add(c);
			}
			else
			{
				c.Refresh();
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)owner)
				{
					c.done = true;
				}
			}
		}

		internal static void RaiseLogged(LogType type, string message)
		{
			if (Logged != null)
			{
				Logged(type, message);
			}
		}
	}
}

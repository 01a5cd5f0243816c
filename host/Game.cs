// The host's part, as Unity plays the game: the folders, the scene table, the frame loop, the player's input (from an
// input script or a test) and a dump of what is on screen. Host.Reset (Start does it) starts over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace BF2
{
	public static class Game
	{
		// The stand-in servers' GLS (stubs/Servers) on their default port.
		public const string DefaultGlsUrl = "http://127.0.0.1:9091";

		// Where scene changes, echoed commands and dumps go (the log goes to the console: Host.LogToConsole).
		public static TextWriter Out = Console.Out;
		// Every scene loaded since Start, in order (LOADING and the additive loads too).
		public static readonly List<string> Loaded = new List<string>();

		// Starts the program as a new process would: a clean stand-in and the game's statics as first loaded, the Resources
		// and save folders (null: the project's Resources/, a fresh temporary folder), the servers' address, the store's
		// billing plugin (the stand-in, nothing paid), the photo album (the save folder's Pictures/), the notification and
		// Facebook plugins (stand-ins), then the first scene, INTRO, as the player starts it.
		public static void Start(string resourcesPath = null, string savePath = null, string glsUrl = null)
		{
			Host.Reset();
			Host.ResourcesPath = resourcesPath ?? Host.FindResources();
			Host.PersistentDataPath = savePath ?? Path.Combine(Path.GetTempPath(), "bf2-save-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Host.PersistentDataPath);
			// the last run's sockets are finalized first: their finalizers use the network's statics (IOBufferPool)
			GC.Collect();
			GC.WaitForPendingFinalizers();
			ResetStatics();
			GLSLoader.glsBaseURL = SENotificationManager.pmsBaseURL = WWWProfilePicture.graphBaseURL = glsUrl ?? DefaultGlsUrl;
			Loaded.Clear();
			Prefabs.Register();
			Billing.Serve();
			Album.Serve(Path.Combine(Host.PersistentDataPath, "Pictures"));
			Notification.Serve();
			Facebook.Serve();
			Host.SceneLoader = Load;
			Host.LoadLevel(SCENE_LEVEL_NAME.INTRO);
		}

		// Every static field of the game's classes back to its first value: the default, then the class's static
		// initializers run again (a class holding readonly lists only has them emptied), so that a second start in one
		// process (tests) starts as the first did.
		static unsafe void ResetStatics()
		{
			const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (System.Type type in typeof(IntroManager).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition || type.IsDefined(typeof(CompilerGeneratedAttribute), true) || type.Name.StartsWith("<"))
				{
					continue;
				}
				try
				{
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					FieldInfo[] fields = type.GetFields(statics);
					if (Array.Exists(fields, f => f.IsInitOnly))
					{
						foreach (FieldInfo f in fields)
						{
							(f.IsInitOnly ? f.GetValue(null) as IList : null)?.Clear();
						}
						continue;
					}
					foreach (FieldInfo f in fields)
					{
						if (!f.IsLiteral)
						{
							f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
						}
					}
					if (type.TypeInitializer != null)
					{
						((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static bool Load(string name)
		{
			Out.WriteLine("== scene " + name + " (frame " + Time.frameCount + ")");
			Loaded.Add(name);
			return Scenes.Build(name);
		}

		// The scene the game is in (BF2SceneLevel's record, else the last single load).
		public static string Scene
		{
			get { return BF2SceneLevel.shared != null ? BF2SceneLevel.shared.CurrentScene : Application.loadedLevelName; }
		}

		public static bool Quit
		{
			get { return Host.QuitRequested; }
		}

		// Runs frames (1/30 s each) until n have run or the game asked to quit.
		public static void Frames(int n)
		{
			for (int i = 0; i < n && !Host.QuitRequested; i++)
			{
				Host.Frame();
			}
		}

		// Runs frames until the condition holds (true) or max frames have run (false).
		public static bool FramesUntil(Func<bool> done, int max = 3000)
		{
			for (int i = 0; i < max && !Host.QuitRequested; i++)
			{
				if (done())
				{
					return true;
				}
				Host.Frame();
			}
			return done();
		}

		// A finger down one frame and up the next, at x, y on the 960x640 screen from the top left (as the game's
		// BF2Touch reads it back); the mouse follows, for EZ GUI. One more frame lets InputControl handle the release
		// (SEUIManager's input loop, EZ GUI's, hears it from InputControl one frame later still).
		public static void Tap(float x, float y)
		{
			Touch(TouchPhase.Began, x, y, Vector2.zero);
			Frames(1);
			Touch(TouchPhase.Ended, x, y, Vector2.zero);
			Frames(2);
		}

		// Down at x1, y1, moved to x2, y2 over n frames, then up.
		public static void Drag(float x1, float y1, float x2, float y2, int n)
		{
			Touch(TouchPhase.Began, x1, y1, Vector2.zero);
			Frames(1);
			Vector2 last = ScreenPoint(x1, y1);
			for (int i = 1; i <= Math.Max(n, 1); i++)
			{
				float t = (float)i / Math.Max(n, 1);
				float x = x1 + (x2 - x1) * t, y = y1 + (y2 - y1) * t;
				Touch(TouchPhase.Moved, x, y, ScreenPoint(x, y) - last);
				last = ScreenPoint(x, y);
				Frames(1);
			}
			Touch(TouchPhase.Ended, x2, y2, Vector2.zero);
			Frames(2);
		}

		// Down on a circle of radius r around x, y (at its right), moved round it turns times over n frames (a positive turn is
		// clockwise on screen), then up: a reel's handle turned.
		public static void Circle(float x, float y, float r, float turns, int n)
		{
			Touch(TouchPhase.Began, x + r, y, Vector2.zero);
			Frames(1);
			Vector2 last = ScreenPoint(x + r, y);
			for (int i = 1; i <= Math.Max(n, 1); i++)
			{
				double a = 2 * Math.PI * turns * i / Math.Max(n, 1);
				float px = x + r * (float)Math.Cos(a), py = y + r * (float)Math.Sin(a);
				Touch(TouchPhase.Moved, px, py, ScreenPoint(px, py) - last);
				last = ScreenPoint(px, py);
				Frames(1);
			}
			Touch(TouchPhase.Ended, last.x * 960f / Screen.width, (Screen.height - last.y) * 640f / Screen.height, Vector2.zero);
			Frames(2);
		}

		static void Touch(TouchPhase phase, float x, float y, Vector2 delta)
		{
			Vector2 p = ScreenPoint(x, y);
			Touch touch = new Touch();
			touch.fingerId = 0;
			touch.position = p;
			touch.deltaPosition = delta;
			touch.deltaTime = Time.deltaTime;
			touch.tapCount = 1;
			touch.phase = phase;
			Host.Touches.Add(touch);
			Host.MousePosition = new Vector3(p.x, p.y, 0f);
			Host.MouseButton = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}

		// From the game's 960x640 top-left coordinates to Unity's screen pixels from the bottom left.
		static Vector2 ScreenPoint(float x, float y)
		{
			return new Vector2(x * Screen.width / 960f, Screen.height - y * Screen.height / 640f);
		}

		// A key goes down and up (Escape is the device's back key).
		public static void Key(KeyCode key)
		{
			Host.PressKey(key);
			Frames(2);
		}

		// Types into the open on-screen keyboard and ends it (Done), as the player does.
		public static void Type(string text)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.lastOpened;
			if (keyboard == null || !keyboard.active || keyboard.done)
			{
				throw new InvalidOperationException("no on-screen keyboard is open");
			}
			keyboard.text = text;
			keyboard.done = true;
			Frames(1);
		}

		// The program closes: the scripts' OnApplicationQuit.
		public static void Stop()
		{
			Host.Quit();
		}

		// Runs an input script, a command a line (# starts a comment); stops early when the game quits.
		//   wait N | sleep MS | tap X Y | drag X1 Y1 X2 Y2 N | circle X Y R TURNS N | key NAME | shake X Y Z | tilt X Y Z
		//   | type TEXT | dump | quit
		public static void Run(IEnumerable<string> lines)
		{
			int number = 0;
			foreach (string raw in lines)
			{
				number++;
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (Host.QuitRequested)
				{
					break;
				}
				Out.WriteLine("> " + line);
				try
				{
					if (!Run(line))
					{
						break;
					}
				}
				catch (FormatException e)
				{
					throw new FormatException("line " + number + ": " + line + ": " + e.Message);
				}
			}
			if (Host.QuitRequested)
			{
				Out.WriteLine("== quit");
			}
		}

		// One command; false for quit.
		// A jerk of the device: its acceleration for two frames, then back as it was held (the angler hooks a fish so).
		public static void Shake(Vector3 acceleration)
		{
			Vector3 held = Host.Acceleration;
			Host.Acceleration = acceleration;
			Frames(2);
			Host.Acceleration = held;
		}

		// Frames for MS milliseconds of real time, a frame a millisecond: the servers' replies come in real time.
		public static void Sleep(int ms)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.ElapsedMilliseconds < ms && !Quit)
			{
				Frames(1);
				System.Threading.Thread.Sleep(1);
			}
		}

		public static bool Run(string line)
		{
			string[] w = line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
			{
				return true;
			}
			string rest = w.Length > 1 ? w[1].Trim() : "";
			float[] n = Numbers(rest);
			switch (w[0].ToLowerInvariant())
			{
				case "wait":
					Frames((int)Need(n, 1)[0]);
					return true;
				case "sleep":
					Sleep((int)Need(n, 1)[0]);
					return true;
				case "shake":
					Need(n, 3);
					Shake(new Vector3(n[0], n[1], n[2]));
					return true;
				case "tilt":
					Need(n, 3);
					Host.Acceleration = new Vector3(n[0], n[1], n[2]);
					return true;
				case "tap":
					Need(n, 2);
					Tap(n[0], n[1]);
					return true;
				case "drag":
					Need(n, 5);
					Drag(n[0], n[1], n[2], n[3], (int)n[4]);
					return true;
				case "circle":
					Need(n, 5);
					Circle(n[0], n[1], n[2], n[3], (int)n[4]);
					return true;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(rest, true, out key))
					{
						throw new FormatException("no key " + rest + " (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
					}
					Key(key);
					return true;
				case "type":
					if (TouchScreenKeyboard.lastOpened == null || !TouchScreenKeyboard.lastOpened.active || TouchScreenKeyboard.lastOpened.done)
					{
						throw new FormatException("no on-screen keyboard is open");
					}
					Type(rest);
					return true;
				case "dump":
					Out.Write(Dump());
					return true;
				case "quit":
					Application.Quit();
					return false;
			}
			throw new FormatException("unknown command (wait, sleep, tap, drag, circle, key, shake, tilt, type, dump, quit)");
		}

		static float[] Numbers(string s)
		{
			List<float> list = new List<float>();
			foreach (string part in s.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				float f;
				if (float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				{
					list.Add(f);
				}
			}
			return list.ToArray();
		}

		static float[] Need(float[] n, int count)
		{
			if (n.Length < count)
			{
				throw new FormatException(count + " numbers needed");
			}
			return n;
		}

		// The active objects as a tree: name, [scripts] (- when disabled), @x,y (a 2D-engine node: its place on the
		// 960x640 screen from the top left; another object: its transform's position when not 0), hidden (an EZ GUI
		// control hidden), on (a radio button that is on), the "text" it shows, and xN for N like leaves in a row.
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder();
			Dump(sb, Host.Roots, 0);
			return sb.ToString();
		}

		static void Dump(StringBuilder sb, List<GameObject> objects, int depth)
		{
			string last = null;
			int same = 0;
			foreach (GameObject go in objects)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				string line = new string(' ', depth * 2) + Line(go);
				if (line == last && go.transform.childCount == 0)
				{
					same++;
					continue;
				}
				Repeat(sb, same);
				same = 1;
				last = go.transform.childCount == 0 ? line : null;
				sb.Append(line);
				List<GameObject> children = new List<GameObject>();
				foreach (Transform child in go.transform)
				{
					children.Add(child.gameObject);
				}
				if (children.Count > 0)
				{
					sb.Append('\n');
					Dump(sb, children, depth + 1);
					same = 0;
				}
			}
			Repeat(sb, same);
		}

		static void Repeat(StringBuilder sb, int same)
		{
			if (same > 0)
			{
				sb.Append(same > 1 ? " x" + same : "").Append('\n');
			}
		}

		static string Line(GameObject go)
		{
			StringBuilder sb = new StringBuilder(go.name);
			List<string> scripts = new List<string>();
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				scripts.Add(b.GetType().Name + (b.enabled ? "" : "-"));
			}
			if (scripts.Count > 0 && !(scripts.Count == 1 && scripts[0] == go.name))
			{
				sb.Append(" [").Append(string.Join(" ", scripts)).Append(']');
			}
			PlayObjectBase node = go.GetComponent<PlayObjectBase>();
			if (node != null)
			{
				sb.Append(" @").Append(Num(node.aniMatrix._31)).Append(',').Append(Num(node.aniMatrix._32));
				if (node is AnimationPlay)
				{
					sb.Append(" anim ").Append(((AnimationPlay)node).CurrAniIdx);
				}
			}
			else if (go.transform.position != Vector3.zero)
			{
				Vector3 p = go.transform.position;
				sb.Append(" @").Append(Num(p.x)).Append(',').Append(Num(p.y)).Append(',').Append(Num(p.z));
			}
			EZControl control = go.GetComponent<EZControl>();
			if (control != null && control.IsHidden())
			{
				sb.Append(" hidden");
			}
			UIRadioBtn radio = control as UIRadioBtn;
			if (radio != null && radio.Value)
			{
				sb.Append(" on");
			}
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text))
			{
				sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			}
			SpriteText sprite = go.GetComponent<SpriteText>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.text))
			{
				sb.Append(" \"").Append(sprite.text.Replace("\n", "\\n")).Append('"');
			}
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null && audio.clip != null)
			{
				sb.Append(" clip ").Append(audio.clip.name).Append(audio.isPlaying ? " playing" : "");
			}
			return sb.ToString();
		}

		static string Num(float f)
		{
			return Math.Round(f, 1).ToString(CultureInfo.InvariantCulture);
		}
	}
}

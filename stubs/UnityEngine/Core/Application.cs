// Part of the stand-in for the Unity engine: Application (folders, scene loading through the host's scene table, log callbacks, quit), ThreadPriority.
namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logCallback;
		static LogCallback logCallbackThreaded;

		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		// the folder exists, as Unity's does
		public static string temporaryCachePath { get { return System.IO.Directory.CreateDirectory(Host.TemporaryCachePath ?? System.IO.Path.Combine(Host.PersistentDataPath, "Cache")).FullName; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get { return Host.loads.Count > 0; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		public static void LoadLevel(string name)
		{
			Host.RequestLoad(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Host.RequestLoad(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return Host.RequestLoad(levelName);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			return new AsyncOperation { done = true };
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		public static void RegisterLogCallbackThreaded(LogCallback handler)
		{
			logCallbackThreaded = handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logCallback != null)
			{
				logCallback(condition, stackTrace, type);
			}
			if (logCallbackThreaded != null)
			{
				logCallbackThreaded(condition, stackTrace, type);
			}
		}

		internal static void Reset()
		{
			logCallback = logCallbackThreaded = null;
			loadedLevelName = null;
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}
}

// Part of the stand-in for the Unity engine: Debug (log lines to the console, prefixed by their level, and to Application's log callbacks) and LogType.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		[ThreadStatic]
		static bool inCallback;

		public static void Log(object message)
		{
			Write(LogType.Log, message == null ? "Null" : message.ToString(), "");
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message == null ? "Null" : message.ToString(), "");
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message == null ? "Null" : message.ToString(), "");
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		static void Write(LogType type, string message, string stackTrace)
		{
			if (Host.LogToConsole)
			{
				Console.WriteLine("[" + type + "] " + message + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
			}
			if (inCallback)
			{
				return;
			}
			inCallback = true;
			try
			{
				Host.RaiseLogged(type, message);
				Application.RaiseLog(message, stackTrace, type);
			}
			finally
			{
				inCallback = false;
			}
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}

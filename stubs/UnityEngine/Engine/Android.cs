// Part of the stand-in for the Unity engine: Android's Java bridge, which cannot exist off Android and calls nothing.
using System;

namespace UnityEngine
{
	// Every call returns a default and never throws: "" for a string, an empty array, an inert object for a Java
	// object (so that chained calls stay harmless), else default(T).
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		static T Default<T>()
		{
			Type t = typeof(T);
			if (t == typeof(string))
			{
				return (T)(object)"";
			}
			if (t.IsArray)
			{
				return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			}
			if (t == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject("");
			}
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Default<T>();
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Default<T>();
		}

		public T GetStatic<T>(string fieldName)
		{
			return Default<T>();
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}

		public static int PushLocalFrame(int capacity)
		{
			return 0;
		}
	}
}

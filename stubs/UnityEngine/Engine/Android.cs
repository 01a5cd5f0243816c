// Part of the stand-in for the Unity engine: Android's Java bridge, which cannot exist off Android and calls no Java.
using System;
using System.Reflection;

namespace UnityEngine
{
	// A class a stand-in serves (Host.JavaClasses, by class name) has its calls go to the stand-in's public method of
	// the called name (GetStatic: its field or property). Every other call returns a default and never throws: "" for
	// a string, an empty array, an inert object for a Java object (so that chained calls stay harmless), else default(T).
	public class AndroidJavaObject : IDisposable
	{
		readonly object served;

		public AndroidJavaObject(string className, params object[] args)
		{
			Host.JavaClasses.TryGetValue(className ?? "", out served);
		}

		T Served<T>(string name, object[] args)
		{
			MethodInfo m = served?.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			object r = m?.Invoke(m.IsStatic ? null : served, args);
			return r is T ? (T)r : Default<T>();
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
			Served<object>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Served<T>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Served<T>(methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			object r = served?.GetType().GetField(fieldName)?.GetValue(served) ?? served?.GetType().GetProperty(fieldName)?.GetValue(served);
			return r is T ? (T)r : Default<T>();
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

		public static IntPtr PopLocalFrame(IntPtr result)
		{
			return result;
		}
	}
}

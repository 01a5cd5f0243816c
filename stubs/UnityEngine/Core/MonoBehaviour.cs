// Part of the stand-in for the Unity engine: MonoBehaviour, the base of scripts (magic methods by reflection, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> magicCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly string[] magicNames = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationQuit", "OnApplicationPause", "OnLevelWasLoaded" };

		internal bool awoken;
		internal bool live;
		internal bool started;

		internal override void Refresh()
		{
			GameObject go = gameObjectValue;
			if (destroyed || pending || go.isAsset)
			{
				return;
			}
			bool active = go.activeInHierarchy && !go.dying;
			if (active && !awoken)
			{
				awoken = true;
				CallMagic("Awake");
				if (destroyed)
				{
					return;
				}
				active = go.activeInHierarchy && !go.dying;
			}
			if (!active)
			{
				Host.StopCoroutines(this);
			}
			bool want = active && enabledValue;
			if (want && !live)
			{
				live = true;
				CallMagic("OnEnable");
			}
			else if (!want && live)
			{
				live = false;
				CallMagic("OnDisable");
			}
		}

		internal override void Destroying()
		{
			if (live)
			{
				live = false;
				CallMagic("OnDisable");
			}
			if (awoken)
			{
				CallMagic("OnDestroy");
			}
			Host.StopCoroutines(this);
			CancelInvoke();
		}

		// The magic methods of a script's type, found once: the most derived declaration, private ones and base classes' too.
		internal void CallMagic(string name, object arg = null)
		{
			Dictionary<string, MethodInfo> magic;
			Type type = GetType();
			if (!magicCache.TryGetValue(type, out magic))
			{
				magic = new Dictionary<string, MethodInfo>();
				foreach (string n in magicNames)
				{
					MethodInfo m = FindMethod(type, n, false);
					if (m != null)
					{
						magic[n] = m;
					}
				}
				magicCache[type] = magic;
			}
			MethodInfo method;
			if (magic.TryGetValue(name, out method))
			{
				Call(method, arg);
			}
		}

		// The first method of that name taking as many arguments as given (0 or 1), else one taking the other count.
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			MethodInfo other = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					int count = m.Name == name && !m.IsGenericMethodDefinition ? m.GetParameters().Length : 2;
					if (count == (withArg ? 1 : 0))
					{
						return m;
					}
					if (count <= 1 && other == null)
					{
						other = m;
					}
				}
			}
			return other;
		}

		object Call(MethodInfo method, object arg)
		{
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
				object result = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator)
				{
					return StartCoroutine((IEnumerator)result);
				}
				return result;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		// SendMessage, Invoke and StartCoroutine(string): the named method with 0 or 1 argument; false when there is none.
		internal bool CallByName(string methodName, object value, out object result)
		{
			MethodInfo m = FindMethod(GetType(), methodName, value != null);
			result = m != null ? Call(m, value) : null;
			return m != null;
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new InvokeTimer { owner = this, method = methodName, due = Time.now + time, rate = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new InvokeTimer { owner = this, method = methodName, due = Time.now + time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			Host.invokes.RemoveAll(i => i.owner == (object)this);
		}

		public void CancelInvoke(string methodName)
		{
			Host.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result;
			if (!CallByName(methodName, value, out result) || !(result is Coroutine))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			}
			return result as Coroutine;
		}
	}

	internal sealed class InvokeTimer
	{
		public MonoBehaviour owner;
		public string method;
		public double due;
		public float rate;
	}
}

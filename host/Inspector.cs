// What a Unity scene file does for the host: objects built by name with their scripts, whose serialized fields hold
// what Unity's loader leaves in them (never null) before the scene's first Awake; and the prefabs Inspector fields name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BF2
{
	public static class Inspector
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly game = typeof(IntroManager).Assembly;

		// A new object at the top of the scene holding the script.
		public static T Add<T>(string objectName) where T : Component
		{
			return Add<T>(new GameObject(objectName));
		}

		public static T Add<T>(GameObject go) where T : Component
		{
			return Serialized(go.AddComponent<T>());
		}

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		// A prefab asset of the host's prefab table, as an Inspector field references it.
		public static GameObject Prefab(string path)
		{
			return Resources.Load(path, typeof(GameObject)) as GameObject;
		}

		// As Unity's loader leaves a script: its serialized fields of the game's serializable classes hold an object,
		// arrays and lists hold one (empty when none was saved), strings are "".
		public static T Serialized<T>(T target) where T : class
		{
			if (target != null)
			{
				Fill(target, target.GetType(), 0);
			}
			return target;
		}

		static void Fill(object target, Type type, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly != game)
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						object v = f.GetValue(target);
						object filled = Value(f.FieldType, v, depth);
						if (!ReferenceEquals(v, filled))
						{
							f.SetValue(target, filled);
						}
					}
				}
			}
		}

		static object Value(Type t, object v, int depth)
		{
			if (t == typeof(string))
			{
				return v ?? "";
			}
			if (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
			{
				Array a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(Value(t.GetElementType(), a.GetValue(i), depth), i);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
			{
				IList list = (IList)v ?? (IList)Activator.CreateInstance(t);
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = Value(t.GetGenericArguments()[0], list[i], depth);
				}
				return list;
			}
			if (depth < 7 && OwnClass(t))
			{
				if (v == null)
				{
					v = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				}
				Fill(v, v.GetType(), depth + 1);
			}
			return v;
		}

		static bool OwnClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.Assembly == game && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(UnityEngine.Object).IsAssignableFrom(t);
		}

		static bool Serializable(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Namespace == "UnityEngine" || OwnClass(t);
		}
	}
}

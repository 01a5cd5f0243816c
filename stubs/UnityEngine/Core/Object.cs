// Part of the stand-in for the Unity engine: Object, the base of every engine object (name, Destroy, Instantiate, null-when-destroyed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			if (obj && !Host.destroyQueue.Contains(obj))
			{
				Host.destroyQueue.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		// As Unity: a GameObject (or a component's GameObject) is cloned with its children and the serialized
		// fields of its components, references inside the cloned tree pointing at the clones; then Awake/OnEnable.
		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Host.BeginBatch();
			GameObject clone = CloneTree(go, null, map);
			clone.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform))
				{
					CopyFields(from, pair.Value, from.GetType(), map);
					Host.Awaken((Component)pair.Value);
				}
			}
			Host.EndBatch();
			return map[original];
		}

		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject to = new GameObject(from.name);
			map[from] = to;
			map[from.transform] = to.transform;
			to.layer = from.layer;
			to.activeSelfValue = from.activeSelf;
			to.transform.parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(to.transform);
			}
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components)
			{
				if (!(c is Transform))
				{
					Component copy = to.AddComponentRaw(c.GetType());
					map[c] = copy;
					if (c is Behaviour)
					{
						((Behaviour)copy).enabledValue = ((Behaviour)c).enabled;
					}
				}
			}
			foreach (Transform child in from.transform.children)
			{
				CloneTree(child.gameObject, to.transform, map);
			}
			return to;
		}

		// Own scripts: their serialized fields (public or [SerializeField], of a type Unity serializes); engine components: all their state.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serializable = IsSerializable(f.FieldType);
					if (engine)
					{
						f.SetValue(to, serializable ? CloneValue(f.GetValue(from), map, depth) : f.GetValue(from));
					}
					else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && serializable)
					{
						f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
					}
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsValueType && t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			Object o = v as Object;
			if (v == null || o != null)
			{
				Object mapped;
				return o != null && map.TryGetValue(o, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine")
			{
				return v;
			}
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(CloneValue(a.GetValue(i), map, depth), i);
				}
				return a;
			}
			if (v is IList)
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					list.Add(CloneValue(item, map, depth));
				}
				return list;
			}
			if (depth >= 7)
			{
				return null;
			}
			object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map, depth + 1);
			return copy;
		}
	}
}

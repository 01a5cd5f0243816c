// Part of the stand-in for the Unity engine: GameObject, a named, layered, activatable holder of components with its Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool dying;
		internal readonly bool isAsset;
		Transform m_Transform;

		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Host.buildingAsset > 0;
			if (!isAsset)
			{
				Host.objects.Add(this);
			}
			m_Transform = (Transform)AddComponentRaw(typeof(Transform));
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue != value)
			{
				activeSelfValue = value;
				RefreshTree();
			}
		}

		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray())
			{
				c.Refresh();
			}
			foreach (Transform child in m_Transform.children.ToArray())
			{
				child.gameObject.RefreshTree();
			}
		}

		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			if (c is MonoBehaviour && !isAsset)
			{
				Host.behaviours.Add((MonoBehaviour)c);
			}
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = AddComponentRaw(componentType);
			Host.Awaken(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		// As Unity: the named method (private too, 0 or 1 argument) is called on every script of the object.
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			object result;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					received |= ((MonoBehaviour)c).CallByName(methodName, value, out result);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
			{
				if (go && go.activeInHierarchy && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal override void DestroyNow()
		{
			if (destroyed || dying)
			{
				return;
			}
			dying = true;
			foreach (Component c in components.ToArray())
			{
				if (!(c is Transform))
				{
					c.DestroyNow();
				}
			}
			foreach (Transform child in m_Transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			if (m_Transform.parent != null)
			{
				m_Transform.parent.children.Remove(m_Transform);
				m_Transform.parentValue = null;
			}
			m_Transform.destroyed = true;
			destroyed = true;
		}

	}
}

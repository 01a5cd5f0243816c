// Part of the stand-in for the Unity engine: Component (a part of a GameObject, with Unity 4's shortcut properties) and Behaviour (enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool pending;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

		public Component GetComponent(Type type)
		{
			return gameObjectValue.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObjectValue.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return gameObjectValue.GetComponents<T>();
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObjectValue.SendMessage(methodName, value);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Brings the script's state in line with its object's (Awake, OnEnable, OnDisable); engine components have none.
		internal virtual void Refresh()
		{
		}

		internal virtual void Destroying()
		{
		}

		internal override void DestroyNow()
		{
			if (destroyed || this is Transform)
			{
				return;
			}
			Destroying();
			gameObjectValue.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue != value)
				{
					enabledValue = value;
					Refresh();
				}
			}
		}
	}
}

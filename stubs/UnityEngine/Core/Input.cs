// Part of the stand-in for the Unity engine: Input (touches, mouse, keys, acceleration as the host feeds them), Touch, TouchPhase, KeyCode.
namespace UnityEngine
{
	public static class Input
	{
		public static Touch[] touches { get { return Host.Touches.ToArray(); } }
		public static Vector3 mousePosition { get { return Host.MousePosition; } }
		public static Vector3 acceleration { get { return Host.Acceleration; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return Host.keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Host.keysUp.Contains(key);
		}

		// The only button the code asks for is "Fire1", the left mouse button.
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Fire1" && Host.MouseButton;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Fire1" && Host.MouseButton && !Host.mouseWasDown;
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName == "Fire1" && !Host.MouseButton && Host.mouseWasDown;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F9 = 290,
		F11 = 292
	}
}

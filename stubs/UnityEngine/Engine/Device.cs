// Part of the stand-in for the Unity engine: the handheld device's vibration and on-screen keyboard; no device is present.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}

	// The keyboard stays open (active) until the host types into it and ends it: text is settable, as are done and wasCanceled.
	public class TouchScreenKeyboard
	{
		// The keyboard opened last, for the host to type into.
		public static TouchScreenKeyboard lastOpened { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			lastOpened = new TouchScreenKeyboard { text = text ?? "", active = true };
			return lastOpened;
		}

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
	}
}

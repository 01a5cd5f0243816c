// Part of the stand-in for the Unity engine: Screen, a fixed 960x640 display.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}
}

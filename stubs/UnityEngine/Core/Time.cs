// Part of the stand-in for the Unity engine: Time, advanced by Host.Frame by a fixed step (no wall clock).
namespace UnityEngine
{
	public static class Time
	{
		internal const double step = 1.0 / 30.0;
		internal static double now;
		internal static double fixedNow;
		internal static bool inFixedUpdate;
		static float m_TimeScale = 1f;

		public static float time { get { return (float)(inFixedUpdate ? fixedNow : now); } }
		public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : (float)(step * m_TimeScale); } }
		public static float fixedDeltaTime { get { return (float)step; } }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			now = fixedNow = 0.0;
			inFixedUpdate = false;
			m_TimeScale = 1f;
			frameCount = 0;
		}
	}
}

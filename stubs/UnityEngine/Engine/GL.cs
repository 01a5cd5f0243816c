// Part of the stand-in for the Unity engine: GL, the immediate-mode drawing calls; it keeps the modelview matrix and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		public const int LINES = 1;

		static readonly Stack<Matrix4x4> s_Stack = new Stack<Matrix4x4>();

		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

		public static void PushMatrix()
		{
			s_Stack.Push(modelview);
		}

		public static void PopMatrix()
		{
			if (s_Stack.Count > 0)
			{
				modelview = s_Stack.Pop();
			}
		}

		public static void Begin(int mode)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void End()
		{
		}

		// The projection as the graphics device wants it; this stand-in's "device" takes Unity's (OpenGL) convention as is.
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
		{
			return proj;
		}
	}
}

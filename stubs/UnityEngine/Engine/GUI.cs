// Part of the stand-in for the Unity engine: GUI, GUIUtility, GUIStyle, GUIContent, GUITexture and GUIText, which hold their state and draw nothing.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			AroundPivot(Quaternion.identity, new Vector3(scale.x, scale.y, 1f), pivotPoint);
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			AroundPivot(Quaternion.AngleAxis(angle, Vector3.forward), new Vector3(1f, 1f, 1f), pivotPoint);
		}

		static void AroundPivot(Quaternion rotation, Vector3 scale, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, rotation, scale) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, new Vector3(1f, 1f, 1f)) * GUI.matrix;
		}
	}

	public class GUIContent
	{
		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
	}

	public class GUIStyle
	{
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }

		// No glyphs are rasterized, so the size is estimated from the font size: a wide (CJK, Hangul, full-width)
		// character is fontSize wide, a space 0.3 and any other 0.55 of it (10% more in bold); a line is 1.15 high.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13f, width = 0f;
			string[] lines = (content.text ?? "").Split('\n');
			foreach (string text in lines)
			{
				float line = 0f;
				foreach (char c in text)
				{
					line += c == ' ' ? 0.3f : IsWide(c) ? 1f : 0.55f;
				}
				width = Math.Max(width, line);
			}
			if (fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic)
			{
				width *= 1.1f;
			}
			return new Vector2((float)Math.Ceiling(width * size), (float)Math.Ceiling(lines.Length * size * 1.15f));
		}

		static bool IsWide(char c)
		{
			return c >= 0x1100 && c <= 0x115F || c >= 0x2E80 && c <= 0xA4CF || c >= 0xAC00 && c <= 0xD7A3
				|| c >= 0xF900 && c <= 0xFAFF || c >= 0xFE30 && c <= 0xFE4F || c >= 0xFF00 && c <= 0xFF60 || c >= 0xFFE0 && c <= 0xFFE6;
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : GUIElement
	{
		Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" }); }
		}
	}
}

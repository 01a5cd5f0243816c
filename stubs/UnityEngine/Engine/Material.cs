// Part of the stand-in for the Unity engine: Shader and Material, which hold their properties and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || !shader)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
		}

		public Shader shader { get; set; }
		public int passCount { get { return 1; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
			m_Matrices[propertyName] = matrix;
		}

		public Matrix4x4 GetMatrix(string propertyName)
		{
			Matrix4x4 m;
			return m_Matrices.TryGetValue(propertyName, out m) ? m : Matrix4x4.identity;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			m_Vectors[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			return m_Vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero;
		}

		public bool SetPass(int pass)
		{
			return pass >= 0 && pass < passCount;
		}
	}
}

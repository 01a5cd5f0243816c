// Part of the stand-in for the Unity engine: Font and TextMesh, which hold their settings and draw nothing.
namespace UnityEngine
{
	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		Material m_Material;

		// Called by Unity when the dynamic font's texture is rebuilt; nothing is rasterized here, so never.
		public FontTextureRebuildCallback textureRebuildCallback { get; set; }

		// The font's material, whose main texture is the glyph atlas.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
					m_Material.mainTexture = new Texture2D(256, 256, TextureFormat.Alpha8, false) { name = "Font Texture" };
				}
				return m_Material;
			}
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public float lineSpacing { get; set; } = 1f;
		public bool richText { get; set; } = true;
	}
}

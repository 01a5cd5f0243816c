// Part of the stand-in for the Unity engine: Renderer, MeshRenderer and LineRenderer, which hold their materials and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		// As in Unity, reading material gives this renderer its own copy of a material it shares (made once; a
		// cloned object shares its original's); a renderer without any gets a default material. A set one is its own.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null)
				{
					m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
				}
				return Instance(0);
			}
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
				if (value != null)
				{
					value.instanceOwner = this;
				}
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = Instance(i);
				}
				return result;
			}
		}

		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m != null && m.instanceOwner != this)
			{
				m = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
				m_Materials[i] = m;
			}
			return m;
		}

		// Legacy immediate draw with the material pass set by SetPass; nothing is drawn.
		public void Render(int material)
		{
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
	}
}

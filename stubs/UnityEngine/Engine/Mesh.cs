// Part of the stand-in for the Unity engine: Mesh (real vertex/index data, bounds and normals) and MeshFilter; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Indices = new int[0];
		MeshTopology m_Topology = MeshTopology.Triangles;

		// Like Unity, arrays are copied in and out.
		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Bounds bounds { get; set; }

		public int[] triangles
		{
			get { return m_Topology == MeshTopology.Triangles ? Copy(m_Indices) : new int[0]; }
			set { SetIndices(value, MeshTopology.Triangles, 0); }
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			m_Indices = Copy(indices);
			m_Topology = topology;
			RecalculateBounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalized sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			if (m_Topology == MeshTopology.Triangles)
			{
				for (int i = 0; i + 2 < m_Indices.Length; i += 3)
				{
					int a = m_Indices[i], b = m_Indices[i + 1], c = m_Indices[i + 2];
					Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					n[a] += face;
					n[b] += face;
					n[c] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			m_Normals = n;
		}

		// Reorders data for the GPU cache in Unity; the content is unchanged.
		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}
}

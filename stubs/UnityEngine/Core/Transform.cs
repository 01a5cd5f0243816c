// Part of the stand-in for the Unity engine: Transform, the place of a GameObject in its parent's space and in the tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return parentValue == null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? m_LocalRotation : Multiply(parentValue.rotation, m_LocalRotation); }
			set { m_LocalRotation = parentValue == null ? value : Multiply(Inverse(parentValue.rotation), value); }
		}

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? m_LocalScale : Scale(parentValue.lossyScale, m_LocalScale); }
		}

		// As Unity: a new parent keeps the object where it is in the world.
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (ReferenceEquals(value, parentValue))
				{
					return;
				}
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (parentValue != null)
				{
					parentValue.children.Remove(this);
				}
				parentValue = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = pos;
				rotation = rot;
				Vector3 parentScale = value == null ? new Vector3(1f, 1f, 1f) : value.lossyScale;
				m_LocalScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
				gameObject.RefreshTree();
			}
		}

		internal Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public int childCount { get { return children.Count; } }

		public int GetChildCount()
		{
			return children.Count;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.name == name)
				{
					return child;
				}
			}
			return null;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Quaternion euler = Multiply(Multiply(AngleAxis(eulerAngles.y, 0f, 1f, 0f), AngleAxis(eulerAngles.x, 1f, 0f, 0f)), AngleAxis(eulerAngles.z, 0f, 0f, 1f));
			m_LocalRotation = Multiply(m_LocalRotation, euler);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + Rotate(m_LocalRotation, Scale(m_LocalScale, p));
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Rotate(Inverse(m_LocalRotation), (parentValue == null ? p : parentValue.InverseTransformPoint(p)) - m_LocalPosition);
			return new Vector3(Divide(q.x, m_LocalScale.x), Divide(q.y, m_LocalScale.y), Divide(q.z, m_LocalScale.z));
		}

		// The rotation arithmetic, kept here so the tree does not lean on more of Quaternion than the game uses.
		static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		static Quaternion AngleAxis(float degrees, float x, float y, float z)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
		}

		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Quaternion r = Multiply(Multiply(q, new Quaternion(v.x, v.y, v.z, 0f)), Inverse(q));
			return new Vector3(r.x, r.y, r.z);
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}

// Stand-in for the Unity engine: the transform hierarchy, with world and local placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public bool hasChanged { get; set; }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		public Transform Find(string n)
		{
			string[] parts = n.Split('/');
			Transform current = this;
			for (int p = 0; p < parts.Length && (object)current != null; p++)
			{
				Transform next = null;
				for (int i = 0; i < current.m_children.Count; i++)
				{
					if (current.m_children[i].gameObject.name == parts[p])
					{
						next = current.m_children[i];
						break;
					}
				}
				current = next;
			}
			return current;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if ((object)newParent != null && newParent.m_destroyed)
			{
				newParent = null;
			}
			if (ReferenceEquals(newParent, m_parent))
			{
				return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			List<Behaviour> live = Engine.CollectLive(gameObject);

			if ((object)m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if ((object)newParent != null)
			{
				newParent.m_children.Add(this);
			}

			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = (object)m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			hasChanged = true;

			bool isActive = gameObject.activeInHierarchy;
			if (wasActive && !isActive)
			{
				Engine.Deactivated(gameObject, live);
			}
			else if (!wasActive && isActive)
			{
				Engine.Activated(gameObject);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform stays where it is in this stub, whereas Unity moves it among the
			// scene's root objects.
			if ((object)m_parent == null)
			{
				return;
			}
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; hasChanged = true; }
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		/// <summary>
		/// World placement here is built from lossyScale, then rotation, then position, so under a
		/// rotated parent with unequal axis scales it can differ from Unity, which uses the full
		/// local-to-world matrix.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = position;
			Vector3 scaled = Vector3.Scale(lossyScale, point);
			return p + rotation * scaled;
		}

		/// <summary>
		/// The inverse undoes the same three steps in reverse order, so it can differ from Unity in
		/// the same cases.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		/// <summary>
		/// Used when a RectTransform takes this transform's place on its object.
		/// </summary>
		internal void CopyPlacementTo(Transform other)
		{
			other.m_localPosition = m_localPosition;
			other.m_localRotation = m_localRotation;
			other.m_localScale = m_localScale;
		}
	}
}

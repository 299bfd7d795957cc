// Stand-in for the Unity engine: a transform with a rectangle laid out against its parent's
// rectangle through anchors, pivot and size.
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);

		Rect ParentRect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				return (object)p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 anchor = new Vector2(
					m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x,
					m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y);
				return new Vector2(pr.x + pr.width * anchor.x, pr.y + pr.height * anchor.y);
			}
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = new Vector2(
					m_sizeDelta.x + pr.width * (m_anchorMax.x - m_anchorMin.x),
					m_sizeDelta.y + pr.height * (m_anchorMax.y - m_anchorMin.y));
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 anchorMin
		{
			get { return m_anchorMin; }
			set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; }
		}

		public Vector2 anchorMax
		{
			get { return m_anchorMax; }
			set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 reference = AnchorReference;
				return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
			}
			set
			{
				Vector2 reference = AnchorReference;
				localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, m_pivot);
			}
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

	}

	/// <summary>
	/// Screen points on a rectangle: the canvas is laid out in screen pixels, so a screen point is
	/// the world point at the rectangle's depth.
	/// </summary>
	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			// cam and the rectangle's rotation are ignored and the result is always true; Unity
			// casts a ray through the point onto the rectangle's plane and returns false when it
			// misses.
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}
	}
}

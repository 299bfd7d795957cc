using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// An arrow on the tutorial's canvas that follows a target and points at it: in a set
	/// direction, out from the screen's centre, or from a second target (flipped: towards it). A
	/// world arrow follows an island object through the main camera. Nothing is drawn; the arrow
	/// keeps its place and its turn.
	/// </summary>
	public class TutorialArrow : MonoBehaviour
	{
		public enum Direction
		{
			Up,
			Down,
			Left,
			Right,
			FromCenter,
			FromSecondary,
			FromSecondaryFlipped
		}

		private Transform m_follow;
		private Direction m_direction;
		private bool m_world;
		private string m_secondaryId = string.Empty;
		private Transform m_secondary;

		public void Setup(Transform follow, Direction direction, bool world, string secondary)
		{
			m_follow = follow;
			m_direction = direction;
			m_world = world;
			m_secondaryId = secondary ?? string.Empty;
			LateUpdate();
		}

		/// <summary>
		/// True when this arrow points from the target with this id.
		/// </summary>
		public bool IsSecondary(string id)
		{
			return m_secondaryId.Length > 0 && m_secondaryId == id;
		}

		public void SetupSecondary(Transform secondary)
		{
			m_secondary = secondary;
		}

		private Vector2 Place(Transform target)
		{
			if (m_world && Camera.main != null)
			{
				return Camera.main.WorldToScreenPoint(target.position);
			}
			return target.position;
		}

		private void LateUpdate()
		{
			if (m_follow == null)
			{
				return;
			}

			Vector2 target = Place(m_follow);
			transform.position = target;

			// Without its second target, an arrow from it points out from the centre.
			Vector2 pointing = target - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			switch (m_direction)
			{
				case Direction.Up:
					pointing = new Vector2(0f, 1f);
					break;
				case Direction.Down:
					pointing = new Vector2(0f, -1f);
					break;
				case Direction.Left:
					pointing = new Vector2(-1f, 0f);
					break;
				case Direction.Right:
					pointing = new Vector2(1f, 0f);
					break;
				case Direction.FromSecondary:
					if (m_secondary != null)
					{
						pointing = target - Place(m_secondary);
					}
					break;
				case Direction.FromSecondaryFlipped:
					if (m_secondary != null)
					{
						pointing = Place(m_secondary) - target;
					}
					break;
			}
			transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(pointing.y, pointing.x) * Mathf.Rad2Deg);
		}
	}
}

using UnityEngine;

/// <summary>
/// One of the game's screens (loading, menu, game, map); GameSystem shows one at a time.
/// </summary>
public class GameScreen : MonoBehaviour
{
	[SerializeField] GameScenes m_gameScene = GameScenes.NONE;

	public GameScenes GameScene
	{
		get { return m_gameScene; }
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}

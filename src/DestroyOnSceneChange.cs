using UnityEngine;

// Script that destroy object when changing scene
public class DestroyOnSceneChange : MonoBehaviour {

	/// <summary>
	/// Stays NONE when no game control exists at Start, so the object is then destroyed only when
	/// leaving the NONE scene.
	/// </summary>
	private GameScenes currentScene = GameScenes.NONE;

	// Get current Scene and bind Handle function to EventManager
	void Start()
	{
		if (GameSystem.ActiveGameControl != null)
		{
			currentScene = GameSystem.ActiveGameControl.GameScene;
		}
		EventManager.System.SceneChanged += new EventManager.GameScenesGameScenesDelegate(HandleGameSceneChanged);
	}


	// Unbind function to EventManager
	private void OnDestroy()
    {
        // A new delegate built from the same method still matches the one added in Start, so this
        // removes it.
        EventManager.System.SceneChanged -= new EventManager.GameScenesGameScenesDelegate(HandleGameSceneChanged);
    }

	// Destroy object when changing Scene
	private void HandleGameSceneChanged(GameScenes new_scene, GameScenes old_scene)
	{
		// Only leaving the scene this object was created in destroys it.
		if(old_scene == currentScene)
		{
			Destroy (gameObject);
		}
	}
}

// Stand-in for the Unity engine: scene loading. A load happens at the end of the frame: the scene's
// objects that are not kept by DontDestroyOnLoad are destroyed, then the host builds the scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			Scene scene = new Scene();
			scene.name = Engine.ActiveSceneName;
			return scene;
		}
	}
}

// Stand-in for the Unity engine: the scene manager, which asks the host to build the scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }

		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }

		public static Scene GetActiveScene() { return new Scene { buildIndex = Application.loadedLevel, name = Application.loadedLevelName }; }
	}
}

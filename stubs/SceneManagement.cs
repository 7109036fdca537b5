// Stand-in for the engine's scene manager: a scene is what the host registered for its name, built
// at the start of the next frame.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public bool isLoaded { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetSceneByName(string name) { return new Scene { isLoaded = Host.loadedScenes.Contains(name) }; }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) Host.Clear();
			Host.pendingScenes.Add(sceneName);
		}
	}
}

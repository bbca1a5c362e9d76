// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: LoadScene runs at the end of the frame (at once
// outside a frame): every object that is not DontDestroyOnLoad or a prefab is destroyed, then the builder the host
// registered for the path (Host.RegisterScene) makes the new scene.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}

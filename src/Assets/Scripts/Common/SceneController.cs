/*
 * Creates one SceneController on first use and switches scenes either at once or behind the
 * preloader. With the preloader, its in-animation must finish before the scene loads, and its
 * out-animation starts one frame after the load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
	private static SceneController instance;
	public static SceneController Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("SceneController");
				// Keeping the object across loads lets LoadSceneAnimation keep running after the
				// scene it started from is unloaded.
				DontDestroyOnLoad (go);
				instance = go.AddComponent<SceneController> ();
			}
			return instance;
		}
	}

	public void LoadScene(string path, bool animation)
	{
		if (animation == true) {
			StartCoroutine (LoadSceneAnimation (path));
		} else {
			SceneManager.LoadScene (path);
		}
	}

	private IEnumerator LoadSceneAnimation(string path)
	{
		UiPreloader uiPreloader = WindowManager.Instance.GetPreloader ();
		uiPreloader.InAnimation ();
		while (uiPreloader.IsAnimation ()) {
			yield return null;
		}

		SceneManager.LoadScene (path);

		// the new scene is loaded at the end of this frame
		yield return null;

		WindowManager.Instance.GetPreloader ().OutAnimation ();
	}
}

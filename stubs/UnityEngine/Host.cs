// Stand-in for the Unity player itself: the host API (frame loop, scenes, resources, input) used by example/ and tests/.
// Not a Unity type. Frame order (Step): input edges, Start, Update, coroutines, Animators, LateUpdate, OnGUI,
// WaitForEndOfFrame coroutines, deferred Destroy, pending scene load, time advances.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static float DeltaTime = 1f / 30f;
		public static System.IO.TextWriter Output = Console.Out;
		public static List<string> Errors = new List<string>();

		// Destroys every object (prefabs and DontDestroyOnLoad ones too, without calling their messages) and clears
		// scenes, resources, coroutines, time, input, Random, the PlayerPrefs cache, IMGUI and errors.
		// Application paths, DeltaTime and Output are the host's settings and stay.
		public static void Reset()
		{
			Engine.Reset();
			Resources.Clear();
			Input.Reset();
			Random.Reset();
			PlayerPrefs.ClearCache();
			Screen.width = 540;
			Screen.height = 960;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Debug.developerConsoleVisible = false;
			HostGui.Reset();
			Errors.Clear();
		}

		public static void Step() { Engine.Step(); }

		public static void Run(float seconds)
		{
			double end = Engine.Now + seconds - 1e-5;
			while (Engine.Now < end) {
				Engine.Step();
			}
		}

		public static void RegisterScene(string path, Action build) { Engine.Scenes[path] = build; }

		public static string CurrentScene { get { return Engine.CurrentScene; } }

		public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

		// Marks the tree as a prefab: out of the scene (never awakened, not found, not updated), survives scene loads.
		// Make prefabs inside a scene builder (or from inactive objects): objects made outside a build wake at once.
		public static GameObject MakePrefab(GameObject root)
		{
			MarkPrefab(root.transform);
			Engine.HierarchyChanged(root);
			return root;
		}

		static void MarkPrefab(Transform t)
		{
			t.gameObject.m_IsPrefab = true;
			foreach (Transform child in t.m_Children) {
				MarkPrefab(child);
			}
		}

		public static List<T> FindAll<T>() where T : Object
		{
			var found = new List<T>();
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) {
				foreach (GameObject go in Engine.Objects) {
					if (!go.m_Destroyed && !go.m_IsPrefab && go is T t) {
						found.Add(t);
					}
				}
			}
			if (typeof(T) != typeof(GameObject)) {
				foreach (Component c in Engine.Components) {
					if (!c.m_Destroyed && !c.m_GameObject.m_IsPrefab && c is T t) {
						found.Add(t);
					}
				}
			}
			return found;
		}

		public static void SetMouse(Vector2 screenPosition, bool held) { Input.SetMouse(screenPosition, held); }

		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		public static void PressButton(string name) { Input.PressButton(name); }
	}
}

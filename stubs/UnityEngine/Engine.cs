// Stand-in for the Unity player's internals: object registry, message calls, lifecycle (Awake/OnEnable/Start/...),
// the frame loop, deferred Destroy and scene loading. Driven by UnityEngine.Host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static int FrameIndex;
		internal static double Now;
		internal static bool InFrame;
		internal static bool InEndOfFrame;
		internal static bool Building;

		static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static string CurrentScene;
		static string s_PendingScene;
		static bool s_Loading;

		internal static void Register(GameObject go) { Objects.Add(go); }

		internal static void Register(Component c) { Components.Add(c); }

		internal static void Replace(Component old, Component c)
		{
			int i = Components.IndexOf(old);
			Components[i] = c;
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			Host.Errors.Add(e.ToString());
			Console.Error.WriteLine(e);
		}

		// ---- messages ----------------------------------------------------------------------------------------------

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		// Found by name on the type chain, private or not, most-derived first.
		static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name == name && m.GetParameters().Length <= 1) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		// Calls the method if the component has it; false if it has none.
		internal static bool CallMessage(Component c, string name, object value = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) {
				return false;
			}
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (Exception e) {
				Report(e);
			}
			return true;
		}

		// ---- lifecycle ---------------------------------------------------------------------------------------------

		static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabled; }

		// Brings the component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
		internal static void Refresh(Component c)
		{
			if (Building || c.m_Destroyed || c is Transform) {
				return;
			}
			GameObject go = c.m_GameObject;
			if (go.m_Destroying) {
				return;
			}
			bool active = go.activeInHierarchy;
			if (active && !c.m_Awakened) {
				c.m_Awakened = true;
				CallMessage(c, "Awake");
				if (c.m_Destroyed || go.m_Destroying) {
					return;
				}
				active = go.activeInHierarchy;
			}
			bool enable = active && IsEnabled(c);
			if (enable && !c.m_EnableCalled) {
				c.m_EnableCalled = true;
				CallMessage(c, "OnEnable");
			}
			else if (!enable && c.m_EnableCalled) {
				c.m_EnableCalled = false;
				CallMessage(c, "OnDisable");
			}
		}

		static void Subtree(Transform t, List<GameObject> into)
		{
			into.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children) {
				Subtree(child, into);
			}
		}

		// Activation (SetActive, parent change) may have changed under this object.
		internal static void HierarchyChanged(GameObject root)
		{
			var list = new List<GameObject>();
			Subtree(root.m_Transform, list);
			foreach (GameObject go in list) {
				if (!go.activeInHierarchy) {
					Coroutines.StopOwnedBy(go);
				}
			}
			if (Building) {
				return;
			}
			foreach (GameObject go in list) {
				foreach (Component c in go.m_Components.ToArray()) {
					Refresh(c);
				}
			}
		}

		// ---- destroy -----------------------------------------------------------------------------------------------

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) {
				return;
			}
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Now + t));
		}

		internal static void DestroyNow(Object obj, bool callMessages)
		{
			if (obj == null) {
				return;
			}
			if (obj is GameObject go) {
				if (go.m_Destroying) {
					return;
				}
				var list = new List<GameObject>();
				Subtree(go.m_Transform, list);
				foreach (GameObject g in list) {
					g.m_Destroying = true;
					Coroutines.StopOwnedBy(g);
				}
				if (callMessages) {
					foreach (GameObject g in list) {
						foreach (Component c in g.m_Components.ToArray()) {
							if (c.m_EnableCalled) {
								c.m_EnableCalled = false;
								CallMessage(c, "OnDisable");
							}
						}
					}
					foreach (GameObject g in list) {
						foreach (Component c in g.m_Components.ToArray()) {
							if (c.m_Awakened) {
								CallMessage(c, "OnDestroy");
							}
						}
					}
				}
				go.m_Transform.Link(null);
				foreach (GameObject g in list) {
					foreach (Component c in g.m_Components) {
						c.m_Destroyed = true;
					}
					g.m_Destroyed = true;
				}
				return;
			}
			if (obj is Component comp) {
				if (comp is Transform) {
					Console.Error.WriteLine("Destroying the transform component is not allowed.");
					return;
				}
				comp.m_Destroyed = true;
				if (comp is MonoBehaviour mb) {
					Coroutines.StopAll(mb);
				}
				if (callMessages) {
					if (comp.m_EnableCalled) {
						comp.m_EnableCalled = false;
						CallMessage(comp, "OnDisable");
					}
					if (comp.m_Awakened) {
						CallMessage(comp, "OnDestroy");
					}
				}
				comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void Sweep()
		{
			Objects.RemoveAll(g => g.m_Destroyed);
			Components.RemoveAll(c => c.m_Destroyed);
		}

		static void RunPendingDestroys()
		{
			if (s_PendingDestroy.Count == 0) {
				return;
			}
			var due = new List<Object>();
			s_PendingDestroy.RemoveAll(p => {
				if (p.Value <= Now + 1e-5) {
					due.Add(p.Key);
					return true;
				}
				return false;
			});
			foreach (Object obj in due) {
				DestroyNow(obj, true);
			}
		}

		// ---- scenes ------------------------------------------------------------------------------------------------

		internal static void LoadScene(string path)
		{
			// Outside a frame step the old scene is torn down and the new one built at once,
			// before this call returns; Unity's SceneManager.LoadScene always completes on a later
			// frame. Inside a step, the load waits for RunPendingScene near the end of Step, and
			// only the last path requested before then is built.
			s_PendingScene = path;
			if (!InFrame && !s_Loading) {
				RunPendingScene();
			}
		}

		static void RunPendingScene()
		{
			s_Loading = true;
			try {
				while (s_PendingScene != null) {
					string path = s_PendingScene;
					s_PendingScene = null;
					Action build;
					if (!Scenes.TryGetValue(path, out build)) {
						Console.Error.WriteLine("Scene '" + path + "' couldn't be loaded because it has not been added to the build settings.");
						continue;
					}
					foreach (GameObject go in Objects.ToArray()) {
						if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsPrefab && !go.m_DontDestroy) {
							DestroyNow(go, true);
						}
					}
					s_PendingDestroy.RemoveAll(p => p.Key.m_Destroyed);
					Sweep();
					CurrentScene = path;
					Build(build);
				}
			}
			finally {
				s_Loading = false;
			}
		}

		// Runs a builder with Awake/OnEnable deferred, then wakes what it made.
		internal static void Build(Action build)
		{
			Building = true;
			try {
				build();
			}
			catch (Exception e) {
				Report(e);
			}
			finally {
				Building = false;
			}
			foreach (GameObject go in Objects.ToArray()) {
				if (!go.m_Destroyed && go.activeInHierarchy) {
					foreach (Component c in go.m_Components.ToArray()) {
						Refresh(c);
					}
				}
			}
		}

		// ---- frame -------------------------------------------------------------------------------------------------

		static void CallAll(string message, bool needStarted)
		{
			foreach (Component c in Components.ToArray()) {
				if (!c.m_Destroyed && c.m_EnableCalled && (c.m_Started || !needStarted)) {
					CallMessage(c, message);
				}
			}
		}

		/// <summary>
		/// Each step calls Start, Update, LateUpdate and OnGUI but never FixedUpdate, and OnGUI
		/// runs once per step; Unity also calls FixedUpdate and calls OnGUI several times per
		/// frame, once per GUI event.
		/// </summary>
		internal static void Step()
		{
			FrameIndex++;
			InFrame = true;
			try {
				Input.BeginFrame();
				foreach (Component c in Components.ToArray()) {
					if (!c.m_Destroyed && c.m_EnableCalled && !c.m_Started) {
						c.m_Started = true;
						CallMessage(c, "Start");
					}
				}
				CallAll("Update", true);
				Coroutines.RunPhase(false);
				foreach (Component c in Components.ToArray()) {
					if (c is Animator animator && !c.m_Destroyed) {
						animator.Advance(Host.DeltaTime);
					}
				}
				CallAll("LateUpdate", true);
				HostGui.BeginFrame();
				CallAll("OnGUI", false);
				HostGui.EndFrame();
				InEndOfFrame = true;
				Coroutines.RunPhase(true);
				InEndOfFrame = false;
				RunPendingDestroys();
				RunPendingScene();
				Sweep();
				Now += Host.DeltaTime;
				Input.EndFrame();
			}
			finally {
				InFrame = false;
				InEndOfFrame = false;
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in Objects.ToArray()) {
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) {
					DestroyNow(go, false);
				}
			}
			Objects.Clear();
			Components.Clear();
			Coroutines.Clear();
			s_PendingDestroy.Clear();
			Scenes.Clear();
			CurrentScene = null;
			s_PendingScene = null;
			s_Loading = false;
			Building = false;
			InFrame = false;
			InEndOfFrame = false;
			FrameIndex = 0;
			Now = 0;
		}
	}
}

// Stand-in for Unity's UnityEngine.GameObject: components, active state, tag/layer, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsPrefab;
		[NonSerialized] internal bool m_DontDestroy;
		[NonSerialized] internal bool m_Destroying;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, typeof(Transform), true) { }

		public GameObject(string name, params Type[] components)
			: this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
		{
			foreach (Type type in components) {
				if (type != typeof(Transform) && type != typeof(RectTransform)) {
					AddComponent(type);
				}
			}
		}

		internal GameObject(string name, Type transformType, bool register)
		{
			m_Name = name;
			var t = (Transform)Activator.CreateInstance(transformType, true);
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Add(t);
			Engine.Register(this);
			Engine.Register(t);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any tag string is accepted in this stub; Unity throws when a tag that is not defined in
		/// the tag manager is assigned.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		/// <summary>
		/// There is no range check in this stub; Unity rejects a layer outside 0 to 31 and logs an
		/// error.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get {
				if (!m_ActiveSelf || m_IsPrefab || m_Destroyed) {
					return false;
				}
				Transform parent = m_Transform.m_Parent;
				return ReferenceEquals(parent, null) || parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) {
				return;
			}
			m_ActiveSelf = value;
			Engine.HierarchyChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			if (!(c is Transform)) {
				Engine.Refresh(c);
			}
			return c;
		}

		internal Component AddComponentInternal(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform)) {
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) {
					m_Transform.ReplaceWith(new RectTransform());
				}
				return m_Transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) {
				if (c is T t && !c.m_Destroyed) {
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) {
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) {
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null) {
				return found;
			}
			foreach (Transform child in m_Transform.m_Children) {
				found = child.m_GameObject.GetComponentInChildren<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects) {
				if (go.m_Name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in m_Components.ToArray()) {
				if (!c.m_Destroyed && c is MonoBehaviour && Engine.CallMessage(c, methodName, value)) {
					received = true;
				}
			}
			if (!received) {
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + m_Name + ")");
			}
		}
	}
}

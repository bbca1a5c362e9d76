// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: owner links, enabled state, coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Awakened;
		[NonSerialized] internal bool m_EnableCalled;
		[NonSerialized] internal bool m_Started;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject?.m_Transform; } }

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		internal override string GetName() { return m_GameObject != null ? m_GameObject.m_Name : m_Name; }

		internal override void SetName(string value)
		{
			if (!ReferenceEquals(m_GameObject, null)) {
				m_GameObject.m_Name = value;
			}
			else {
				m_Name = value;
			}
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) {
					return;
				}
				m_Enabled = value;
				Engine.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }

		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }

		public void StopAllCoroutines() { Coroutines.StopAll(this); }

	}
}

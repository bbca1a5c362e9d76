// Stand-in for Unity's UnityEngine.Transform and RectTransform: parent/child hierarchy with world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }


		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? Valid(value) : Quaternion.Inverse(m_Parent.rotation) * Valid(value); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public Transform root
		{
			get {
				Transform t = this;
				while (!ReferenceEquals(t.m_Parent, null)) {
					t = t.m_Parent;
				}
				return t;
			}
		}



		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) {
				return;
			}
			for (Transform t = p; !ReferenceEquals(t, null); t = t.m_Parent) {
				if (ReferenceEquals(t, this)) {
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			Link(p);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			Engine.HierarchyChanged(m_GameObject);
		}

		internal void Link(Transform p)
		{
			if (!ReferenceEquals(m_Parent, null)) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = p;
			if (!ReferenceEquals(p, null)) {
				p.m_Children.Add(this);
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) {
				p = m_Parent.InverseTransformPoint(p);
			}
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		/// <summary>
		/// In this stub the loop walks a copy of the child list taken when it starts, so a child
		/// moved during a foreach is still visited; Unity's enumerator reads the live child list by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// AddComponent<RectTransform>() on a plain GameObject: the new transform takes this one's place.
		internal void ReplaceWith(Transform t)
		{
			GameObject go = m_GameObject;
			t.m_GameObject = go;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			t.m_Parent = m_Parent;
			if (!ReferenceEquals(m_Parent, null)) {
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
			}
			t.m_Children = m_Children;
			foreach (Transform child in m_Children) {
				child.m_Parent = t;
			}
			go.m_Components[go.m_Components.IndexOf(this)] = t;
			go.m_Transform = t;
			Engine.Replace(this, t);
			m_Destroyed = true;
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		static Quaternion Valid(Quaternion q)
		{
			return (q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f) ? Quaternion.identity : q;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_SizeDelta;
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		// The stand-in has no anchors: the anchored position is the local x/y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		/// <summary>
		/// Here the rect size is just sizeDelta; in Unity it is sizeDelta plus the parent's size
		/// times the anchor spread, so the two agree only when both anchors sit at one point.
		/// </summary>
		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
	}
}

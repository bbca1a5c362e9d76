// Stand-in for Unity's UnityEngine.Object: identity, null-on-destroy, Destroy/Instantiate/DontDestroyOnLoad.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		[NonSerialized] internal int m_InstanceID = ++s_NextId;
		[NonSerialized] internal string m_Name = string.Empty;
		[NonSerialized] internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }


		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) {
				return m_Destroyed;
			}
			return other is Object o && this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }


		/// <summary>
		/// Here a child object marks its whole root as kept; Unity only accepts root GameObjects,
		/// or components on them, and otherwise warns and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!ReferenceEquals(go, null)) {
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }

		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		internal Object ShallowClone()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextId;
			copy.m_Destroyed = false;
			return copy;
		}
	}
}

// Stand-in for Unity's Object.Instantiate: deep copy of a GameObject tree with its serialized data. Game types copy
// their serialized fields (public or [SerializeField], not [NonSerialized], of a type Unity serializes); stand-in types
// copy every instance field not marked [NonSerialized]. References to objects inside the copied tree point at the
// copies; arrays, lists and plain serializable objects are copied; delegates are not. Any other Object is shallow-copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null) {
				Object copy = original.ShallowClone();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(sourceRoot.transform, map, pairs);
			root.m_Name = sourceRoot.m_Name + "(Clone)";
			foreach (var pair in pairs) {
				CopyFields(pair.Key, pair.Value, map, 0);
			}
			if (parent != null) {
				root.m_Transform.Link(parent);
			}
			if (placed) {
				root.m_Transform.position = position;
				root.m_Transform.rotation = rotation;
			}
			Engine.HierarchyChanged(root);
			return map[original];
		}

		static GameObject CopyTree(Transform source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject sourceObject = source.m_GameObject;
			var go = new GameObject(sourceObject.m_Name, source.GetType(), true);
			go.m_ActiveSelf = sourceObject.m_ActiveSelf;
			go.tag = sourceObject.tag;
			go.layer = sourceObject.layer;
			map[sourceObject] = go;
			map[source] = go.m_Transform;
			pairs.Add(new KeyValuePair<Component, Component>(source, go.m_Transform));
			foreach (Component c in sourceObject.m_Components) {
				if (c is Transform || c.m_Destroyed) {
					continue;
				}
				Component copy;
				try {
					copy = go.AddComponentInternal(c.GetType());
				}
				catch (Exception e) {
					Engine.Report(e);
					continue;
				}
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.m_Children) {
				GameObject childCopy = CopyTree(child, map, pairs);
				childCopy.m_Transform.Link(go.m_Transform);
			}
			return go;
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) {
				return fields;
			}
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						continue;
					}
					if (t.Assembly == s_StubAssembly
						|| ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType, true))) {
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		// The field types Unity serializes.
		static bool IsSerializable(Type type, bool allowCollection)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) {
				return true;
			}
			if (type.IsArray) {
				return allowCollection && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				return allowCollection && IsSerializable(type.GetGenericArguments()[0], false);
			}
			if (type.IsInterface || type.IsAbstract || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type)) {
				return false;
			}
			return type.Assembly == s_StubAssembly || IsPlainSerializable(type);
		}

		static bool IsPlainSerializable(Type type)
		{
			return type.IsSerializable && type.Namespace?.StartsWith("System") != true;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in FieldsOf(source.GetType())) {
				f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
			}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null value stays null in the copy; Unity instead gives a null field of a plain
			// serializable class type a new default instance when it copies through serialization.
			if (value == null) {
				return null;
			}
			if (value is Object o) {
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string) {
				return value;
			}
			if (value is Delegate) {
				return null;
			}
			if (value is Array array) {
				if (array.Rank != 1) {
					return array.Clone();
				}
				Array result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					result.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				}
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var result = (IList)Activator.CreateInstance(type);
				if (!typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0])) {
					foreach (object item in (IList)value) {
						result.Add(CloneValue(item, map, depth));
					}
				}
				return result;
			}
			if (type.Assembly == s_StubAssembly || IsPlainSerializable(type)) {
				if (depth >= 10) {
					return null;
				}
				object copy = Create(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		static object Create(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				try {
					return Activator.CreateInstance(type, true);
				}
				catch (TargetInvocationException) {
				}
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}

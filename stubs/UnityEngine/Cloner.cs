// Stand-in for the Unity engine's Instantiate: copies a GameObject tree with its components' serialized fields
// (public or [SerializeField], of serializable types); references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				Type type = original.GetType();
				ConstructorInfo copyCtor = type.GetConstructor(new[] { type });
				Object copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { original })
					: (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				if (copyCtor == null)
					CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = CopyTree(sourceGo.transform, null, map);
			root.name = sourceGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue)
				root.transform.position = position.Value;
			if (rotation.HasValue)
				root.transform.rotation = rotation.Value;
			Engine.AwakeTree(root);
			return original is GameObject ? (Object)root : (Object)map[original];
		}

		static GameObject CopyTree(Transform source, Transform parent, Dictionary<object, object> map)
		{
			GameObject src = source.gameObject;
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			if (!src.activeSelf)
				go.SetActive(false);
			map[src] = go;
			map[source] = go.transform;
			go.transform.SetParent(parent, false);
			foreach (Component c in src.components.Skip(1))
				if (!c.destroyed)
					map[c] = go.AddComponentInternal(c.GetType());
			foreach (Transform child in source.children.ToList())
				if (!child.destroyed)
					CopyTree(child, go.transform, map);
			return go;
		}

		static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !IsStubType(t))
						continue;
					if (!IsSerializable(f.FieldType))
						continue;
					list.Add(f);
				}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			// Any struct counts as serializable here, so its fields are copied; Unity copies a
			// user-defined struct only when it is marked [Serializable], and otherwise leaves the
			// field at its default.
			if (t.IsValueType)
				return true;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			Type t = value.GetType();
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			if (value is IList && t.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value)
					dst.Add(CopyValue(o, map));
				return dst;
			}
			if (t.IsValueType && IsStubType(t))
				return value;
			object copy = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}

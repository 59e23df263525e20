// Stand-in for the Unity engine: Instantiate's copy of an object, its children and their serialized fields, for running the game's scripts without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if(source == null)
				return CloneAsset(original);
			GameObject root = null;
			Engine.Build(() =>
			{
				Dictionary<object, object> map = new Dictionary<object, object>();
				root = CopyHierarchy(source, null, map);
				root.name = source.name + "(Clone)";
				if(position.HasValue)
					root.transform.position = position.Value;
				if(rotation.HasValue)
					root.transform.rotation = rotation.Value;
				foreach(KeyValuePair<object, object> pair in map.ToArray())
					if(pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			});
			return original is Component ? (Object)root.components[source.components.IndexOf((Component)original)] : root;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			Transform t = copy.transform;
			t.SetParentKeepLocal(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = t;
			foreach(Component c in source.components)
			{
				if(c is Transform || c.destroyed)
					continue;
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				copy.components.Add(clone);
				map[c] = clone;
				Engine.ComponentAdded(clone);
			}
			foreach(Transform child in source.transform.children)
				CopyHierarchy(child.gameObject, t, map);
			return copy;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			// With everything set, every instance field except NonSerialized and delegate ones is
			// copied, private ones included, whereas Unity's Instantiate copies only serialized
			// fields.
			CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(), true);
			copy.Renew();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if(f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if(engineType)
				return true;
			return ((f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}

		/// <summary>The field types Unity saves with a scene: the rest keep the value their constructor gives.</summary>
		static bool Serializable(Type t)
		{
			// Arrays and lists are judged by their element type, so jagged arrays and nested lists
			// pass here, though Unity serializes neither.
			if(t.IsArray)
				return Serializable(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, bool everything = false)
		{
			for(Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if(t == typeof(MonoBehaviour) || t == typeof(Component) || (t == typeof(Object) && !everything))
					continue;
				bool engineType = everything || t.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo f in t.GetFields(Fields))
					if(Serialized(f, engineType))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if(value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if(value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			if(value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for(int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				return copy;
			}
			if(value is IDictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach(DictionaryEntry e in (IDictionary)value)
					copy[e.Key] = CopyValue(e.Value, map);
				return copy;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach(object o in (IList)value)
					copy.Add(CopyValue(o, map));
				return copy;
			}
			// The copy keeps the value's runtime type, and a null field stays null, whereas Unity
			// serializes such a class by the field's declared type and fills a null field with a
			// new instance.
			if(type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}
	}
}

// Stand-in of the Unity runtime (internal): what Object.Instantiate does. It copies the whole hierarchy (objects,
// active flags, layers, tags, transforms, every component) and then the serialized fields of every component as
// Unity's serialization would: public fields and [SerializeField] ones (inherited too; not static, readonly or
// [NonSerialized]) of strings, primitives, enums, structs, Unity objects, arrays, List<T> and [Serializable]
// classes (copied by value, with their entries when they are dictionaries; a null one comes out empty, as in
// Unity). References to objects inside the copied hierarchy point to the copies, others are kept. UnityEvent
// listeners whose target is inside the hierarchy are bound to the copy. Fields of other types keep the value
// their initialiser gives. Once the copy is placed, its active objects wake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> plainTypes = new Dictionary<Type, bool>();

		/// <summary>A new instance with its field initialisers run (through its parameterless constructor, private
		/// too), or a blank one when it has no such constructor.</summary>
		internal static object New(Type type) => type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

		/// <summary>Instantiate: the copy of original's GameObject (or of the asset), placed at place or under
		/// parent; returns the copy of original itself.</summary>
		internal static Object Copy(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? place)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				map[original] = (Object)New(original.GetType());
				map[original].name = original.name + "(Clone)";
			}
			else
				CopyObjects(source, map);
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is GameObject))
					CopyFields(pair.Key, pair.Value, map);
			}
			if (source == null)
				return map[original];
			GameObject copy = (GameObject)map[source];
			copy.name = source.name + "(Clone)";
			Transform transform = copy.transform;
			if (place.HasValue)
			{
				transform.position = place.Value.position;
				transform.rotation = place.Value.rotation;
			}
			else if (parent == null || worldPositionStays)
			{
				transform.position = source.transform.position;
				transform.rotation = source.transform.rotation;
				transform.localScale = source.transform.lossyScale;
			}
			if (parent != null)
				transform.SetParent(parent, worldPositionStays);
			Scene.ActiveChanged(copy, false);
			return map[original];
		}

		/// <summary>Copies the object and its children with their components (fields not yet copied), no life cycle.</summary>
		private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			foreach (Component component in source.components)
			{
				map[component] = component is Transform
					? component is RectTransform ? copy.ReplaceTransform(new RectTransform()) : copy.transform
					: copy.Attach((Component)New(component.GetType()));
			}
			foreach (Transform child in source.transform.children)
				CopyObjects(child.gameObject, map).transform.SetParentRaw(copy.transform);
			return copy;
		}

		/// <summary>The fields Unity serializes on the type and its bases.</summary>
		private static FieldInfo[] SerializedFields(Type type)
		{
			if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null; t = t.BaseType)
				{
					list.AddRange(t.GetFields(AnyInstance | BindingFlags.DeclaredOnly).Where(f =>
						!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
				}
				serializedFields[type] = fields = list.ToArray();
			}
			return fields;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in SerializedFields(from.GetType()))
			{
				if (TryCopy(field.FieldType, field.GetValue(from), map, out object copy))
					field.SetValue(to, copy);
			}
		}

		/// <summary>Whether the type holds only numbers, enums and such structs: copied as it is.</summary>
		private static bool Plain(Type type)
		{
			if (!plainTypes.TryGetValue(type, out bool plain))
			{
				plain = type.IsPrimitive || type.IsEnum || (type.IsValueType && type.GetFields(AnyInstance).All(f => Plain(f.FieldType)));
				plainTypes[type] = plain;
			}
			return plain;
		}

		/// <summary>What a serialized value of the type (its own type when it is not null) becomes in the copy; false
		/// if Unity does not serialize the type.</summary>
		private static bool TryCopy(Type type, object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			type = value?.GetType() ?? type;
			if (type == typeof(string))
				copy = value ?? "";
			else if (typeof(Object).IsAssignableFrom(type))
				copy = value != null && map.TryGetValue((Object)value, out Object inside) ? inside : value;
			else if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type element = type.GetElementType();
				Array from = (Array)value ?? Array.CreateInstance(element, 0), array = Array.CreateInstance(element, from.Length);
				for (int i = 0; i < from.Length; ++i)
				{
					TryCopy(element, from.GetValue(i), map, out object item);
					array.SetValue(item, i);
				}
				copy = array;
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)New(type);
				foreach (object item in (IList)value ?? list)
				{
					TryCopy(type.GetGenericArguments()[0], item, map, out object itemCopy);
					list.Add(itemCopy);
				}
				copy = list;
			}
			else if (!Plain(type))
			{
				if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)
					|| type.Namespace == "System" || type.Namespace?.StartsWith("System.") == true)
					return false;
				copy = New(type);
				if (value != null)
					CopyContents(value, copy, map);
			}
			return true;
		}

		/// <summary>The serialized fields of a [Serializable] class or struct, and a dictionary's entries or an event's
		/// listeners.</summary>
		private static void CopyContents(object from, object to, Dictionary<Object, Object> map)
		{
			CopyFields(from, to, map);
			if (from is IDictionary entries)
			{
				Type[] types = from.GetType().GetInterface("IDictionary`2").GetGenericArguments();
				foreach (DictionaryEntry entry in entries)
				{
					TryCopy(types[0], entry.Key, map, out object key);
					TryCopy(types[1], entry.Value, map, out object value);
					((IDictionary)to)[key] = value;
				}
			}
			if (from is UnityEventBase unityEvent)
				unityEvent.CopyCallsTo((UnityEventBase)to, call => Rebind(call, map));
		}

		/// <summary>The listener bound to the copy of its target when that is inside the copied hierarchy.</summary>
		private static Delegate Rebind(Delegate call, Dictionary<Object, Object> map) =>
			call.Target is Object target && map.TryGetValue(target, out Object copy) ? Delegate.CreateDelegate(call.GetType(), copy, call.Method) : call;
	}
}

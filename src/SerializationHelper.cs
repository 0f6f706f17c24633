using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves a list of objects of different classes (all derived from one base) with JsonUtility,
/// which on its own writes only the declared base class: each object is kept as its class name
/// and its own JSON, and is read back as that class.
/// </summary>
public static class SerializationHelper
{
	[Serializable]
	public class JSONSerializedElement
	{
		public string typeName;

		public string data;
	}

	/// <summary>
	/// Writes the objects into result, reusing the list.
	/// </summary>
	public static void SerializeNoAlloc<T>(List<T> objects, ref List<JSONSerializedElement> result)
	{
		if (result == null)
		{
			result = new List<JSONSerializedElement>();
		}
		result.Clear();
		if (objects == null)
		{
			return;
		}
		for (int i = 0; i < objects.Count; i++)
		{
			T item = objects[i];
			if (item == null)
			{
				continue;
			}
			result.Add(new JSONSerializedElement
			{
				typeName = item.GetType().FullName,
				data = JsonUtility.ToJson(item)
			});
		}
	}

	/// <summary>
	/// Reads the objects back into result, reusing the list; an element whose class no longer
	/// exists is skipped.
	/// </summary>
	public static void DeserializeNoAlloc<T>(List<JSONSerializedElement> elements, ref List<T> result)
	{
		if (result == null)
		{
			result = new List<T>();
		}
		result.Clear();
		if (elements == null)
		{
			return;
		}
		for (int i = 0; i < elements.Count; i++)
		{
			JSONSerializedElement element = elements[i];
			Type type = element == null || string.IsNullOrEmpty(element.typeName) ? null : FindType(element.typeName);
			if (type == null || !typeof(T).IsAssignableFrom(type))
			{
				Debug.LogWarningFormat("Skipped saved object of unknown type {0}", element == null ? null : element.typeName);
				continue;
			}
			result.Add((T)JsonUtility.FromJson(element.data, type));
		}
	}

	private static Type FindType(string typeName)
	{
		Type type = Type.GetType(typeName);
		if (type != null)
		{
			return type;
		}
		return typeof(SerializationHelper).Assembly.GetType(typeName);
	}
}

using UnityEngine;

/// <summary>
/// Copies of data objects.
/// </summary>
public static class ObjectExtensions
{
	/// <summary>
	/// A copy that shares nothing with the original: serializable data is copied field by field
	/// through JsonUtility (public and [SerializeField] fields), a Unity object is instantiated,
	/// and values and strings (which cannot be changed in place) are returned as they are.
	/// </summary>
	public static T DeepClone<T>(this T source)
	{
		if (source == null)
		{
			return source;
		}
		object value = source;
		if (value is string || value.GetType().IsValueType)
		{
			return source;
		}
		Object unityObject = value as Object;
		if (unityObject != null)
		{
			return (T)(object)Object.Instantiate(unityObject);
		}
		return (T)JsonUtility.FromJson(JsonUtility.ToJson(value), value.GetType());
	}
}

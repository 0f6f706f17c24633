/*
 * Wraps GameDevWare Json so values are serialized as pretty-printed text and read back into a
 * given type.
 */
using GameDevWare.Serialization;

public static class SerializationUtils
{
	public static string SerializeIfNotString<T>(T value)
	{
		// A string is returned as it is, not wrapped in JSON quotes.
		if(value is string)
			return value.ToString();
		return Serialize(value);
	}

	public static string Serialize<T>(T value)
	{
		return Json.SerializeToString(value, SerializationOptions.PrettyPrint );
	}

	public static T Deserialize<T>(string value)
	{
		return Json.Deserialize<T>(value);
	}
}

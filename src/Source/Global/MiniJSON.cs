using System.Collections.Generic;

namespace Norvitia
{
	// JSON as Prime31's MiniJSON reads it: objects come back as Dictionary<string, object>
	public static class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			return Prime31.Json.decode(json);
		}

		// A field as text: strings as they are, anything else (numbers, nested objects) as its JSON
		public static string getString(this Dictionary<string, object> dictionary, string key, string defaultValue)
		{
			object value;
			if (dictionary == null || !dictionary.TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			return value is string ? (string)value : Prime31.Json.encode(value);
		}
	}
}

// Stand-in for Prime31.Json (Prime31's MiniJSON): encode/decode handed on to System.Text.Json; numbers decode as long or double,
// objects as Dictionary<string, object>, arrays as List<object>; an object is encoded with its public fields; bad text decodes to null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string encode(object obj)
		{
			return JsonSerializer.Serialize(obj, options);
		}

		public static object decode(string json)
		{
			try { using (var doc = JsonDocument.Parse(json)) return From(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(From).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

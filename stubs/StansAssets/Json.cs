// Stand-in for the MiniJSON parser that comes with Stan's Assets' Facebook wrapper (SA.Facebook.Json): gives
// Dictionary<string, object>, List<object>, long, double, string, bool or null; parsing is done by System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SA.Facebook
{
	public static class Json
	{
		/// <summary>The value the JSON text holds, or null if the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Value(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

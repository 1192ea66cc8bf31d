// Stand-in for PlayFab's JSON layer (PlayFab.Json: JsonWrapper, JsonObject, JsonArray). Parsing and writing are handed on
// to System.Text.Json; values come back in PlayFab's shapes: objects as JsonObject (string-keyed dictionary), arrays as
// JsonArray (list), integers as long, other numbers as double, true/false as bool. ToString() writes JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() => JsonWrapper.SerializeObject(this);
	}

	public class JsonArray : List<object>
	{
		public override string ToString() => JsonWrapper.SerializeObject(this);
	}

	public static class JsonWrapper
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Converters = { new JsonStringEnumConverter() },
		};

		public static string SerializeObject(object obj) => JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), s_Options);

		public static T DeserializeObject<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return default(T);
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
				return (T)ConvertTo(ToTree(doc.RootElement), typeof(T));
		}

		static object ToTree(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JsonObject();
					foreach (var p in e.EnumerateObject()) o[p.Name] = ToTree(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JsonArray();
					foreach (var v in e.EnumerateArray()) a.Add(ToTree(v));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>Turns a parsed value into the type the caller asked for; plain classes get their public fields and
		/// properties filled by key name.</summary>
		internal static object ConvertTo(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string))
				return value.ToString();
			if (type.IsEnum)
				return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(DateTime))
				return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type.IsArray && value is JsonArray items)
			{
				var array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(ConvertTo(items[i], type.GetElementType()), i);
				return array;
			}
			if (type.IsGenericType && value is JsonArray list && typeof(IList).IsAssignableFrom(type))
			{
				var result = (IList)Activator.CreateInstance(type);
				foreach (var item in list) result.Add(ConvertTo(item, type.GetGenericArguments()[0]));
				return result;
			}
			if (!(value is JsonObject obj))
				throw new InvalidCastException("JSON value " + value + " does not fit " + type.Name);
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				var dict = (IDictionary)Activator.CreateInstance(type);
				Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
				foreach (var kv in obj) dict[kv.Key] = ConvertTo(kv.Value, valueType);
				return dict;
			}
			object target = Activator.CreateInstance(type, true);
			foreach (var kv in obj)
			{
				var field = type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
				{
					field.SetValue(target, ConvertTo(kv.Value, field.FieldType));
					continue;
				}
				var prop = type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (prop != null && prop.CanWrite)
					prop.SetValue(target, ConvertTo(kv.Value, prop.PropertyType));
			}
			return target;
		}
	}
}

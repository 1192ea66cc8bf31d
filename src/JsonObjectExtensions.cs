using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// Typed reads of a key of a PlayFab JSON object. Numbers may come as JSON numbers or as text; arrays as JSON arrays or
/// as text holding one. A missing key gives the empty value of the type (null, 0, an empty array), with an error log
/// first when logMissing is set.
/// </summary>
public static class JsonObjectExtensions
{
	static object Value(JsonObject o, string key, bool logMissing)
	{
		object value;
		if (o.TryGetValue(key, out value))
			return value;
		if (logMissing)
			Debug.LogError("[JSON] Key '" + key + "' missing in " + o);
		return null;
	}

	/// <summary>
	/// The value's text: JSON text for arrays and objects, "True"/"False" for booleans.
	/// </summary>
	public static string KeyToString(this JsonObject o, string key, bool logMissing = false)
	{
		object value = Value(o, key, logMissing);
		return value == null ? null : value.ToString();
	}

	public static int KeyToInt(this JsonObject o, string key, bool logMissing = false)
	{
		object value = Value(o, key, logMissing);
		return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public static float KeyToFloat(this JsonObject o, string key, bool logMissing = false)
	{
		object value = Value(o, key, logMissing);
		return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public static JsonArray KeyToJArray(this JsonObject o, string key, bool logMissing = false)
	{
		object value = Value(o, key, logMissing);
		if (value is JsonArray)
			return (JsonArray)value;
		return (value == null ? null : JsonWrapper.DeserializeObject<JsonArray>(value.ToString())) ?? new JsonArray();
	}

	public static string[] KeyToStringArray(this JsonObject o, string key, bool logMissing = false)
	{
		return o.KeyToJArray(key, logMissing).Select(v => v == null ? null : v.ToString()).ToArray();
	}

	/// <summary>
	/// Accepts the enum name ("C2") or its number.
	/// </summary>
	public static T KeyToEnum<T>(this JsonObject o, string key, bool logMissing = false) where T : struct
	{
		object value = Value(o, key, logMissing);
		return value == null ? default(T) : (T)Enum.Parse(typeof(T), value.ToString(), true);
	}

	/// <summary>
	/// A new T whose public fields are filled from the keys of the same name, leaving out skipKeys (read separately by
	/// the caller) and keeping the field's own value for a missing key.
	/// </summary>
	public static T ParseClass<T>(this JsonObject o, params string[] skipKeys)
	{
		JsonObject copy = new JsonObject();
		foreach (var pair in o)
		{
			if (!skipKeys.Contains(pair.Key))
				copy.Add(pair.Key, pair.Value);
		}
		return JsonWrapper.DeserializeObject<T>(copy.ToString());
	}

	/// <summary>
	/// Logs what a CloudScript function returned and the log lines it wrote, each line starting with prefix.
	/// </summary>
	public static void LogResultLogs(this ExecuteCloudScriptResult result, string prefix)
	{
		Debug.Log(prefix + " CloudScript result: " + result.FunctionResult);
		if (result.Logs == null)
			return;
		foreach (LogStatement log in result.Logs)
			Debug.Log(prefix + " " + log.Level + ": " + log.Message);
	}
}

// Stand-in for the Firebase SDK for Unity: Analytics (events written to the console and kept in a list a test can read)
// and the Messaging types of a received cloud message.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public string Name { get; }
		public object Value { get; }
		public Parameter(string name, string value) { Name = name; Value = value; }
		public Parameter(string name, long value) { Name = name; Value = value; }
		public override string ToString() => Name + "=" + Value;
	}

	public static class FirebaseAnalytics
	{
		public const string EventEcommercePurchase = "ecommerce_purchase", EventLevelEnd = "level_end", EventLevelStart = "level_start",
			EventLevelUp = "level_up", EventLogin = "login";
		public const string ParameterItemId = "item_id", ParameterLevel = "level", ParameterLevelName = "level_name", ParameterSuccess = "success";

		/// <summary>Every event logged, in order: name and parameters (empty when none).</summary>
		public static readonly List<KeyValuePair<string, Parameter[]>> LoggedEvents = new List<KeyValuePair<string, Parameter[]>>();

		public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			LoggedEvents.Add(new KeyValuePair<string, Parameter[]>(name, parameters ?? new Parameter[0]));
			UnityEngine.Debug.Log("[FIREBASE ANALYTICS] " + name + (parameters == null || parameters.Length == 0 ? "" : " " + string.Join(", ", parameters.Select(p => p.ToString()))));
		}
	}
}

namespace Firebase.Messaging
{
	public class FirebaseNotification
	{
		public string Title { get; set; }
		public string Body { get; set; }
	}

	public class FirebaseMessage
	{
		public string From { get; set; }
		public IDictionary<string, string> Data { get; set; }
		public FirebaseNotification Notification { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }
	}
}

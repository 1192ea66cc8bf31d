// Stand-in for Stan's Assets' Firebase wrapper (SA.FirebaseWrapper): Analytics hands events on to the Firebase
// Analytics stand-in (console line and recorded list); Messaging holds the device token and the cloud-message event.
using System;
using Firebase.Messaging;

namespace SA.FirebaseWrapper
{
	public class FirebaseWrapper
	{
		public static FirebaseWrapper Instance { get; } = new FirebaseWrapper();
		public global::SA.FirebaseWrapper.Analytics.FirebaseAnalyticsWrapper Analytics { get; } = new global::SA.FirebaseWrapper.Analytics.FirebaseAnalyticsWrapper();
		public FirebaseMessagingWrapper Messaging { get; } = new FirebaseMessagingWrapper();
	}

	public class FirebaseMessagingWrapper
	{
		/// <summary>The device's messaging token, as the SDK hands it over at start.</summary>
		public static string tokenHolder = "local-test-push-token";
		public event Action<FirebaseMessage> OnCloudMessageReceived;
	}
}

namespace SA.FirebaseWrapper.Analytics
{
	public class FirebaseAnalyticsWrapper
	{
		public void LogEvent(string name) => Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
	}
}

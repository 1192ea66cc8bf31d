// Stand-in for Stan's Assets' Facebook wrapper (SA.Facebook): answers with one local test user. Login keeps the session
// in a file under Application.persistentDataPath, so a second program start finds it (a test may have it fail instead);
// LogOut removes it. Callbacks run on a later frame (UnityEngine.Engine.Post), as the SDK's do.
using System;
using System.IO;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.Facebook
{
	public enum SA_FB_Gender { MALE, FEMALE }
	public enum SA_FB_ProfileImageSize { square, small, normal, large }

	public class SA_FB_AccessToken
	{
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public class SA_FB_User
	{
		public string Id { get; internal set; }
		public string Name { get; internal set; }
		public string Email { get; internal set; }
		public DateTime Birthday { get; internal set; }
		public SA_FB_Gender Gender { get; internal set; }

		/// <summary>A picture URL the local web stand-in answers with a blank image.</summary>
		public void GetProfileURL(SA_FB_ProfileImageSize size, Action<string> callback) =>
			Engine.Post(() => callback("https://graph.facebook.com/" + Id + "/picture?type=" + size));

		public void GetProfileImage(SA_FB_ProfileImageSize size, Action<Texture2D> callback) =>
			Engine.Post(() => callback(new Texture2D(200, 200) { name = "fb_" + Id }));
	}

	public class SA_FB_Result : SA_Result
	{
		internal SA_FB_Result(string raw, SA_Error error) : base(error) { RawResult = raw ?? ""; }
		public string RawResult { get; }
	}

	public class SA_FB_LoginResult : SA_FB_Result
	{
		internal SA_FB_LoginResult(SA_FB_AccessToken token, SA_Error error) : base(token == null ? "" : "{\"user_id\":\"" + token.UserId + "\"}", error) { AccessToken = token; }
		public SA_FB_AccessToken AccessToken { get; }
		public string UserId => AccessToken?.UserId;
	}

	public class SA_FB_GetUserResult : SA_FB_Result
	{
		internal SA_FB_GetUserResult(SA_FB_User user, SA_Error error)
			: base(user == null ? "" : "{\"id\":\"" + user.Id + "\",\"name\":\"" + user.Name + "\",\"email\":\"" + user.Email + "\"}", error) { User = user; }
		public SA_FB_User User { get; }
	}

	public static class SA_FB
	{
		/// <summary>The local test user every login answers with.</summary>
		public const string TestUserId = "100000000000001", TestToken = "local-test-facebook-token", TestUserName = "Test Rider";
		static readonly SA_FB_User s_TestUser = new SA_FB_User
		{
			Id = TestUserId, Name = TestUserName, Email = "test.rider@example.com",
			Birthday = new DateTime(1990, 5, 17), Gender = SA_FB_Gender.MALE
		};

		/// <summary>Where the session is kept between program starts.</summary>
		public static string SessionFile => Path.Combine(Application.persistentDataPath, "facebook_session.txt");

		/// <summary>For tests: Login answers with this error and keeps no session (code 1: the player cancelled).</summary>
		public static SA_Error LoginError;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => File.Exists(SessionFile);
		public static SA_FB_AccessToken AccessToken => IsLoggedIn ? new SA_FB_AccessToken { TokenString = TestToken, UserId = TestUserId } : null;
		public static SA_FB_User CurrentUser => IsLoggedIn ? s_TestUser : null;

		public static void Init(Action onInit, Action<bool> onFocusChanged)
		{
			Engine.Post(() => { IsInitialized = true; Debug.Log("[FACEBOOK] Initialized, logged in: " + IsLoggedIn); onInit?.Invoke(); });
		}

		public static void Login(Action<SA_FB_LoginResult> callback)
		{
			Engine.Post(() =>
			{
				if (LoginError != null)
				{
					callback?.Invoke(new SA_FB_LoginResult(null, LoginError));
					return;
				}
				File.WriteAllText(SessionFile, TestUserId + "\n" + TestToken + "\n");
				Debug.Log("[FACEBOOK] Logged in as " + TestUserName + " (" + TestUserId + ")");
				callback?.Invoke(new SA_FB_LoginResult(AccessToken, null));
			});
		}

		public static void LogOut()
		{
			if (File.Exists(SessionFile)) File.Delete(SessionFile);
			Debug.Log("[FACEBOOK] Logged out");
		}

		public static void GetLoggedInUserInfo(Action<SA_FB_GetUserResult> callback)
		{
			Engine.Post(() => callback(IsLoggedIn ? new SA_FB_GetUserResult(s_TestUser, null)
				: new SA_FB_GetUserResult(null, new SA_Error(2, "Not logged in"))));
		}
	}
}

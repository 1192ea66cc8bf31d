// Stand-in for Stan's Assets' cross-platform services (SA.CrossPlatform.*): native dialogs (answered with their first
// button), sharing, local notifications (recorded) and the game service (sign-in, achievements recorded). Each writes a
// console line; callbacks run on a later frame (UnityEngine.Engine.Post).
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.UI
{
	public class UM_NativeDialogBuilder
	{
		readonly string m_Title, m_Message;
		readonly List<KeyValuePair<string, Action>> m_Buttons = new List<KeyValuePair<string, Action>>();
		public UM_NativeDialogBuilder(string title, string message) { m_Title = title; m_Message = message; }
		public void SetPositiveButton(string text, Action callback) => m_Buttons.Add(new KeyValuePair<string, Action>(text, callback));
		public UM_NativeDialog Build() => new UM_NativeDialog(m_Title, m_Message, m_Buttons);
	}

	public class UM_NativeDialog
	{
		readonly string m_Title, m_Message;
		readonly List<KeyValuePair<string, Action>> m_Buttons;
		internal UM_NativeDialog(string title, string message, List<KeyValuePair<string, Action>> buttons) { m_Title = title; m_Message = message; m_Buttons = buttons; }

		/// <summary>Writes the dialog to the console and presses its first button on a later frame.</summary>
		public void Show()
		{
			Debug.Log("[NATIVE DIALOG] " + m_Title + ": " + m_Message);
			if (m_Buttons.Count > 0) Engine.Post(() => { Debug.Log("[NATIVE DIALOG] pressed " + m_Buttons[0].Key); m_Buttons[0].Value?.Invoke(); });
		}
	}
}

namespace SA.CrossPlatform.Social
{
	public class UM_ShareDialogBuilder
	{
		public string Text { get; private set; }
		public readonly List<Texture2D> Images = new List<Texture2D>();
		public void SetText(string text) => Text = text;
		public void AddImage(Texture2D image) => Images.Add(image);
	}

	public static class UM_SocialService
	{
		public static UM_SharingClient SharingClient { get; } = new UM_SharingClient();
	}

	public class UM_SharingClient
	{
		/// <summary>
		/// Ignores the images and always answers success; a real share can be cancelled or fail.
		/// </summary>
		public void ShareToFacebook(UM_ShareDialogBuilder builder, Action<SA_Result> callback)
		{
			Debug.Log("[SHARE] Facebook: " + builder.Text);
			Engine.Post(() => callback?.Invoke(new SA_Result()));
		}
	}
}

namespace SA.CrossPlatform.Notifications
{
	public class UM_Notification
	{
		public string Title { get; private set; }
		public string Body { get; private set; }
		public string Icon { get; private set; }
		public string Sound { get; private set; }
		public void SetTitle(string title) => Title = title;
		public void SetBody(string body) => Body = body;
		public void SetIcon(string icon) => Icon = icon;
		public void SetSound(string sound) => Sound = sound;
	}

	public interface UM_iNotificationTrigger { }

	public class UM_TimeIntervalNotificationTrigger : UM_iNotificationTrigger
	{
		public UM_TimeIntervalNotificationTrigger(long seconds) { Interval = seconds; }
		/// <summary>Seconds from the request until the notification shows.</summary>
		public long Interval { get; }
	}

	public class UM_NotificationRequest
	{
		public UM_NotificationRequest(int identifier, UM_Notification content, UM_iNotificationTrigger trigger) { Identifier = identifier; Content = content; Trigger = trigger; }
		public int Identifier { get; }
		public UM_Notification Content { get; }
		public UM_iNotificationTrigger Trigger { get; }
	}

	public static class UM_NotificationCenter
	{
		/// <summary>Every notification request added, in order.</summary>
		public static readonly List<UM_NotificationRequest> Requests = new List<UM_NotificationRequest>();
		public static UM_NotificationCenterClient Client { get; } = new UM_NotificationCenterClient();
	}

	public class UM_NotificationCenterClient
	{
		/// <summary>
		/// Only recorded and logged; no notification is scheduled or ever shown, unlike the real
		/// client.
		/// </summary>
		public void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback)
		{
			UM_NotificationCenter.Requests.Add(request);
			var interval = (request.Trigger as UM_TimeIntervalNotificationTrigger)?.Interval;
			Debug.Log("[NOTIFICATIONS] #" + request.Identifier + " '" + request.Content?.Body + "' in " + interval + " s");
			Engine.Post(() => callback?.Invoke(new SA_Result()));
		}
	}
}

namespace SA.CrossPlatform.GameServices
{
	public static class UM_GameService
	{
		/// <summary>Ids of the achievements unlocked, in order.</summary>
		public static readonly List<string> UnlockedAchievements = new List<string>();
		public static UM_SignInClient SignInClient { get; } = new UM_SignInClient();
		public static UM_AchievementsClient AchievementsClient { get; } = new UM_AchievementsClient();
	}

	public class UM_SignInClient
	{
		public bool IsSignedIn { get; private set; }
		/// <summary>
		/// Always succeeds with no prompt; a real sign-in can fail.
		/// </summary>
		public void SingIn(Action<SA_Result> callback) =>
			Engine.Post(() => { IsSignedIn = true; Debug.Log("[GAME SERVICE] Signed in"); callback?.Invoke(new SA_Result()); });
	}

	public class UM_AchievementsClient
	{
		public void Unlock(string achievementId, Action<SA_Result> callback)
		{
			UM_GameService.UnlockedAchievements.Add(achievementId);
			Debug.Log("[GAME SERVICE] Achievement unlocked: " + achievementId);
			Engine.Post(() => callback?.Invoke(new SA_Result()));
		}

		public void ShowUI() => Debug.Log("[GAME SERVICE] Achievements UI: " + string.Join(", ", UM_GameService.UnlockedAchievements));
	}
}

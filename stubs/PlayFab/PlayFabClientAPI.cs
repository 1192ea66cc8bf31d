// Stand-in for PlayFab's client SDK (PlayFab: PlayFabClientAPI, PlayFabSettings, PlayFabError, PlayFabErrorCode). Each call
// is answered by the in-process StandInServer at the start of the next frame (UnityEngine.Engine.Post), through the result
// callback, or the error callback on failure. customData and extraHeaders are accepted and unused, as nothing reads them.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public enum PlayFabErrorCode
	{
		Success = 0, Unknown = 1, InvalidParams = 1000, AccountNotFound = 1001, LinkedAccountAlreadyClaimed = 1012,
		AccountNotLinked = 1014, InvalidReceipt = 1021, ItemNotFound = 1040, InvalidVirtualCurrency = 1044, InsufficientFunds = 1050,
		NotAuthenticated = 1074, APINotEnabledForGameClientAccess = 1082, ServiceUnavailable = 1123, CloudScriptNotFound = 1217,
	}

	public class PlayFabError
	{
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;

		public string GenerateErrorReport()
		{
			string report = HttpCode + " " + Error + ": " + ErrorMessage;
			if (ErrorDetails != null)
				foreach (var kv in ErrorDetails) report += "\n" + kv.Key + ": " + string.Join(", ", kv.Value);
			return report;
		}
	}

	public static class PlayFabClientAPI
	{
		static void Call<TRequest, TResult>(TRequest request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, Func<TRequest, TResult> work)
		{
			// Answered in-process on a later frame. Only a StandInServer.Failure reaches
			// errorCallback; any other exception reaches neither callback, unlike the SDK, which
			// reports failed calls through errorCallback.
			Engine.Post(() =>
			{
				TResult result;
				try { result = work(request); }
				catch (StandInServer.Failure f)
				{
					Debug.Log("[PLAYFAB] " + typeof(TRequest).Name + " failed: " + f.Error.GenerateErrorReport());
					errorCallback?.Invoke(f.Error);
					return;
				}
				resultCallback?.Invoke(result);
			});
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.LoginWithCustomID);
		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.LoginWithFacebook);
		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetAccountInfo);
		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetTitleData);
		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetUserData);
		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.UpdateUserData);
		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.UpdatePlayerStatistics);
		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetPlayerStatistics);
		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetUserInventory);
		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, r => StandInServer.ModifyCurrency(r.VirtualCurrency, -r.Amount));
		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.AddUserVirtualCurrency);
		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.UpdateUserTitleDisplayName);
		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.UpdateAvatarUrl);
		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.LinkFacebookAccount);
		public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.UnlinkFacebookAccount);
		public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetPlayerProfile);
		public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetPlayerCombinedInfo);
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.ExecuteCloudScript);
		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.GetCatalogItems);
		public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.PurchaseItem);
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.ValidateGooglePlayPurchase);
		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.ValidateIOSReceipt);
		public static void RestoreIOSPurchases(RestoreIOSPurchasesRequest request, Action<RestoreIOSPurchasesResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.RestoreIOSPurchases);
		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, r => new GetLeaderboardResult { Leaderboard = StandInServer.Leaderboard(r.StatisticName, false, false, false, r.StartPosition, r.MaxResultsCount) });
		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, r => new GetLeaderboardAroundPlayerResult { Leaderboard = StandInServer.Leaderboard(r.StatisticName, true, false, false, 0, r.MaxResultsCount) });
		public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, r => new GetFriendLeaderboardAroundPlayerResult { Leaderboard = StandInServer.Leaderboard(r.StatisticName, true, true, r.IncludeFacebookFriends == true, 0, r.MaxResultsCount) });
		public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) => Call(request, resultCallback, errorCallback, StandInServer.AndroidDevicePushNotificationRegistration);
	}
}

// Stand-in for PlayFab's client request/result models (PlayFab.ClientModels) and the PlayFab.DataModels namespace: the types
// and fields the game sets and reads, as public fields like the SDK's.
using System;
using System.Collections.Generic;

namespace PlayFab.DataModels
{
	/// <summary>The game imports this namespace and uses nothing from it.</summary>
	public class EntityKey { public string Id; public string Type; }
}

namespace PlayFab.ClientModels
{
	public enum CloudScriptRevisionOption { Live, Latest, Specific }

	public class EmptyResult { }

	/// <summary>
	/// Like the other models here, holds only some of the SDK class's fields.
	/// </summary>
	public class LoginWithCustomIDRequest { public string TitleId; public bool? CreateAccount; public string CustomId; }
	public class LoginWithFacebookRequest { public string TitleId; public bool? CreateAccount; public string AccessToken; }
	public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

	public class GetAccountInfoRequest { }
	public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
	public class UserAccountInfo { public string PlayFabId; public UserCustomIdInfo CustomIdInfo; }
	public class UserCustomIdInfo { public string CustomId; }

	public class GetTitleDataRequest { public List<string> Keys; }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }

	public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
	public class UserDataRecord { public string Value; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
	public class UpdateUserDataResult { }

	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class StatisticValue { public string StatisticName; public int Value; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
	public class UpdatePlayerStatisticsResult { }
	public class GetPlayerStatisticsRequest { public List<string> StatisticNames; }
	public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }

	public class ItemInstance { public string ItemId; }
	public class GetUserInventoryRequest { }
	public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
	public class SubtractUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class ModifyUserVirtualCurrencyResult { public int Balance; public int BalanceChange; }

	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
	public class UpdateAvatarUrlRequest { public string ImageUrl; }

	public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
	public class LinkFacebookAccountResult { }
	public class UnlinkFacebookAccountRequest { }
	public class UnlinkFacebookAccountResult { }

	public class PlayerProfileViewConstraints { public bool ShowAvatarUrl; public bool ShowDisplayName; public bool ShowCreated; }
	public class ContactEmailInfoModel { public string EmailAddress; }
	public class PlayerProfileModel
	{
		public string PlayerId;
		public string DisplayName;
		public string AvatarUrl;
		public DateTime? Created;
		public List<ContactEmailInfoModel> ContactEmailAddresses;
	}
	public class GetPlayerProfileRequest { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }
	public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }

	/// <summary>
	/// Empty here; the SDK's class carries the recharge timing fields.
	/// </summary>
	public class VirtualCurrencyRechargeTime { }
	public class GetPlayerCombinedInfoRequestParams { public bool GetUserVirtualCurrency; }
	public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class GetPlayerCombinedInfoResultPayload
	{
		public Dictionary<string, int> UserVirtualCurrency;
		public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
	}
	public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

	public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public CloudScriptRevisionOption? RevisionSelection; }
	public class LogStatement { public string Level; public string Message; }
	public class ExecuteCloudScriptResult { public object FunctionResult; public List<LogStatement> Logs; }

	public class CatalogItem { public string ItemId; public string ItemClass; public string CustomData; public Dictionary<string, uint> VirtualCurrencyPrices; }
	public class GetCatalogItemsRequest { public string CatalogVersion; }
	public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
	public class PurchaseItemRequest { public string ItemId; public int Price; public string VirtualCurrency; }
	public class PurchaseItemResult { }

	public class ValidateGooglePlayPurchaseRequest { public string ReceiptJson; public string Signature; public string CurrencyCode; public uint? PurchasePrice; }
	public class ValidateGooglePlayPurchaseResult { }
	public class ValidateIOSReceiptRequest { public string ReceiptData; public string CurrencyCode; public int PurchasePrice; }
	public class ValidateIOSReceiptResult { }
	public class RestoreIOSPurchasesRequest { public string ReceiptData; }
	public class RestoreIOSPurchasesResult { }

	public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int StatValue; public int Position; public PlayerProfileModel Profile; }
	public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; public PlayerProfileViewConstraints ProfileConstraints; }
	public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetFriendLeaderboardAroundPlayerRequest { public string StatisticName; public bool? IncludeFacebookFriends; public int? MaxResultsCount; }
	public class GetFriendLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }

	public class AndroidDevicePushNotificationRegistrationRequest { public string DeviceToken; public bool? SendPushNotificationConfirmation; public string ConfirmationMessage; }
	public class AndroidDevicePushNotificationRegistrationResult { }
}

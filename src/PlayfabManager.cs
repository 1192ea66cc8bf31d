/*
 * Connects the game to the PlayFab backend: it logs the player in with a device-based custom ID or
 * a Facebook token, loads and saves profile, statistics, user data and title data, and handles
 * currency, the catalog, purchase receipt validation and bundle rewards. A single MonoBehaviour
 * instance, assigned in Awake, backs the static helpers, which read its PlayFabId and start
 * coroutines on it, so Awake must run before any of them. Every call is asynchronous: results are
 * written into PlayerData, DataManager and UI singletons, and flags such as isLoggedIn,
 * DataManager.isPlayerdataLoaded and flagOpenCrate mark progress for code that polls them.
 * Requests without their own error callback share PlayFabErrorHandler, and the review and
 * Facebook-link prompts are paced by UtilityTimes counters checked against the remote monetization
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SA.Facebook;
using Firebase.Analytics;

public class PlayfabManager : MonoBehaviour
{ 
    /// <summary>
    /// Fallback sprite returned wherever no profile image has been loaded for the player.
    /// </summary>
    [Header("DEFAULT DATA"), SerializeField]
    Sprite profileDefaultIcon;
    /// <summary>
    /// Returns the player's loaded profileImage through ProfileIcon, so a null image still yields
    /// the default sprite; before PlayerData exists it returns the default directly.
    /// </summary>
    public static Sprite PlayerProfileIcon { get { return PlayerData.Instance != null? ProfileIcon(PlayerData.Instance.profileImage) : ProfileDefaultIcon; } }
    /// <summary>
    /// These icon getters read through Instance, so they only work after Awake has assigned it.
    /// </summary>
    public static Sprite ProfileDefaultIcon { get { return Instance.profileDefaultIcon; } }
    [SerializeField]
    Sprite trophyIcon;
    public static Sprite TrophyIcon { get { return Instance.trophyIcon; } }

    [Header("PLAYFAB ACCOUNT DATA")]
    public string PlayFabId;
	public string TitleId { get { return KeyMaster.getPlayFabID; } }
	/// <summary>
	/// Set in Awake; the static methods in this class reach the live component and its coroutines
	/// through this field.
	/// </summary>
	public static PlayfabManager Instance = null;

    void Awake()
    {
		Instance = this;
        // The title id must be on PlayFabSettings before the first client API call, and Awake runs
        // ahead of any Start that could trigger a login.
        PlayFabSettings.TitleId = TitleId; // Playfab sdk title id
    }

	void Start()
	{
		// Clears the static name-update flag, stops any coroutine left on this component, then
		// loads the stored review flag so AppReviewed is correct before the first race ends.
		isCallingUpdateuserdataname = false;

		StopAllCoroutines();

		Reviewed();
	}

    [Header("CONNECTION")]
    public bool isLoggedIn = false;
    static bool isCallingUpdateuserdataname = false;

	#region Playfab API CALLS

    public enum ShowInterstizial
    {
        Rightaway,
        AfterReview
    }

    /// <summary>
    /// Every getter below indexes this dictionary directly, so it must exist and hold all nine keys
    /// before any getter is read, or the indexer throws.
    /// </summary>
    public static Dictionary<string, int> monetization;
    public const string MonInsterstitialFrequencyMulti = "interstitial_freq_multi", MonInsterstitialFrequencySingle = "interstitial_freq_single", 
        MonReviewAsks = "review_asks", MonReviewAskFrequency = "review_ask_freq", MonFbLinkFrequency = "fb_link_freq", MonFbLinkTimes = "fb_link_times", 
        MonInsterstitialStartSingle = "interstitial_start_after", SpinAndWinNormalActive = "spin_normal_active", SpinAndWinPremiumActive = "spin_premium_active";
    public static int AdInterstitialRacesMulti { get { return monetization[MonInsterstitialFrequencyMulti]; } }
    public static int AdInterstitialRacesSingle { get { return monetization[MonInsterstitialFrequencySingle]; } }
    public static int AdInsterstitialStartSingle { get { return monetization[MonInsterstitialStartSingle]; } }
    public static int ReviewAsks { get { return monetization[MonReviewAsks]; } }
    public static int ReviewAskFrequency { get { return monetization[MonReviewAskFrequency]; } }
    public static int FbLinkFrequency { get { return monetization[MonFbLinkFrequency]; } }
    public static int FbLinkTimes { get { return monetization[MonFbLinkTimes]; } }
    public static int SpinNormalActive { get { return monetization[SpinAndWinNormalActive]; } }
    public static int SpinPremiumActive { get { return monetization[SpinAndWinPremiumActive]; } }

    public void LoginAsGuest()
    {
        ExecuteLogin(string.Empty);
    }

    public void ExecuteLogin(string facebookToken = "")
    {
        Debug.Log("[PLAYFAB MANAGER] Login passo 1: get player id and create request.");
        // Uses the custom ID saved under PlayerId, or the device unique identifier when none is
        // saved; the ID is written back only after a successful login, and CreateAccount makes
        // PlayFab create an account for an unknown ID and flag it NewlyCreated.
        string playerId = PlayerPrefs.GetString($"PlayerId", SystemInfo.deviceUniqueIdentifier);
        var request = new LoginWithCustomIDRequest
        {
            TitleId = TitleId,
            CreateAccount = true,
            CustomId = playerId
        };
        Debug.Log("[PLAYFAB MANAGER] Login passo 2: calling Playfab API");
        PlayFabClientAPI.LoginWithCustomID(request, (result) =>{
            Debug.Log("[PLAYFAB MANAGER] Login passo 3: API Callback, got PlayFabID:" + result.PlayFabId);
            StartManager.StartLoadingScene();
            PlayerPrefs.SetString($"PlayerId", playerId);
            PlayFabId = result.PlayFabId;// store the PlayFabId
            PlayerData.Instance.PlayerId = PlayFabId;

            // A token arrives here only from the AccountNotFound branch of
            // ExecuteLoginWithFacebook: the new custom-ID account is linked to Facebook and the
            // method returns early, skipping the guest setup and the Google Play connect below,
            // while LinkFacebook sets isLoggedIn on success.
            if (!string.IsNullOrEmpty(facebookToken))
            {
                PlayfabManager.LinkFacebook(facebookToken);
                return;
            }
            else
            {
                // A new account gets the name "Guest-" plus its PlayFabId, caches that id under
                // PlayFabId and pushes the current local statistics so the server has a starting
                // set.
                if (result.NewlyCreated)
                {
                    Debug.Log("[PLAYFAB MANAGER] Logged in a new account");
                    PlayerData.Instance.name = "Guest-" + PlayFabId;
                    PlayfabManager.UpdatePlayerName(PlayerData.Instance.name);
                    PlayerPrefs.SetString("PlayFabId", PlayFabId);

                    PlayfabManager.SavePlayerStats(); //Add new player stats to server
                    isLoggedIn = true;

                    // The default helmet avatar is applied only for players not authenticated with
                    // Facebook, and only once the database is loaded.
                    if (!FacebookManager.IsAuntificated)
                    {
                        StartCoroutine(WaitDatabase(() =>
                        PlayerData.SetAvatarWithHelmet(Card.EquipDefault(), s =>
                        {
                            Debug.Log("[PLAYFAB MANAGER] Avatar helmet set.");
                            return;
                        })));
                    }
                }
                else
                {
                    Debug.Log("[PLAYFAB MANAGER] Logged in an existing account");
                    // For an existing account, the profile coroutine fills name, email and avatar
                    // and sets isLoggedIn from there.
                    GetPlayerProfile(); //Load user account info
                }
            }
            GlobalGooglePlayManager.instance.Connect();
        }, (error) =>{

            // Any login failure opens the connection-error popup, whose button runs
            // PopUpErrorHandler.OnConnectionErrorActionClick.
            PopUpHandler.ActivatePopup("lbl_title_error_connection", "lbl_message_error_connection", null, "lbl_button_error_connection", PopUpErrorHandler.OnConnectionErrorActionClick, string.Empty);
            Debug.LogError("[PLAYFAB MANAGER] Error logging in player with custom ID:\n" + error.ErrorMessage);
        });
    }

    /// <summary>
    /// The avatar bucket is title data, which loads only after login.
    /// </summary>
    IEnumerator WaitDatabase(System.Action action)
    {
        // Polls once per frame and runs the action exactly once, on the first frame the flag reads
        // true.
        while (!DataManager.Instance.isDatabaseLoaded)
            yield return null;
        action();
    }

    public void LoginWithFacebook(string facebookToken)
    {
        Debug.Log("[PLAYFAB MANAGER] loginWithfacebook");
        // Routed through Instance so the request is built by the live component even if this is
        // called on another reference.
        Instance.ExecuteLoginWithFacebook(facebookToken);
    }

    void ExecuteLoginWithFacebook(string facebookToken)
    {
        Debug.Log("[PLAYFAB MANAGER] Login passo 1: create facebook login request.");
        var request = new LoginWithFacebookRequest
        {
            TitleId = TitleId,
            CreateAccount = false,
            AccessToken = facebookToken
        };
        Debug.Log("[PLAYFAB MANAGER] Login passo 2: calling Playfab API " + TitleId);
        PlayFabClientAPI.LoginWithFacebook(request, (result) =>{
            Debug.Log("[PLAYFAB MANAGER] Login passo 3: API Callback, got PlayFabID:" + result.PlayFabId);
            StartManager.StartLoadingScene();
            PlayFabId = result.PlayFabId;
            PlayerData.Instance.PlayerId = PlayFabId;
            Debug.Log("[PLAYFAB MANAGER] Logged in an existing account");
            GetPlayerProfile();
            GlobalGooglePlayManager.instance.Connect();
            // Saves the account's custom ID under PlayerId, so a later guest login through
            // ExecuteLogin reaches this same PlayFab account instead of creating one for the
            // device identifier.
            LogAccountInfo(false, r =>
            {
                PlayerPrefs.SetString("PlayerId", r.AccountInfo.CustomIdInfo.CustomId);
            });
        }, (error) =>{
            Debug.LogError(error.ErrorMessage);
            // 503 and 504 are treated as connection trouble: the popup leads back to the login
            // choices and the Facebook session is kept.
            if (error.HttpCode == 503 || error.HttpCode == 504)
            {
                PopUpHandler.ActivatePopup("lbl_facebookconnectionerror_title", "lbl_facebookconnectionerrorplayfab_text", null, "lbl_facebookconnectionerror_btn", StartManager.ActivateLogins, string.Empty);
                Debug.Log("[PLAYFAB MANAGER] Error logging in player with Facebook:\n" + error.ErrorMessage);
            }
            else if (error.Error == PlayFabErrorCode.AccountNotFound)
            {
                Debug.Log("[PLAYFAB MANAGER] No Playfab account for this Facebook, creating new account...");
                ExecuteLogin(facebookToken);
            }
            else
            {
                // Any other error ends the Facebook session before offering the login choices
                // again.
                SA_FB.LogOut();
                PopUpHandler.ActivatePopup("lbl_facebookconnectionerror_title", "lbl_facebookconnectionerrorplayfab_text", null, "lbl_facebookconnectionerror_btn", StartManager.ActivateLogins, string.Empty);
                Debug.LogError("[PLAYFAB MANAGER] Error logging in player with facebook:\n" + error.ErrorMessage);
            }
        });
    }

    /// <summary>
    /// Logs the PlayFab id and custom ID, at error level when asError is set, then hands the full
    /// result to the callback; the error handler is empty, so on failure nothing is logged and the
    /// callback never runs.
    /// </summary>
    public static void LogAccountInfo(bool asError = false, System.Action<GetAccountInfoResult> callback = null)
    {
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), r =>
        {
            string info = "[PLAYFAB MANAGER] Info:\n" + r.AccountInfo.PlayFabId + "\n" + r.AccountInfo.CustomIdInfo.CustomId;
            if (asError)
                Debug.LogError(info);
            else
                Debug.Log(info);
            if (callback != null)
                callback(r);
        }, e => { });
    }

    /// <summary>
    /// Unlike LoadTitleDatas, the result dictionary is delivered through SendMessage to the
    /// DataManager method named callbackMethod; with an empty name the data is fetched but
    /// delivered nowhere.
    /// </summary>
    public void loadTitleDatas(List<string> key, string callbackMethod = "")
    {
        var request = new GetTitleDataRequest();
        request.Keys = key;
        PlayFabClientAPI.GetTitleData(request, (result) =>
        {
            Dictionary<string, string> data = result.Data;
            if (callbackMethod != string.Empty)
                DataManager.Instance.SendMessage(callbackMethod, data);
        }, PlayFabErrorHandler);
    }

    /// <summary>
    /// Wraps a single key in a list and defers to LoadTitleDatas.
    /// </summary>
    public void LoadTitleData(string key, System.Action<Dictionary<string, string>> callback)
    {
        List<string> keys = new List<string>();
        keys.Add(key);
        LoadTitleDatas(keys, callback);
    }

    /// <summary>
    /// The callback gets the Data dictionary exactly as returned; on failure only
    /// PlayFabErrorHandler runs and the callback is never called.
    /// </summary>
    public void LoadTitleDatas(List<string> key, System.Action<Dictionary<string, string>> callback)
    {
        var request = new GetTitleDataRequest();
        request.Keys = key;
        PlayFabClientAPI.GetTitleData(request, (result) =>
        {
            callback(result.Data);
        }, PlayFabErrorHandler);
    }

    /// <summary>
    /// Writes the SDK's generated error report to the log after two fixed lines.
    /// </summary>
    void OnLoginFailure(PlayFabError error)
    {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

	/// <summary>
	/// Shared retry budget for loadPlayerData and its InitializeNewUser reruns; it is never reset
	/// upward in this class.
	/// </summary>
	int loadPlayerDataTries = 15;
    /// <summary>
    /// Runs after the InitializeNewUser cloud script and loads the player data again, which uses up
    /// one more try.
    /// </summary>
    void inizializationComplete(ExecuteCloudScriptResult res)
	{
		loadPlayerData();//recupera i dati iniziali
	}

	#endregion

	#region INIT_AND_DATA_LOAD

	/// <summary>
	/// Reads four user data keys (profileImageUrl, races_won, arena_id, cards) and spreads them
	/// into PlayerData, DataManager and the card collection, retrying through the new-user cloud
	/// script while the data is empty.
	/// </summary>
	public void loadPlayerData()
	{

		List<string> data = new List<string>();
		data.Add("profileImageUrl");
        data.Add("races_won");
        data.Add("arena_id");
        data.Add("cards");

        var request = new GetUserDataRequest
		{
			PlayFabId = PlayFabId,
			Keys = data
		};
		PlayFabClientAPI.GetUserData(request, (result) => {

            // The counter drops before the check, so with 15 the first 14 responses are handled
            // and the 15th reaches the error popup; a new user whose data stays empty runs
            // InitializeNewUser up to 14 times.
            loadPlayerDataTries--;
            if (loadPlayerDataTries > 0)
            {
				if (result.Data == null || result.Data.Count == 0)
				{
					Debug.Log("No user data available");
					// A failed call loads again too, so the tries still run out into the error popup.
					PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "InitializeNewUser" }, inizializationComplete, error => loadPlayerData());
				}
				else
				{
                    // Zeroing the budget on success means any later call on this instance
                    // decrements to -1 and goes straight to the error branch instead of reloading.
                    loadPlayerDataTries = 0;
					if (result.Data.ContainsKey("profileImageUrl"))
					{
                        PlayerData.Instance.ProfileImageUrl = result.Data["profileImageUrl"].Value;
                    }

					if (result.Data.ContainsKey("races_won"))
					{
						// races_won is stored as a JSON array of strings and handed to DataManager
						// as a list.
						DataManager.Instance.parsePlayerRacesWon(JsonWrapper.DeserializeObject<List<string>>(result.Data["races_won"].Value));
					}

                    if (result.Data.ContainsKey("arena_id"))
                    {
                        PlayerData.Instance.arenaID = result.Data["arena_id"].Value;
                    }
                    else
                    {
                        // With no stored arena, the first arena's id is written to the server;
                        // PlayerData.arenaID is not assigned in this branch.
                        SavePlayerdata("arena_id", MultiplayerArenaData.first.id);
                    }

                    // Cards are rebuilt in order: starting cards from OwnedOnInit, then the
                    // default equip, then the saved cards, and finally the saved equip applied
                    // over the defaults through the ref argument.
                    List<Card> cardsOwned = Card.OwnedOnInit();
                    PlayerData.Instance.cardsEquip = Card.EquipDefault();
                    if (cardsOwned.Count > 0)
                    {
                        Card.Add(cardsOwned);
                    }
                    
                    JsonObject cards = null;
                    if (result.Data.ContainsKey("cards"))
                        cards = JsonWrapper.DeserializeObject<JsonObject>(result.Data["cards"].Value);
                    if (cards != null)
                    {
                        Card.Add(Card.ParseCards(cards));
                        Card.EquipOver(Card.ParseEquip(cards), ref PlayerData.Instance.cardsEquip);
                    }
                    // The cards key is written back only when the server had none or starting
                    // cards were granted, so those grants are persisted; otherwise the load writes
                    // nothing.
                    if (!result.Data.ContainsKey("cards") || cardsOwned.Count > 0)
                    {
                        SavePlayerdataCards();
                    }
                    
                    // Signals completion to any code waiting on DataManager.isPlayerdataLoaded;
                    // the early-return paths above never set it.
                    DataManager.Instance.isPlayerdataLoaded = true;
                }
            }
            else
            {
                Debug.LogError("[PLAYFAB MANAGER] BEWARE: loadPlayerData exceeded tries, no PlayerData  or 'profileImageUrl'.\nTODO: aumentare il numero di tentativi se questo errore non dovrebbe uscire.");

                // Reached once the try budget is used up, and also on any call made after a
                // successful load.
                PopUpHandler.ActivatePopup("lbl_title_error_connection", "lbl_message_error_connection", null, "lbl_button_error_connection", PopUpErrorHandler.OnConnectionErrorActionClick, string.Empty);
            }
		}, PlayFabErrorHandler);
	}

	/// <summary>
	/// Sends the whole dictionary as one user data update; success is only logged and failures go
	/// to the shared handler.
	/// </summary>
	public void saveNewPlayerData(Dictionary<string, string> data)
	{
		var request = new UpdateUserDataRequest
		{
			Data = data,
		};
		PlayFabClientAPI.UpdateUserData(request, (result) => {
			Debug.Log("Successfully updated user data");
		}, PlayFabErrorHandler);
	}

	/// <summary>
	/// Stores the entire achievement string under the single user data key "achievement".
	/// </summary>
	public void saveAchievemntData(string ACDataString)
	{


		var request = new UpdateUserDataRequest
		{
			Data = new Dictionary<string, string>() { { "achievement", ACDataString } }
		};

		PlayFabClientAPI.UpdateUserData(request, (result) => {

			Debug.Log("Successfully updated ACHIEVEMeNT");

		}, PlayFabErrorHandler);

	}

	/// <summary>
	/// Sends every entry of PlayerData.StatsPlayfab as a statistic update, so StatsPlayfab must be
	/// non-null when this runs.
	/// </summary>
	public static void SavePlayerStats()
	{
		var request = new UpdatePlayerStatisticsRequest
		{
            Statistics = new List<StatisticUpdate>()
		};
		foreach (var v in PlayerData.StatsPlayfab)
		{
			request.Statistics.Add(new StatisticUpdate() { StatisticName = v.Key, Value = v.Value });
		}
        Debug.Log("[PLAYFAB MANAGER] Saving player stats...");

        PlayFabClientAPI.UpdatePlayerStatistics(request, (results) => {
            Debug.Log("[PLAYFAB MANAGER] Player stats saved.");
        }, PlayFabErrorHandler);
	}

	/// <summary>
	/// Fetches the inventory and hands the result to LoadPlayerInventorySUCCESS, which logs when
	/// the inventory is null or empty.
	/// </summary>
	public void LoadPlayerInventory()
	{
		var request = new GetUserInventoryRequest();
		PlayFabClientAPI.GetUserInventory(request, LoadPlayerInventorySUCCESS, PlayFabErrorHandler);
	}

	public void LoadPlayerInventorySUCCESS(GetUserInventoryResult ress)
	{
		if (ress.Inventory == null || ress.Inventory.Count == 0)
		{
			Debug.Log("No user Inventory available");

		}
		else
		{

			foreach (var v in ress.Inventory)
			{
			}

		}



	}

	/// <summary>
	/// Replaces PlayerData.StatsPlayfab with a new dictionary before filling it, so a response with
	/// no statistics leaves the cache empty rather than unchanged.
	/// </summary>
	public void LoadPlayerStats()
	{
		var request = new GetPlayerStatisticsRequest();
		PlayFabClientAPI.GetPlayerStatistics(request, result => {
			PlayerData.StatsPlayfab = new Dictionary<string, int>();
			if (result.Statistics != null)
			{
				foreach (StatisticValue v in result.Statistics)
				{
					PlayerData.StatsPlayfab.Add(v.StatisticName, v.Value);
                    Debug.Log("[PLAYFAB MANAGER] Got Player statistic: " + v.StatisticName + " " + v.Value);
                }
			}
            else
            {
                Debug.Log("[PLAYFAB MANAGER] No user statistics available.");
            }
		}, PlayFabErrorHandler);
	}

    /// <summary>
    /// Requests one statistic and upserts only the first returned entry into StatsPlayfab, creating
    /// the cache if it is null; the callback gets the cached value, or noValue when the server
    /// returns none.
    /// </summary>
    public static void GetPlayerStats(string statName, System.Action<int> callback, int noValue = 0)
    {
        var request = new GetPlayerStatisticsRequest() { StatisticNames = new List<string>() { statName }, };
        PlayFabClientAPI.GetPlayerStatistics(request, result => {
            if (PlayerData.StatsPlayfab == null)
                PlayerData.StatsPlayfab = new Dictionary<string, int>();
            if (result.Statistics != null && result.Statistics.Count > 0)
            {
                if (PlayerData.StatsPlayfab.ContainsKey(result.Statistics[0].StatisticName))
                {
                    PlayerData.StatsPlayfab[result.Statistics[0].StatisticName] = result.Statistics[0].Value;
                }
                else
                {
                    PlayerData.StatsPlayfab.Add(result.Statistics[0].StatisticName, result.Statistics[0].Value);
                }
                Debug.Log("[PLAYFAB MANAGER] Got Player statistic: " + result.Statistics[0].StatisticName + " " + result.Statistics[0].Value);
                callback(PlayerData.StatsPlayfab[result.Statistics[0].StatisticName]);
			}
            else
            {
                Debug.Log("[PLAYFAB MANAGER] No user statistics available.");
                callback(noValue);
            }
        }, PlayFabErrorHandler);
    }
    
    
    /// <summary>
    /// Wraps one key and value in a dictionary for the overload below.
    /// </summary>
    public static void SavePlayerdata(string dataName, string dataString, System.Action callback = null)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add(dataName, dataString);
        SavePlayerdata(data, callback);
    }
    /// <summary>
    /// The callback runs only on success; on failure the shared handler hides the loading indicator
    /// and the callback is never called, so callers chained on it stop there.
    /// </summary>
    public static void SavePlayerdata(Dictionary<string, string> dic, System.Action callback = null)
    {
        Debug.Log("[playfab manager] savePlayerData:\n" + dic.Log(" : "));
        var request = new UpdateUserDataRequest
        {
            Data = dic
        };
        PlayFabClientAPI.UpdateUserData(request, (result) =>{
            Debug.Log("Successfully updated user data");
            if (callback != null)
                callback();
        }, 
        PlayFabErrorHandler);
    }
    /// <summary>
    /// Serializes every owned card, via OwnedCards(null), together with the current equip, and
    /// stores the result under the cards key.
    /// </summary>
    public static void SavePlayerdataCards(System.Action callback = null)
    {
        SavePlayerdata("cards", Card.Serialize(Card.OwnedCards(null), PlayerData.Instance.cardsEquip), callback);
    }
    public static void LoadUserData(string dataName, System.Action<string> callback)
    {
        LoadUserData(new List<string> { dataName }, new List<System.Action<string>> { callback });
    }
    /// <summary>
    /// callbacks is indexed in parallel with dataNames, so it needs at least as many entries, and
    /// each callback fires exactly once per successful response.
    /// </summary>
    public static void LoadUserData(List<string> dataNames, List<System.Action<string>> callbacks)
    {
        var request = new GetUserDataRequest()
        {
            PlayFabId = Instance.PlayFabId,
            Keys = dataNames
        };
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            for (int x = 0; x < dataNames.Count; ++x)
            {
                // An empty response and a missing key both pass an empty string, so callers cannot
                // tell an absent key from a stored empty value.
                if (result.Data == null || result.Data.Count == 0)
                {
                    Debug.Log("[PLAYFAB MANAGER] No user data '" + dataNames[x] + "' available");
                    callbacks[x](string.Empty);
                }
                else
                {
                    if (result.Data.ContainsKey(dataNames[x]))
                    {
                        callbacks[x](result.Data[dataNames[x]].Value);
                    }
                    else
                    {
                        Debug.Log("[PLAYFAB MANAGER] Got error getting user data '" + dataNames[x] + "'.");
                        callbacks[x](string.Empty);
                    }
                }
            }
        }, PlayFabErrorHandler);
	}

    /// <summary>
    /// Rebuilds cards the same way as loadPlayerData, but reads the owned list from the "ow" field
    /// of the stored object and never writes back to the server.
    /// </summary>
    public static void LoadPlayerdataCards(System.Action callback = null)
    {
        LoadUserData("cards", result =>
        {
            List<Card> cardsOwned = Card.OwnedOnInit();
            PlayerData.Instance.cardsEquip = Card.EquipDefault();
            if (cardsOwned.Count > 0)
            {
                Card.Add(cardsOwned);
            }
            JsonObject cards = null;
            if (!string.IsNullOrEmpty(result))
                cards = JsonWrapper.DeserializeObject<JsonObject>(result);
            if (cards != null)
            {
                Card.Add(JsonWrapper.DeserializeObject<List<Card>>(JsonObjectExtensions.KeyToString(cards, "ow", false)));
                Card.EquipOver(Card.ParseEquip(cards), ref PlayerData.Instance.cardsEquip);
            }
            if (callback != null)
                callback();
        });
    }

	/// <summary>
	/// Does nothing without a current Facebook user; otherwise the large picture URL goes to
	/// UpdatePlayerAvatar, which saves it on PlayFab.
	/// </summary>
	public static void SetAvatarFromFacebook()
	{
		if (SA_FB.CurrentUser != null)
		{
			SA_FB.CurrentUser.GetProfileURL(SA_FB_ProfileImageSize.large, UpdatePlayerAvatar);
		}
	}

	public static void SetNameFromFacebook()
	{
		if (SA_FB.CurrentUser != null)
		{
			UpdatePlayerName(SA_FB.CurrentUser.Name);
		}
	}

	/// <summary>
	/// Changes the PlayFab title display name; the top bar label is updated only after the server
	/// accepts it and only when BarraHandler exists.
	/// </summary>
	static void UpdatePlayerName(string name)
	{
		Debug.Log("[playfabmanager ] UpdateUserTitleDisplayName " + name);
		var request = new UpdateUserTitleDisplayNameRequest
		{
			DisplayName = name
		};

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (results) =>
		{
            Debug.Log("UpdateUserTitleDisplayName");
            if(BarraHandler.instance != null)
                BarraHandler.instance.nameLabel.text = name;
		}, PlayFabErrorHandler);
	}

	/// <summary>
	/// The local URL and sprite change only after the server accepts the new avatar URL; the sprite
	/// load falls back to the default icon, and a failure is only logged.
	/// </summary>
	static void UpdatePlayerAvatar(string imageUrl)
	{
		var request = new UpdateAvatarUrlRequest
		{
			ImageUrl = imageUrl
		};
		PlayFabClientAPI.UpdateAvatarUrl(request, (result) => {
			Debug.Log("Avatar image ok");

			PlayerData.Instance.ProfileImageUrl = imageUrl;

			UtilClass.LoadSpriteFromUrl(PlayerData.Instance.ProfileImageUrl, Instance, (avatar =>
			{
				PlayerData.Instance.profileImage = avatar;
				BarraHandler.SetProfileImg(avatar);
			}),
				ProfileDefaultIcon);
		}, (error) => {

			Debug.Log("Avatar image KO" + error.Error.ToString()+" "+error.ErrorMessage);
		});
	}

    /// <summary>
    /// Returns the given sprite, or the default icon when it is null.
    /// </summary>
    public static UnityEngine.Sprite ProfileIcon(UnityEngine.Sprite profileIcon)
    {
        return profileIcon ?? ProfileDefaultIcon;
    }

    static void GetPlayerProfile()
    {
        // Entry point for the static login paths: starts the profile coroutine on the live
        // instance.
        Instance.StartCoroutine(Instance.GetPlayerProfileCoroutine());
    }

    IEnumerator GetPlayerProfileCoroutine() //Get profile stuffs
    {
        // The profile result is written straight into PlayerData, so this waits frame by frame
        // until that singleton exists.
        while(PlayerData.Instance == null)
        {
            yield return null;
        }

        Debug.Log("[PLAYFAB MANAGER] Getting account info...");

        // ShowCreated is what makes Created present in the result; the Created.Value read below
        // depends on it.
        var request = new GetPlayerProfileRequest
        {
            PlayFabId = Instance.PlayFabId,
            ProfileConstraints = new PlayerProfileViewConstraints()
            {
                ShowAvatarUrl = true,
                ShowDisplayName = true,
                ShowCreated = true
            }
        };
        PlayFabClientAPI.GetPlayerProfile(request, (result) => {
            if (result.PlayerProfile != null)
            {
                Debug.Log("[PLAYFAB MANAGER] Got user INFO: " + result.PlayerProfile.DisplayName);
                PlayerData.Instance.PlayerId = PlayfabManager.Instance.PlayFabId;
                PlayerData.Instance.name = result.PlayerProfile.DisplayName;
                // Takes the first contact email, or an empty string when none is listed.
                PlayerData.Instance.email = result.PlayerProfile.ContactEmailAddresses != null && result.PlayerProfile.ContactEmailAddresses.Count > 0 ? result.PlayerProfile.ContactEmailAddresses[0].EmailAddress : string.Empty;
                PlayerData.Instance.createdDate = result.PlayerProfile.Created.Value;

                // Runs before the avatar branch so that blank or whitespace-only names are
                // replaced with a Guest name or the Facebook name.
                FixBlankName();
                // With no avatar URL the login counts as complete at once; for
                // Facebook-authenticated players the Facebook user info is fetched and passed to
                // FacebookManager.
                if (string.IsNullOrEmpty(result.PlayerProfile.AvatarUrl))
                {
                    Debug.Log("[PLAYFAB MANAGER] NO profile image.");
                    isLoggedIn = true;

                    if (FacebookManager.IsAuntificated)
                        SA_FB.GetLoggedInUserInfo(result2 => {
                            Debug.Log("[FACEBOOK MANAGER] " + result2.RawResult);
                            FacebookManager.Instance.OnUserDataLoaded(result2);
                        });

                    FacebookManager.IsUserInfoLoaded = true;
                }
                else
                {
                    Debug.Log("[PLAYFAB MANAGER] YES profile image: " + result.PlayerProfile.AvatarUrl);
                    PlayerData.Instance.ProfileImageUrl = result.PlayerProfile.AvatarUrl;
                    
                    // With an avatar URL, isLoggedIn and IsUserInfoLoaded are set only once the
                    // sprite load finishes, with the default icon as the fallback.
                    UtilClass.LoadSpriteFromUrl(PlayerData.Instance.ProfileImageUrl, this, (avatar =>
                    {
                        PlayerData.Instance.profileImage = avatar;
                        isLoggedIn = true;

                        FacebookManager.IsUserInfoLoaded = true;
                    }), ProfileDefaultIcon);
                }
            }
            else
            {
                Debug.Log("[PLAYFAB MANAGER] FATAL ERROR: No user info available");
            }
        }, PlayFabErrorHandler);
    }

	#endregion 

	#region FACEBOOK METHOD

	/// <summary>
	/// ForceLink stays false on normal calls; only FacebookLinkForce passes true, moving the
	/// Facebook identity onto the current PlayFab account.
	/// </summary>
	public static void LinkFacebook(string facebookToken, bool force = false)
	{
		var request = new LinkFacebookAccountRequest
		{
			AccessToken = facebookToken,
			ForceLink = force
		};

		PlayFabClientAPI.LinkFacebookAccount(request, (result) =>
		{

			Debug.Log("[PLAYFAB MANAGER] Link Facebook account success.");

            // On success the token is stored under FacebookToken, the linked user data is reloaded
            // and the session counts as logged in.
            PlayerPrefs.SetString("FacebookToken", facebookToken);
            FacebookManager.LoadLinkedUserData();
			Instance.isLoggedIn = true;

        }, (error) =>{

			// When the Facebook identity already belongs to another account, the popup offers two
			// choices: the first button force-links it here, the second saves the token and quits
			// the application.
			if(error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
			{
				Debug.Log("[PLAYFAB MANAGER] Facebook account already linked to another Playfab, asking user for replacement.");

				PopUpHandler.ActivatePopup("lbl_facebookrecovery_title", "lbl_facebookrecovery_text", null, "lbl_facebookrecovery_btn1", () => {
					FacebookLinkForce(facebookToken);
				}, "lbl_facebookrecovery_btn2", () => {
					FacebookAccountRecover(facebookToken);
				});
			}
			else
			{
				Debug.LogError("[PLAYFAB MANAGER] Error calling 'LinkFacebookAccount' in cloudscript:\n" + error.ErrorMessage);

				// Any other error shows the raw error message and, on OK, runs
				// FacebookManager.OnFacebookError.
				PopUpHandler.ActivatePopup("lbl_title_error_connection_facebook", error.ErrorMessage, null, "lbl_ok", () => {
					FacebookManager.OnFacebookError();
				});
			}
		});
	}

    /// <summary>
    /// Retries the link with force set; with an empty token it only logs.
    /// </summary>
    static void FacebookLinkForce(string facebookToken)
    {
        Debug.Log("[PLAYFAB MANAGER] Force link Facebook to this Playfab account.");
        if (!string.IsNullOrEmpty(facebookToken))
        {
            // Account already linked, replace with new Facebook link
            LinkFacebook(facebookToken, true);
        }
    }
    /// <summary>
    /// Saves the token under FacebookToken, then quits the application when the player confirms the
    /// popup.
    /// </summary>
    static void FacebookAccountRecover(string facebookToken)
    {
        PlayerPrefs.SetString("FacebookToken", facebookToken);
        Debug.Log("[PLAYFAB MANAGER] Reload, fb token set.");
        PopUpHandler.ActivatePopup("lbl_facebookrecpopup_title", "lbl_facebookrecpopup_text", null, "lbl_ok", () => Application.Quit());
    }

    /// <summary>
    /// On success the player reverts to a Guest name and an empty avatar, both locally and on the
    /// server; on either outcome the loading indicator is hidden and the callback runs, so callers
    /// always continue.
    /// </summary>
    public static void UnlinkFacebook(System.Action callback)
	{
        PlayFabClientAPI.UnlinkFacebookAccount(
            new UnlinkFacebookAccountRequest() { },
            result =>
            {
                Debug.Log("[PLAYFAB MANAGER] Unlink Facebook account success.");
                LoadingManager.Set(false);

                PlayerPrefs.SetString("FacebookToken", string.Empty);
                PlayerData.Instance.name = "Guest-" + Instance.PlayFabId;
                PlayfabManager.UpdatePlayerName(PlayerData.Instance.name);
                PlayerData.Instance.ProfileImageUrl = string.Empty;
                PlayfabManager.UpdatePlayerAvatar(string.Empty);

                callback?.Invoke();
            },
            error =>
            {
                Debug.LogError("[PLAYFAB MANAGER] Error calling 'LinkFacebookAccount' in cloudscript:\n" + error.ErrorMessage);
                LoadingManager.Set(false);
                callback?.Invoke();
            }
        );
    }

    #endregion

    #region CURRENCY

    /// <summary>
    /// Delegates the balance refresh to PlayerData.updateMoney.
    /// </summary>
    public void getUserCurrency()
    {
        PlayerData.updateMoney();
    }

    /// <summary>
    /// Zero or negative amounts never reach the server and count as success; otherwise the local
    /// balance is set from the server's returned Balance, and a zero BalanceChange runs
    /// callbackNoChange instead of callback.
    /// </summary>
    public static void SubtractCurrency(CurrencyType currency, int amount, System.Action callback = null, System.Action callbackNoChange = null)
    {
        if(amount <= 0)
        {
            if (callback != null)
                callback();
            return;
        }

        var request = new SubtractUserVirtualCurrencyRequest
        {
            VirtualCurrency = currency.ToString(),
            Amount = amount
        };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            PlayerData.UpdateLocalCurrency(currency, result.Balance);
            if (result.BalanceChange != 0)
            {
                if (callback != null)
                    callback();
            }
            else
            {
                if (callbackNoChange != null)
                    callbackNoChange();
            }

        }, PlayFabErrorHandler);
    }
    /// <summary>
    /// Converts the currency string with UtilClass before delegating to SubtractCurrency.
    /// </summary>
    public static void subtractCurrency(string currency, int amount, System.Action callback = null, System.Action callbackNoChange = null)
    {
        SubtractCurrency(UtilClass.GetCurrencyTypeFromString(currency), amount, callback, callbackNoChange);
    }

    /// <summary>
    /// Passes the currency code through unchanged; the result is ignored, and with the default
    /// amount of zero the request changes nothing.
    /// </summary>
    public static void addCurrency(string currency = "01", int ammount = 0)
    {
        var request = new AddUserVirtualCurrencyRequest
        {
            VirtualCurrency = currency,
            Amount = ammount
        };
        PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
            {
            },
            PlayFabErrorHandler);
    }

    /// <summary>
    /// Requests only the virtual currency part of the combined info, then hands over balances and
    /// recharge times as two dictionaries.
    /// </summary>
    public void GetPlayerCombinedInfo(System.Action<Dictionary<string, int>, Dictionary<string, VirtualCurrencyRechargeTime>> callback)
    {
        var request = new GetPlayerCombinedInfoRequest()
        {
            PlayFabId = PlayFabId,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) => 
        {
           //this is the information you are looking for
            callback(result.InfoResultPayload.UserVirtualCurrency,result.InfoResultPayload.UserVirtualCurrencyRechargeTimes);
        },
        PlayFabErrorHandler);
    }

    /// <summary>
    /// Both branches make the same call; the flag only decides whether the first call logs.
    /// </summary>
    public void checkServerTime(System.Action<int> callback)
    {
        if (!cloudcodeRequested)
        {
            Debug.Log("URL is set");
            cloudcodeRequested = true;
            callServerTime(callback);
        }
        else
        {
        	
        	callServerTime(callback);
        }
    }
    /// <summary>
    /// Shared by checkServerTime and checkServerTimeServer, so whichever runs first sets it for
    /// both.
    /// </summary>
    bool cloudcodeRequested = false;
    /// <summary>
    /// Runs the checkfreecoin cloud script and parses its result text as a float, then truncates
    /// toward zero, so "12.9" becomes 12; a failure never reaches the callback.
    /// </summary>
    public void callServerTime(System.Action<int> callBack)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "checkfreecoin"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log("SERVER TIME " + result.FunctionResult.ToString());
            callBack((int)float.Parse(result.FunctionResult.ToString()));

        }, PlayFabErrorHandler);


    }
    public void checkServerTimeServer(System.Action<int> callback)
    {
        if (!cloudcodeRequested)
        {
            Debug.Log("URL is set");
            cloudcodeRequested = true;
            callServerTimeserver(callback);
        }
        else
        {
            callServerTimeserver(callback);
        }

    }
    /// <summary>
    /// Same as callServerTime, but runs the checkfreecoinStart cloud script.
    /// </summary>
    public void callServerTimeserver(System.Action<int> callBack)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "checkfreecoinStart"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log("SERVER TIME " + result.FunctionResult.ToString());
            callBack((int)float.Parse(result.FunctionResult.ToString()));

        }, PlayFabErrorHandler);


    }

    #endregion

    #region CATALOG

    /// <summary>
    /// Reads the "allitem" catalog and joins the CustomData of every lootbox item into a single
    /// JSON array for DataManager.parseLootbox.
    /// </summary>
    public void GetCatalogItems()
    {

        var request = new GetCatalogItemsRequest();
        request.CatalogVersion = "allitem";

        PlayFabClientAPI.GetCatalogItems(request, result => {
            string lootbox = string.Empty;
            for (int x = 0; x < result.Catalog.Count; ++x)
            {
                if (result.Catalog[x].ItemClass == "bike")
                {
                    Dictionary<string, string> customdata = JsonWrapper.DeserializeObject<Dictionary<string, string>>(result.Catalog[x].CustomData);
                }
                if (result.Catalog[x].ItemClass == "lootbox")
                {
                    if (!string.IsNullOrEmpty(result.Catalog[x].CustomData))
                    {
                        lootbox += result.Catalog[x].CustomData + ",";
                    }
                }
            }
            // Drops the trailing comma and adds brackets: CustomData values {"a":1} and {"b":2}
            // build "{"a":1},{"b":2}," and parse as "[{"a":1},{"b":2}]".
            DataManager.parseLootbox("[" + lootbox.Remove(lootbox.Length - 1, 1) + "]");
            DataManager.Instance.isCatagolLoaded = true;


        }, PlayFabErrorHandler);

    }

    #endregion

    #region GAME VALIDATION
    /// <summary>
    /// The float price is cast to uint, which drops the fraction, so 4.99 becomes 4; the callback
    /// gets (true, "valid") or (false, the error message).
    /// </summary>
    public static void validateAndroidPurchase(string recepitJson, string signature, string currencyCode, float purchasePrice, System.Action<bool, string> OnValidateCallback)
	{
        Debug.Log("[VALIDATION] purchase validating " + recepitJson + " - - " + signature);
        uint price = (uint)purchasePrice;

        ValidateGooglePlayPurchaseRequest r = new ValidateGooglePlayPurchaseRequest();
		r.ReceiptJson = recepitJson;
		r.Signature = signature;
		r.CurrencyCode = currencyCode;
		r.PurchasePrice = price;


		PlayFabClientAPI.ValidateGooglePlayPurchase(r, result => {

			Debug.Log("[VALIDATION] purchase validated -  " );
            if (OnValidateCallback != null)
                OnValidateCallback(true, "valid");
		}, error =>
		{
            Debug.Log("[VALIDATION] Error validating the request - " + error.ErrorMessage);
            Debug.Log(" " + error.ErrorDetails);
            if (OnValidateCallback != null)
                OnValidateCallback(false, error.ErrorMessage);
        });
	}
    /// <summary>
    /// Same callback contract as the Android path, with an int price passed as is.
    /// </summary>
    public static void validateIOSPurchase(string recepitJson, string currencyCode, int purchasePrice, System.Action<bool, string> OnValidateCallback)
    {
        ValidateIOSReceiptRequest r = new ValidateIOSReceiptRequest();
        r.ReceiptData = recepitJson;
        r.CurrencyCode = currencyCode;
        r.PurchasePrice = purchasePrice;

        PlayFabClientAPI.ValidateIOSReceipt(r, result => {
        
            Debug.Log("[VALIDATION] purchase IOS validated - ");
            if (OnValidateCallback != null)
                OnValidateCallback(true, "valid");

        }, (error) => {

            Debug.Log("[VALIDATION] Error IOS validating the request - " + error.ErrorMessage);
            Debug.Log(" " + error.ErrorDetails);
            if (OnValidateCallback != null)
                OnValidateCallback(false, error.ErrorMessage);

        });

        
	}  

    void Reviewed()
    {
        // Any nonzero stored value counts as already reviewed.
        reviewed = PlayerPrefs.GetInt("reviewrequest", 0) != 0;
    }

    /// <summary>
    /// Seconds left before ReviewCoroutine may ask again; set to 600 each time its wait loop ends.
    /// </summary>
    static float rateTimer = 0;
    static bool reviewed = false;
    public static bool AppReviewed { get { return reviewed; } }

	/// <summary>
	/// Counts races toward the next review prompt; once the count reaches ReviewAskFrequency and no
	/// review has been given, the prompt opens, and the count is then stored, so if the refuse
	/// action runs after this write, its value replaces val.
	/// </summary>
	public static void AddRaceForReview()
    {
        int val = UtilityTimes.GetCounter("racesreview", 0);
        val++;
        if (!reviewed && val >= ReviewAskFrequency)
        {
            ReviewRequest();
        }
        UtilityTimes.SetCounter("racesreview", val);
    }

    IEnumerator ReviewCoroutine()
    {
        // Waits until loading is done, the MainMenu scene is active and rateTimer has run down;
        // each pass yields CoroutineOptimization.WaitSeconds60 and subtracts that frame's
        // Time.deltaTime.
        while (!StartManager.LoadingDONE || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu" || rateTimer > 0)
        {
            rateTimer -= Time.deltaTime;
            yield return CoroutineOptimization.WaitSeconds60;
        }
        rateTimer = 600;//10 minute
        if (reviewed)
            StopCoroutine(ReviewCoroutine());
        else
            ReviewRequest();
    }

    static void ReviewRequest()
    {
        // Stops asking once the refusal count reaches ReviewAsks; on the last allowed ask the
        // first button uses the btn3 label.
        if (UtilityTimes.GetCounter("racesreviewrefused", 0) >= ReviewAsks)
            return;

        PopUpHandler.ActivatePopup("lbl_reviewrequest_title_mx", "lbl_reviewrequest_text_mx", Resources.Load<Sprite>("Img/IconeGiocatore/Stars"), UtilityTimes.GetCounter("racesreviewrefused", 0) == ReviewAsks - 1? "lbl_reviewrequest_btn3" : "lbl_reviewrequest_btn1", () =>
        {
            UtilityTimes.SetCounterIncrement("racesreviewrefused", 1);
            // A refusal pushes the race counter below zero in proportion to the refusals: with a
            // frequency of 5 and one refusal it becomes -5, so 10 more races are needed, which
            // matches the log's 5 - -5.
            UtilityTimes.SetCounter("racesreview", -ReviewAskFrequency*UtilityTimes.GetCounter("racesreviewrefused", 0));// repeat after some more races
            if (UtilityTimes.GetCounter("racesreviewrefused", 0) < ReviewAsks)
                Debug.Log("[PLAYFAB MANAGER] Review refused, asking again in " + (ReviewAskFrequency - -ReviewAskFrequency*UtilityTimes.GetCounter("racesreviewrefused", 0)) + " races.");
            else
                Debug.Log("[PLAYFAB MANAGER] Review refused, never asking again.");
        }, "lbl_reviewrequest_btn2", () =>
        {
            // Accepting logs the event, opens the native review and persists the flag, so no
            // prompt appears again in later sessions.
            FirebaseAnalytics.LogEvent("review");
            NativeReviewRequest.RequestReview();
            PlayerPrefs.SetInt("reviewrequest", 1);
            reviewed = true;
        });
    }

    /// <summary>
    /// Counts races toward the link prompt only while not logged in to Facebook.
    /// </summary>
    public static void AddRaceFacebookLink()
    {
        if (SA_FB.IsLoggedIn)
            return;
        UtilityTimes.SetCounter("fblinkraces", UtilityTimes.GetCounter("fblinkraces", 0) + 1);
    }

    public static void FacebookLinkPopupCheck()
    {
        // Shows the link prompt only while not logged in, under the FbLinkTimes limit, and after
        // FbLinkFrequency races.
        if (!SA_FB.IsLoggedIn && UtilityTimes.GetCounter("fblinktimes", 0) < FbLinkTimes && UtilityTimes.GetCounter("fblinkraces", 0) >= FbLinkFrequency)
            FacebookLinkPopup();
    }
    
    static void FacebookLinkPopup()
    {
        // The shown count rises before the popup opens, so the showing that reaches FbLinkTimes
        // uses the "never" label; dismissing resets the race count to zero.
        UtilityTimes.SetCounter("fblinktimes", UtilityTimes.GetCounter("fblinktimes", 0) + 1);
        PopUpHandler.ActivatePopup("lbl_fblinkrequest_title", "lbl_fblinkrequest_text", null, UtilityTimes.GetCounter("fblinktimes", 0) == FbLinkTimes? "lbl_fblinkrequest_never" : "lbl_fblinkrequest_btn1", () =>
        {
            UtilityTimes.SetCounter("fblinkraces", 0);
        }, "lbl_fblinkrequest_btn2", () =>
        {
            FacebookLinkExecute();
        });
    }
    
    /// <summary>
    /// Subscribes OnLoginFb before starting the link, so the handler is in place when
    /// FacebookManager reports the user data change.
    /// </summary>
    public static void FacebookLinkExecute()
    {
        LoadingManager.Set(true);
        FacebookManager.OnUserDataChanged += OnLoginFb;
        FacebookManager.LinkWithFacebook();
    }

    public static void OnLoginFb()
    {
        Debug.Log("[PLAYFAB MANAGER] Login Facebook");

        // Unsubscribes itself so the bar update runs once per FacebookLinkExecute.
        FacebookManager.OnUserDataChanged -= OnLoginFb;

        Debug.Log("SET PROFILE IMAGE '" + PlayerData.Instance.profileImage.name + "' for user name -> " + PlayerData.Instance.name);

        BarraHandler.SetProfileName(PlayerData.Instance.name);
        BarraHandler.SetProfileImg(PlayerData.Instance.profileImage);
    }

    #endregion

    #region BUNDLES

    /// <summary>
    /// Loads the list of bought bundles before opening; the analytics purchase event is logged
    /// right away, without waiting for that load.
    /// </summary>
    public static void BundleBuy(BundlePack bundle)
    {
        LoadingManager.Set(true);
        LoadUserData("bundlepacks_bought", data => {
            BundleOpen(bundle, data);
            LoadingManager.Set(false);
        });

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, new Parameter[] {
            new Parameter(FirebaseAnalytics.ParameterItemId, bundle.id)
        });
    }

    public static void BundleOpen(BundlePack bundle, string data)
    {
        BundlePackBoughtPanel.Set(bundle, delegate
        {
            // The reward coroutine starts only when the bought panel's action fires, and runs on
            // Instance.
            Instance.StartCoroutine(Instance.BundleOpenCoroutine(bundle, data));
        });
    }
    /// <summary>
    /// Gate shared by the bundle coroutine and OpenBundleLootbox: set true while a cloud script
    /// call or lootbox opening is in progress, and polled until it is cleared.
    /// </summary>
    public static bool flagOpenCrate = false;
    IEnumerator BundleOpenCoroutine(BundlePack bundle, string data)
    {
        flagOpenCrate = true;

        // Captures the owned cards and equip before any reward is applied, and sends them as cd to
        // the cloud script.
        string cardPlayerdata = Card.Serialize(Card.OwnedCards(null), PlayerData.Instance.cardsEquip);

        int coins = 0, gems = 0, booster = 0;
        for (int x = 0; x < bundle.itemsReward.Count; ++x)
        {
            // Sums the rewards by code, C1 into coins, C2 into gems and BO into booster, so
            // repeated entries add up; other codes are skipped here.
            switch (bundle.itemsReward[x].c)
            {
                case "C1":
                    coins += int.Parse(bundle.itemsReward[x].d);
                    break;
                case "C2":
                    gems += int.Parse(bundle.itemsReward[x].d);
                    break;
                case "BO":
                    booster += int.Parse(bundle.itemsReward[x].d);
                    break;
            }
        }

        Debug.Log("[BUNDLE OPEN] 'CardsMaxLvl' gives player " +coins+ " C1, " + gems + " C2, " + booster + " BO, and saves playerdata:\n" + cardPlayerdata);
        LoadingManager.Set(true);
        // Passes the totals and the serialized cards to the latest CardsMaxLvl revision; both
        // callbacks clear flagOpenCrate, so the wait below ends on either outcome.
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "CardsMaxLvl",
            FunctionParameter = new {c1 = coins, c2 = gems, bo = booster, cd = cardPlayerdata},
            RevisionSelection = CloudScriptRevisionOption.Latest
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            result =>
            {
                PlayerData.updateMoney();
                flagOpenCrate = false;
                LoadingManager.Set(false);
            },
            error =>
            {
                Debug.LogError("Error calling CardsMaxLvl in Cloud Script:\n" + error.ErrorMessage);
                flagOpenCrate = false;
                LoadingManager.Set(false);
            }
        );

        while (flagOpenCrate)
            yield return null;

        for (int x = 0; x < bundle.itemsReward.Count; ++x)
        {
            // Any reward code that is also a lootbox id opens that lootbox; each opening sets
            // flagOpenCrate again.
            if(LootboxData.objectList.ContainsKey(bundle.itemsReward[x].c))
            {
                Debug.Log("[PLAYFAB MANAGER] Queueing lootbox open " + bundle.itemsReward[x].c);
                OpenBundleLootbox(bundle.itemsReward[x].c);
            }
        }
        // Records the id as "#id" unless already present: with data "#a#b", id b is caught by
        // EndsWith and id a by Contains "#a#".
        if (!data.Contains("#" + bundle.id + "#") && !data.EndsWith("#" + bundle.id))
            SavePlayerdata("bundlepacks_bought", data + "#" + bundle.id);
        while (flagOpenCrate)
            yield return null;

        // Marks the bundle as bought, drops it from the offers unless repeatable, resets the shown
        // index when bundles remain, and refreshes the shop if it is open.
        BundlePackHandler.Instance.packsBought.Add(bundle.id);
        if (!bundle.repeatable)
            BundlePackHandler.Instance.packIds.Remove(bundle.id);
        if (BundlePackHandler.BundlesAvailable)
            BundlePackHandler.Instance.curPackIdIndex = 0;
        
        if (ShopHandler.instance != null)
            ShopHandler.instance.InitBundles();

        PlayerData.updateMoney();
    }
    

    public void OpenBundleLootbox(string lootboxId)
    {
        flagOpenCrate = true;

        Debug.Log("[PLAYFAB MANAGER] Open lootbox " + lootboxId);
        LootboxHandler.OpenLootbox(lootboxId, LootboxHandler.Loot(lootboxId), null, () =>
        {
            flagOpenCrate = false;
            Debug.Log("[PLAYFAB MANAGER] Lootbox " + lootboxId + " open FINISH.");
        });
    }

    #endregion

    #region Error Messages
    // OnPlayFabError is the default error event handler unless a more specific event handler is specified
    static void PlayFabErrorHandler(PlayFabError Error)
    {
        // On 503 or 504 the connection handler is subscribed and the connection error shown; every
        // error is logged and hides the loading indicator, so pending spinners close even when no
        // callback follows.
        if (Error.HttpCode == 503 || Error.HttpCode == 504)
        {
            PopUpErrorHandler.onErrorActionClick += PopUpErrorHandler.OnConnectionErrorActionClick;
            PopUpErrorHandler.instance.ShowErrorMessage("lbl_title_error_connection", "lbl_message_error_connection", "lbl_button_error_connection");
        }
        Debug.LogError("Got error retrieving user data:\n" + Error.ErrorMessage);

        LoadingManager.Set(false);
    }
    #endregion
    
    public static void FixBlankName()
    {
        // Empty and whitespace-only names both count as blank.
        if(string.IsNullOrEmpty(PlayerData.Instance.name) || string.IsNullOrEmpty(PlayerData.Instance.name.Trim()))
        {
            if (FacebookManager.IsAuntificated)
            {
                // Facebook-authenticated players get their Facebook name once the linked data
                // loads; everyone else gets "Guest-" plus the PlayFabId, saved to the server.
                FacebookManager.LoadLinkedUserData(FixBlankNameFacebook);
            }
            else
            {
                PlayerData.Instance.name = "Guest-" + Instance.PlayFabId;
                UpdatePlayerName(PlayerData.Instance.name);
            }
        }
    }

    /// <summary>
    /// Ignores the result and copies the current Facebook user's name, which does nothing when no
    /// Facebook user is set.
    /// </summary>
    public static void FixBlankNameFacebook(SA_FB_Result result)
    {
        Debug.LogError("3");
        SetNameFromFacebook();
    }
}

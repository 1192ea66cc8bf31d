/*
 * Holds the signed-in player's profile, currency balances and PlayFab statistics as one live
 * instance plus static state. The constructor makes the newest PlayerData the Instance that every
 * static member reads. Balances are kept locally and kept in step with PlayFab: UseMoney deducts
 * locally and then asks PlayfabManager to subtract, UseCurrency sets whatever balance a cloud
 * script returns, and inventory fetches overwrite all balances through UpdateCurrency, which then
 * fires onUpdateMoney. Statistics live in the static StatsPlayfab dictionary. Level math maps xp
 * to a level through PlayerLevelData.objectList.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
	public static PlayerData Instance;
	
	public List<string> racesWon = new List<string>();
	public const string statsPlayfab_FF = "st_front_flip";
	public const string statsPlayfab_BF = "st_back_flip";
	public const string statsPlayfab_TW = "st_time_wheelie";

	public DateTime createdDate = DateTime.MinValue;
	
	[SerializeField]
	private string playerId = string.Empty;

	public string ProfileImageUrl = string.Empty;
	public string email = string.Empty;
	public string name = string.Empty;
	public string credits = string.Empty;
	public string arenaID = string.Empty;
	public Sprite profileImage;
	public List<string> Player = new List<string> ();
	
	/// <summary>
	/// The setter pushes the value to GuiAutoupdatedText so on-screen text follows it; writing
	/// playerId directly skips that update.
	/// </summary>
	public string PlayerId {
		get { return playerId; }
		set { playerId = value; GuiAutoupdatedText.Set(GuiAutoupdatedText.TextType.PlayfabId, playerId); }
	}
	
	/// <summary>
	/// As with PlayerId, only the property updates the on-screen name; FacebookManager writes
	/// through it.
	/// </summary>
	public string Name {
		get { return name; }
		set { name = value; GuiAutoupdatedText.Set(GuiAutoupdatedText.TextType.PlayfabName, name); }
	}

	/// <summary>
	/// These five fields back CurrencyType C1, C2, SW, SP and BO in every currency switch below.
	/// </summary>
	public int curr1;
	public int curr2;
	public int sw;
	public int sp;
	public int bo;
	
	public static int enMax;
	public static float enTimer;
	
	public static MultiplayerArenaData Arena {
		get {
			// An arenaID that is not a key in objectList, empty included, falls back to
			// MultiplayerArenaData.first.
			return MultiplayerArenaData.objectList.ContainsKey(Instance.arenaID) ? MultiplayerArenaData.objectList[Instance.arenaID] : MultiplayerArenaData.first;
		}
	}
	
	public static  int Level { get { return XpToLevel(Xp);} }
	public static  int Xp {
		get {
			// Reading a missing key inserts it with 0 through InitStatistic, so a read grows
			// StatsPlayfab.
			return StatsPlayfab.ContainsKey("xp") ? StatsPlayfab["xp"] : InitStatistic("xp", 0);
		}
		set
		{
			if (StatsPlayfab.ContainsKey("xp")){
				// Clamped so xp never goes negative; for example, -5 is stored as 0.
				StatsPlayfab["xp"] = Mathf.Clamp(value, 0, int.MaxValue);
			}else{
				InitStatistic("xp", Mathf.Clamp(value, 0, int.MaxValue));
			}
		}
	}
	
	public static  int Trophies {
		get {
			return StatsPlayfab.ContainsKey("trophies") ? StatsPlayfab["trophies"] : InitStatistic("trophies", 0);
		}
		set
		{
			if (StatsPlayfab.ContainsKey("trophies")){
				StatsPlayfab["trophies"] = Mathf.Clamp(value, 0, int.MaxValue);
			}else{
				InitStatistic("trophies", Mathf.Clamp(value, 0, int.MaxValue));
			}
		}
	}
	public static int CareerRacesWon {
		get {
			// Read only, and it inserts the key with 0 on the first read, as Xp does.
			return StatsPlayfab.ContainsKey("career_races_won") ? StatsPlayfab["career_races_won"] : InitStatistic("career_races_won", 0);
		}
	}
	
	public static int MainCareerRacesWon {
		get {
			return StatsPlayfab.ContainsKey("main_career_races_won") ? StatsPlayfab["main_career_races_won"] : InitStatistic("main_career_races_won", 0);
		}
	}

	public static int CurrentMainRaceWon {
		get {
			return StatsPlayfab.ContainsKey("main_career_current_races_won") ? StatsPlayfab["main_career_current_races_won"] : InitStatistic("main_career_current_races_won", 0);
		}
	}
	
	public static  int careerVictory
	{
		get {
			// These counters come from device PlayerPrefs, not from StatsPlayfab, and read 0 when
			// the key was never saved.
			return PlayerPrefs.GetInt("careerVictory",0);
		}
	}

	public static  int multyVictory
	{
		get {
			return PlayerPrefs.GetInt("multyVictory",0);
		}
	}

	public static  int multyVictoryCons
	{
		get {
			return PlayerPrefs.GetInt("multyVictoryCons",0);
		}
	}
	
	public static  int openCrates
	{
		get {
			return PlayerPrefs.GetInt("openCrates",0);
		}
	}

	public static int SkinsUnlock
	{
		get {
			return Card.OwnedCards(new[] { "or" }).Count;
		}
	}
	
	public static int TotalCardsUnlocked
	{
		get {
			return Card.OwnedCards().Count;
		}
	}
	
	#region Money
	public static int OwnedMoney(CurrencyType currencyType)
	{
		switch (currencyType) {
		case CurrencyType.C1:  return Instance.curr1;
		case CurrencyType.C2:  return Instance.curr2;
		case CurrencyType.SW:  return Instance.sw;
		case CurrencyType.SP:  return Instance.sp;
		case CurrencyType.BO:  return Instance.bo;
		// An unknown currency type reads as owning nothing.
		default: return 0;
		}
	}
	
	public static bool HasMoney(CurrencyType currencyType, int quantity)
	{
		return OwnedMoney(currencyType) >= quantity;
	}
	
	public static int MissingMoney(CurrencyType currencyType, int quantityNeeded)
	{
		// The result is negative when the player has more than needed; for example, needing 50
		// with 80 owned gives -30. An unknown type returns the full quantity.
		switch (currencyType) {
		case CurrencyType.C1:  return quantityNeeded - Instance.curr1;
		case CurrencyType.C2:  return quantityNeeded - Instance.curr2;
		case CurrencyType.SW:  return quantityNeeded - Instance.sw;
		case CurrencyType.SP:  return quantityNeeded - Instance.sp;
		case CurrencyType.BO:  return quantityNeeded - Instance.bo;
		default: return quantityNeeded;
		}
	}
	
	/// <summary>
	/// Overwrites the local value without raising onUpdateMoney and without contacting PlayFab.
	/// </summary>
	public static void UpdateLocalCurrency(CurrencyType currencyType, int quantity)
	{
		switch (currencyType) {
		case CurrencyType.C1:  Instance.curr1 = quantity; break;
		case CurrencyType.C2:  Instance.curr2 = quantity; break;
		case CurrencyType.SW:  Instance.sw = quantity; break;
		case CurrencyType.SP:  Instance.sp = quantity; break;
		case CurrencyType.BO:  Instance.bo = quantity; break;
		default: return;
		}
	}
	
	/// <summary>
	/// The server decides the outcome. FunctionResult is parsed as a JSON array whose first element
	/// is an object holding "Balance", and that balance replaces the local value.
	/// </summary>
	public static void UseCurrency(int amount, CurrencyType currency, string eventName, Action moneyUsed = null, Action moneyNotUsed = null)
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
		                                    {
			FunctionName = "useCurrencies",
			FunctionParameter = new {currency = currency.ToString(), value = amount, eventName = eventName}
		}, (ExecuteCloudScriptResult result)=>{
			result.LogResultLogs("[PLAYER DATA]");
			var output = JsonWrapper.DeserializeObject<JsonObject>(JsonWrapper.DeserializeObject<JsonArray>(result.FunctionResult.ToString())[0].ToString());
			UpdateLocalCurrency(currency, output.KeyToInt("Balance", false));
			if (moneyUsed != null)
				moneyUsed();
		}, (PlayFabError error) => {
			Debug.LogError("Error calling useCurrencies in could script:\n"+error.ErrorMessage);
			if (moneyNotUsed != null)
				moneyNotUsed();
		}, null);
	}
	
	/// <summary>
	/// Checks and decrements the local balance before the server call, so the result only means the
	/// request was sent. For example, with curr1 at 100 and an amount of 30, curr1 becomes 70 and
	/// SubtractCurrency(C1, 30) runs. With too little money it returns false and calls neither
	/// callback.
	/// </summary>
	public static bool UseMoney(int amount, CurrencyType currency, Action moneyUsed, Action moneyNotUsed)
	{
		switch (currency) {
		case CurrencyType.C1:  if (Instance.curr1 >= amount) { Instance.curr1 -= amount; PlayfabManager.SubtractCurrency(currency, amount,moneyUsed,moneyNotUsed); return true; } else { return false; }
		case CurrencyType.C2:  if (Instance.curr2 >= amount) { Instance.curr2 -= amount; PlayfabManager.SubtractCurrency(currency, amount,moneyUsed,moneyNotUsed); return true;  } else { return false; }
		case CurrencyType.SW:  if (Instance.sw >= amount) { Instance.sw -= amount; PlayfabManager.SubtractCurrency(currency, amount,moneyUsed,moneyNotUsed); return true;  } else { return false; }
		case CurrencyType.SP:  if (Instance.sp >= amount) { Instance.sp -= amount; PlayfabManager.SubtractCurrency(currency, amount,moneyUsed,moneyNotUsed); return true;  } else { return false; }
		case CurrencyType.BO:  if (Instance.bo >= amount) { Instance.bo -= amount; PlayfabManager.SubtractCurrency(currency, amount,moneyUsed,moneyNotUsed); return true;  } else { return false; }
		default: return false;
		}
	}
	
	public static void addMoney(int ammount, CurrencyType _curr, string itemType = "none", string itemId = "")
	{
		// Only C1 and C2 change locally; any other type is still sent to PlayFab by name.
		switch (_curr) {
		case CurrencyType.C1:  Instance.curr1 +=ammount; break;
		case CurrencyType.C2:  Instance.curr2 +=ammount; break;
		default: break;
	    
		}
		PlayfabManager.addCurrency(_curr.ToString(), ammount);
	}
	
	public static void updateMoney()
	{
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(),PlayerData.OnGetUserInventoryRequest, PlayerData.OnPlayFabInventoryError, null, null);
	}
	#endregion
	
	public static void updateInventory()
	{
		InventoryReady = false;
		// Unlike updateMoney, this clears InventoryReady so callers can wait for the fetch to
		// finish.
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(),PlayerData.OnGetUserInventoryRequest, PlayerData.OnPlayFabInventoryError, null, null);
	}

	public static void OnGetUserInventoryRequest(GetUserInventoryResult result)
	{
		UpdateCurrency(result.VirtualCurrency);
		InventoryReady = true;
	}

	public static void UpdateCurrency(Dictionary<string,int> currencies)
	{
		// "C1" and "C2" are indexed here before any ContainsKey check, so both keys must be
		// present. Coins drop only when the HUD exists and the balance has risen, capped at 30;
		// for example, 100 to 150 drops 30.
		if (BarraHandler.instance != null && Instance.curr1 < currencies["C1"])
			FxManager.DropCoinsC1(Mathf.Clamp(currencies["C1"] - Instance.curr1,0,30));
		if (BarraHandler.instance != null && Instance.curr2 < currencies["C2"])
			FxManager.DropCoinsC2(Mathf.Clamp(currencies["C2"] - Instance.curr2,0,30));
			
		if (currencies.ContainsKey("C1"))
			Instance.curr1 = currencies["C1"];
	
		if (currencies.ContainsKey("C2"))
			Instance.curr2 = currencies["C2"];

		if (currencies.ContainsKey("SW"))
			Instance.sw = currencies["SW"];

		if (currencies.ContainsKey("SP"))
			Instance.sp = currencies["SP"];

		if (currencies.ContainsKey("BO"))
			Instance.bo = currencies["BO"];

		// Raised after every balance has been written.
		if (onUpdateMoney != null)
			onUpdateMoney();
	}
	
	public static Action onUpdateMoney;
	
	/// <summary>
	/// Errors are only logged, so after updateInventory, InventoryReady stays false.
	/// </summary>
	public static void OnPlayFabInventoryError(PlayFabError result)
	{
		Debug.Log("ERROR");
	}
	
	public static void SetAvatarWithHelmet (Dictionary<string,string> equip, Action<Sprite> callback)
	{
		// The URL is built from the avatar bucket and the equipped helmet id;
		// GoogleCloudCredetials.avatar must already be set.
		string avatarUrl = string.Format("https://storage.googleapis.com/{0}/av_", GoogleCloudCredetials.avatar.bucket) + Card.GetHelmetEquip(equip)+".jpg";
		
		PlayFab.ClientModels.UpdateAvatarUrlRequest updateReq = new PlayFab.ClientModels.UpdateAvatarUrlRequest();
		updateReq.ImageUrl = avatarUrl;
		
		PlayFabClientAPI.UpdateAvatarUrl(updateReq, (PlayFab.ClientModels.EmptyResult result) => {
			Debug.Log("[PLAYER DATA] Avatar url UPDATED, downloading sprite.");
			// The URL is stored locally only after the backend accepts it. On failure nothing
			// changes and the callback gets no sprite.
			Instance.ProfileImageUrl = avatarUrl;
			UtilClass.LoadSpriteFromUrl( avatarUrl, PlayfabManager.Instance, (Sprite s) => {
				Debug.Log("[PLAYER DATA] Sprite downloaded.");
				Instance.profileImage = s;
				if(BarraHandler.instance)
					BarraHandler.instance.profileImage.sprite = s;
				callback(s);
			});
		}, (PlayFab.PlayFabError error) => {
			callback(null);
		});
	}

	public PlayerData()
	{
		// Each new PlayerData replaces Instance, which all the static members read.
		Instance = this;
	}
	
	public Dictionary<string,string> cardsEquip;
	
	#region Level and XP
	/// <summary>
	/// Keys are statistic names; the xp, trophies and career properties add their own key on first
	/// read.
	/// </summary>
	public static Dictionary<string, int> StatsPlayfab = new Dictionary<string, int>();
	public static bool InventoryReady = false;
	/// <summary>
	/// For example, with a table of xp 0, 100 and 250 for levels 1, 2 and 3, an xp of 120 stops at
	/// i=1 and returns 2, and 300 reaches the last entry and returns 3. An empty table returns 1.
	/// </summary>
	public static int XpToLevel(int xp)
	{
		for (int i=0; i< PlayerLevelData.objectList.Count;i++){
			// Se il prossimo livello non esiste...
			// oppure...
			// se l'xp inserita è maggiore o uguale al limite di questo livello E è minore del limite del livello superiore.
			if ((i+1 >= PlayerLevelData.objectList.Count) || (xp >= PlayerLevelData.objectList[i].xp && xp < PlayerLevelData.objectList[i+1].xp))
				return PlayerLevelData.objectList[i].lvl;
		}
		return 1;
	}
	
	public static int LvlXpBase(int xp)
	{
		// Uses index level-1 as that level's own threshold, which assumes that entry i holds lvl
		// i+1. For example, level 2 reads objectList[1], which is 100. Level 1 gives 0.
		return XpToLevel(xp) - 1 > 0 ? PlayerLevelData.objectList[XpToLevel(xp) - 1].xp : 0;
	}
	
	/// <summary>
	/// Below the top, index level holds the next level's threshold; for example, level 2 gives 250.
	/// </summary>
	public static int LvlXpNext(int xp)
	{
		// At the top level, the current xp is returned, so the progress bar reads as full.
		return  XpToLevel(xp) < PlayerLevelData.objectList.Count ? PlayerLevelData.objectList[XpToLevel(xp)].xp : xp;
	}
	
	public static int XpMax()
	{
		// The last entry's threshold; throws when the table is empty.
		return  PlayerLevelData.objectList[PlayerLevelData.objectList.Count - 1].xp;
	}
	
	public static int XpForLEvelUp()
	{
		return LvlXpNext(Xp);
	}
	
	public static int XpGained(int stato)
	{
		int xp = 0;
		
		return xp;
	}
	
	public static Vector2 LevelUpReward()
	{
		// Index Level, with lvl equal to index+1, is the entry for the next level up; for example,
		// level 2 reads the level-3 rewards. x is coins and y is bucks.
		return new Vector2 ( PlayerLevelData.objectList[Level].rewCoin, PlayerLevelData.objectList[Level].rewBucks );
	}
	#endregion
	
	#region Stats
	public static int InitStatistic(string statName, int value)
	{
		// Dictionary.Add throws on a duplicate key, so callers check ContainsKey first.
		StatsPlayfab.Add(statName, value);
		return value;
	}
	
	/// <summary>
	/// Inserts or overwrites the value; unlike Xp, it does not clamp it.
	/// </summary>
	public static int SetStatistic(string statName, int value)
	{
		if (StatsPlayfab.ContainsKey(statName)){
			StatsPlayfab[statName] = value;
		}else{
			InitStatistic(statName,value);
		}
		return value;
	}
	#endregion

	#region Common methods

	/// <summary>
	/// Unlike the stat properties, a missing key returns defaultValue without being inserted.
	/// </summary>
	public static int GetStatPlayfab(string key, int defaultValue = 0)
	{
		if (StatsPlayfab.ContainsKey(key))
			return StatsPlayfab[key];
		else
			return defaultValue;
	}
	#endregion
}

/// <summary>
/// One row of the level table. The level math above expects rows in ascending xp order, with lvl
/// equal to the index plus 1.
/// </summary>
public class PlayerLevelData
{
	public int lvl;//level
	public int xp; //xp required to level up
	public int rewBucks; //amount of bucks to be given at level up
	public int rewCoin; //amount of coin to be given at level up
	public string rewloot; //reward loot to be given at level up
	
	/// <summary>
	/// Null until assigned; every level method in PlayerData indexes it.
	/// </summary>
	public static List<PlayerLevelData> objectList; // the list of items
	
	public PlayerLevelData()
	{
		lvl = 1;
		xp = 0;
		rewBucks = 0;
		rewCoin = 0;
		rewloot = string.Empty;
	}
}

/*
 * Loads the game's configuration and the player's account data from PlayFab at startup, and turns
 * each JSON title-data entry into the static lookup tables other classes read, such as
 * RaceList.objectList, the shop lists, arenas and cards. Start sets the singleton and runs one
 * coroutine that walks a fixed chain of stages: wait for login, request title data, request player
 * data, request inventory, currency, stats and combined info, request the catalog, and then start
 * asset-bundle loading. Each stage is awaited by polling a bool flag. In this class, parsedatabase
 * and GetPlayerCombinedInfoCallback set two of those flags, while isPlayerdataLoaded and
 * isCatagolLoaded are set from outside it. Most parsers create a new table before filling it, so a
 * second run replaces the earlier data instead of merging into it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayFab.ClientModels;
using PlayFab;
using PlayFab.Json;
using PlayFab.DataModels;
using SA.FirebaseWrapper;

public class DataManager : MonoBehaviour {

	/// <summary>
	/// Separator inside loot entries of the form "id#weight", split in parseMultiplayerArena.
	/// </summary>
	public const char valueListSeparator = '#';

	public string clientVersion = "0.0.1";

	public static DataManager Instance;
	public PlayerData playerData;
	public bool isDatabaseLoaded;
	public bool isPlayerdataLoaded;
    public bool isUserInfoLoaded;
    public bool isCatagolLoaded;


    float contentVersion;

	public bool IsDataLoaded
	{
		get
		{
			// True only when all four stage flags are set and asset-bundle progress has reached 1;
			// DownloadAssetBundlesCoroutine waits on exactly this condition.
			return isDatabaseLoaded && isPlayerdataLoaded && isUserInfoLoaded && isCatagolLoaded && LoadAssetBundles.AssetBundleProgress >= 1f;
		}
	}

    static PopUpErrorHandler.OnErrorActionClick callback;

    void Start() {
        StopAllCoroutines();
        // Instance is set before LoadData because GetUserInventoryAndStats and the static
        // GetPlayerCombinedInfo reach this object through Instance.
        Instance = this;
        // playerData is created here, so the null check in GetUserInventoryAndStats passes
        // whenever it is reached through this chain.
        playerData = new PlayerData();
        
        LoadData();


    }

    public void LoadData() {
        StartCoroutine(loadData());
    }




    /// <summary>
    /// Stages run strictly in order, and each starts only after the previous flag is true, polled
    /// on CoroutineOptimization.WaitSeconds05. No wait has a timeout, so a flag that is never set
    /// leaves the coroutine in that loop.
    /// </summary>
    IEnumerator loadData()
	{

        while (!PlayfabManager.Instance.isLoggedIn)
        {
            yield return CoroutineOptimization.WaitSeconds05;
        }

        Debug.Log("LOAD DATABASE");
		getDatabase();

        // isDatabaseLoaded becomes true only on the last line of parsedatabase. An exception in
        // any parser stops before that line, so this loop keeps waiting.
        while (!isDatabaseLoaded)
        {
            yield return CoroutineOptimization.WaitSeconds05;
        }
        Debug.Log("DATABASE LOADED");

        getPlayerData();
  
        // Nothing in this class sets isPlayerdataLoaded, so this loop ends only when outside code
        // sets it after the player-data request.
        while (!isPlayerdataLoaded)
        {
            yield return CoroutineOptimization.WaitSeconds05;
        }

        GetUserInventoryAndStats();
        
        // isUserInfoLoaded is set only by GetPlayerCombinedInfoCallback, so this waits for the
        // combined-info request and not for the inventory, currency or stats calls made beside it.
        while (!isUserInfoLoaded)
        {
            yield return CoroutineOptimization.WaitSeconds05;
        }

        GetCatalog();
        // InitStore starts right after the catalog request, without waiting for the catalog to
        // arrive.
        GlobalStoreManager.instance.InitStore();

        // Two conditions must both hold: the catalog flag, set outside this class, and a non-null
        // PlayerData.StatsPlayfab. The stats request from the previous stage was never awaited, so
        // it may still be pending here.
        while (!isCatagolLoaded || PlayerData.StatsPlayfab == null)
        {
            yield return CoroutineOptimization.WaitSeconds05;
        }

        // Fires once all data stages have finished and before asset-bundle loading starts.
        FirebaseWrapper.Instance.Analytics.LogEvent("app_loaded");

        // Yielding the nested coroutine keeps loadData alive until IsDataLoaded holds.
        yield return StartCoroutine(DownloadAssetBundlesCoroutine());
    }

    IEnumerator DownloadAssetBundlesCoroutine()
    {
        Debug.Log("[DATA MANAGER] Loading assetbundles start");
        LoadAssetBundles.Init();
        // Polls every frame and checks all four flags again together with bundle progress.
        while (!IsDataLoaded)
        {
            yield return null;
        }
    }

    public void DownloadAssetBundles()
    {
        // Starts the same wait as a separate coroutine, and each call runs LoadAssetBundles.Init
        // again.
        StartCoroutine(DownloadAssetBundlesCoroutine());
    }



    //TITLE DATA

    public void getDatabase() {
		// Every key read by a parser called from parsedatabase has to be requested here and
		// present in the title data. A missing key makes dict[...] throw KeyNotFoundException,
		// which stops parsing before isDatabaseLoaded is set.
		List<string> keys = new List<string> ();
        keys.Add("googleCloudCredentials");
        keys.Add("googleCloudCredentialsAvatar");
        keys.Add("googleCloudCredentialsSingle");
        keys.Add("app_version");
        keys.Add("credit_shop");
        keys.Add("coin_shop");
        keys.Add("achivements");
		keys.Add ("career_main");
        keys.Add("race_list"); 
        keys.Add("crate_shop"); 



        keys.Add("player_level"); 
        keys.Add("multiplayer_arena");
        keys.Add("race_arena");

        keys.Add("monetization");

        keys.Add("spin_normal");
        keys.Add("spin_premium");

        keys.Add("env_set");

        keys.Add("lootbox_drop"); 

        keys.Add("bundle_pack");


        keys.Add("cards_rarity");
        keys.Add("cards_bike_stats");

        keys.Add("cards_skin_boots");
        keys.Add("cards_skin_chassis");
        keys.Add("cards_skin_exhaust");
        keys.Add("cards_skin_goggles");
        keys.Add("cards_skin_handgrip");
        keys.Add("cards_skin_handlebars");
        keys.Add("cards_skin_helmets");
        keys.Add("cards_skin_seat");
        keys.Add("cards_skin_suits");
        keys.Add("cards_skin_suspension");
        keys.Add("cards_skin_kit");

        keys.Add("daily_quests");


        // The second argument is the name of parsedatabase below; keep the string and the method
        // name the same.
        PlayfabManager.Instance.loadTitleDatas(keys, "parsedatabase");
	}

	public void parsedatabase(Dictionary<string, string> dict) {
		// Parsers run in this fixed order, and an exception in one skips every parser after it.
		parseGoogleCloudCredetials (dict);
        parseAppVersion (dict);
        parseShopConfig(dict);
        parseCareerData(dict); 
        parseCoinShop(dict);
        parseCrateShop(dict);

        parsePlayerLevel (dict);
        parseMultiplayerArena (dict);
        parseRaceArena (dict);

        parseMonetization (dict);

        parseSpinNormal (dict);
        parseSpinPremium (dict);

        parseEnvSet(dict);
        parseLootboxDrop (dict);

        parseBundlePack(dict);

        ParseCards(dict);

        parseDailyQuests(dict);

        // Set last, so the flag means every parser above finished without throwing.
        isDatabaseLoaded = true;



    }

    /// <summary>
    /// The daily quests to pick from, by id; each builds its text from its category.
    /// </summary>
    public void parseDailyQuests(Dictionary<string, string> dict)
    {
        // Add throws on a repeated quest id, which aborts the rest of parsedatabase.
        DailyQuestRewardChecker.dailyQuests = new Dictionary<int, DailyQuestData>();
        foreach (DailyQuestData quest in JsonWrapper.DeserializeObject<List<DailyQuestData>>(dict["daily_quests"]))
        {
            // Load is called on each quest before it is stored, so every entry in dailyQuests has
            // been loaded.
            quest.Load();
            DailyQuestRewardChecker.dailyQuests.Add(quest.id, quest);
        }
    }

    public void parseGoogleCloudCredetials(Dictionary<string, string> dict)
    {
        JsonObject jsonResult = JsonWrapper.DeserializeObject<JsonObject>(dict["googleCloudCredentials"].ToString());
        GoogleCloudCredetials.generic = jsonResult.ParseClass<GoogleCloudCredetials>();

        jsonResult = JsonWrapper.DeserializeObject<JsonObject>(dict["googleCloudCredentialsAvatar"].ToString());
        GoogleCloudCredetials.avatar = jsonResult.ParseClass<GoogleCloudCredetials>();

        // The single-credential key is read only when KeyMaster.TEST is set; otherwise
        // GoogleCloudCredetials.single is left as it was.
        if (KeyMaster.TEST)
        {
            jsonResult = JsonWrapper.DeserializeObject<JsonObject>(dict["googleCloudCredentialsSingle"].ToString());
            GoogleCloudCredetials.single = jsonResult.ParseClass<GoogleCloudCredetials>();
        }
    } 
    

    // The app version by its first two parts, so an app at 1.2.3 counts as 1.2 against an entry's minimum version.
    static float AppVersionNumber { get { return float.Parse(string.Join(".", Application.version.Split('.').Take(2)), CultureInfo.InvariantCulture); } }

    //CAREER DATA
    public void parseCareerData(Dictionary<string, string> dict) {

        JsonArray jsonResult = JsonWrapper.DeserializeObject<JsonArray>(dict["career_main"].ToString());
        MainEventCareerData.objectList = new Dictionary<string, MainEventCareerData>();
		foreach (object obj in jsonResult) {

            // Example of the version gate: with the app at 1.2, an entry with version 1.3 is
            // skipped, while one with 1.2 or no version key is loaded.
            var model = obj as JsonObject;
            //Controllo eventuali aggiornamenti -> se l'app che sto usando è più vecchia la salto
            if (model.ContainsKey("version") && AppVersionNumber < model.KeyToFloat("version", false))
                continue;

            MainEventCareerData data = new MainEventCareerData ();
			data.id = model.KeyToString ("id",false);
			data.wins = model.KeyToInt ("wins",false);
			data.champion = model.KeyToString ("champion",false);
			data.icon = model.KeyToString ("image",false);
            
			data.dif_min = model.KeyToInt ("dif_min", false);
			data.dif_max = model.KeyToInt ("dif_max",false);

			data.race_id = model.KeyToString ("race_id",false);
			data.card = model.KeyToString ("card",false);
            data.pos = model.KeyToString("pos", false);

            // Add throws on a duplicate career id.
            MainEventCareerData.objectList.Add (data.id, data);
		}

        //RaceList
        jsonResult = JsonWrapper.DeserializeObject<JsonArray>(dict["race_list"]);
        // Each race_list item is an '@'-separated string whose fields 0 to 15 are fixed by
        // position. Fewer than 16 fields throws IndexOutOfRangeException.
        RaceList.objectList = new Dictionary<string, RaceList>();
        foreach (var item in jsonResult)
        {
            var model = item as JsonObject;
            //Controllo eventuali aggiornamenti -> se l'app che sto usando è più vecchia la salto
            string[] ids = item.ToString().Split('@');
            // An optional field at index 16 is the minimum app version, checked like the career
            // "version": 1.3 there skips the race on a 1.2 app.
            if(ids.Length>16)
                if (AppVersionNumber < float.Parse(ids[16], CultureInfo.InvariantCulture))
                    continue;

            RaceList data = new RaceList();

            data.id = ids[0];
            data.difficulty = int.Parse(ids[1]);
            data.track = (ids[2]);
            // Quotes and brackets are stripped and the rest split on commas, so ["r1","r2"]
            // becomes { "r1", "r2" }.
            data.replays = ids[3].Replace("\"", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
            data.displayName = ids[4];
            data.set = int.Parse(ids[5]);
            data.type = (RaceType)int.Parse(ids[6]);

            // goal is either a bracketed list or one number: "[10,20]" gives { 10, 20 }, and "15"
            // gives { 15 }.
            if (ids[7].Contains("[")){
                string[] dt = ids[7].Replace("\"", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
                data.goal = new float[dt.Length];
                for (int i = 0; i < dt.Length; i++)
                    data.goal[i] = float.Parse(dt[i]);
            }
            else
                data.goal = new float[] { float.Parse(ids[7]) };

            data.laps = int.Parse(ids[8]);
            data.timeMax = int.Parse(ids[9]);
            data.xp_w = int.Parse(ids[10]);
            data.xp_l = int.Parse(ids[11]);
            data.loot_w = ids[12];
            data.rew_w = int.Parse(ids[13]);
            data.rew_w_cur = UtilClass.GetCurrencyTypeFromString(ids[14]);
            // Any value above 0 marks a main event; 0 or a negative value does not.
            data.main_event = int.Parse(ids[15]) > 0 ? true : false;
            

            // Add throws on a duplicate race id.
            RaceList.objectList.Add(data.id, data);
        }

    }


    //parseShopConfig
    public void parseShopConfig(Dictionary<string, string> dict)
    {
        // The shop parsers store entries through the indexer, so a repeated id replaces the
        // earlier entry instead of throwing the way Add does elsewhere.
        CreditShopData.objectList = new Dictionary<string, CreditShopData>();

        JsonArray jsonResult = JsonWrapper.DeserializeObject<JsonArray>(dict["credit_shop"].ToString());
        for (int i = 0; i < jsonResult.Count; i++)
        {
            CreditShopData data = new CreditShopData();
            var values = jsonResult[i] as JsonObject;

            data.id = values["id"] as string;
            data.icon = (values["icon"] as string);
            // Numeric fields are cast with "as string", so they have to be JSON strings. A JSON
            // number yields null, and int.Parse then throws.
            data.quantity = int.Parse(values["quantity"] as string);
            data.currency_type = UtilClass.GetCurrencyTypeFromString(values["currency_type"] as string);
            data.store_apple = (values["storeapple"] as string);
            data.store_google = (values["storegoogle"] as string);
            data.discount_discount = int.Parse(values["discount"] as string);
            CreditShopData.objectList[data.id] = data;
        }
    }

    public void parseCoinShop(Dictionary<string, string> dict)
    {
        CoinShopData.objectList = new Dictionary<string, CoinShopData>();

        JsonArray jsonResult = JsonWrapper.DeserializeObject<JsonArray>(dict["coin_shop"].ToString());
        for (int i = 0; i < jsonResult.Count; i++)
        {
            CoinShopData data = new CoinShopData();
            var values = jsonResult[i] as JsonObject;

            data.id = values["id"] as string;
            data.icon = (values["icon"] as string);

            // cost is paid in cur_type_cost, and rew_quantity is granted in cur_type.
            data.cost = int.Parse(values["cur_quantity_cost"] as string);
            data.currency_type_cost = UtilClass.GetCurrencyTypeFromString(values["cur_type_cost"] as string);

            data.rew_quantity = int.Parse(values["cur_quantity"] as string);
            data.currency_type_rew = UtilClass.GetCurrencyTypeFromString(values["cur_type"] as string);

            data.discount = int.Parse(values["discount"] as string);
            CoinShopData.objectList[data.id] = data;
        }
    }

    public void parseCrateShop(Dictionary<string, string> dict)
    {
        CrateShopData.objectList = new Dictionary<string, CrateShopData>();

        JsonArray jsonResult = JsonWrapper.DeserializeObject<JsonArray>(dict["crate_shop"].ToString());
        for (int i = 0; i < jsonResult.Count; i++)
        {
            CrateShopData data = new CrateShopData();
            var values = jsonResult[i] as JsonObject;

            data.id = values["id"] as string;
            data.icon = (values["icon"] as string);

            // id_crate is separate from the shop entry's own id, which keys the table.
            data.idcrate = (values["id_crate"] as string);

            data.cost = int.Parse(values["cur_quantity_cost"] as string);
            data.currencyTypeCost = UtilClass.GetCurrencyTypeFromString(values["cur_type_cost"] as string);

            data.name = (values["name"] as string);
            data.lootBox = (values["loot_box"] as string);
            CrateShopData.objectList[data.id] = data;
        }
    }

    public void parseAppVersion(Dictionary<string, string> dic)
    {

        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dic["app_version"].ToString());
        // Only the first element of the app_version array is read.
        JsonObject jsonResult = obj[0] as JsonObject;
        AppVersion.iosVersion = jsonResult["v_ios"].ToString();
        AppVersion.androidVersion = jsonResult["v_android"].ToString();
    }

    //PLAYER DATA

    public void getPlayerData () {

		// Only starts the request; loadData then polls isPlayerdataLoaded.
		PlayfabManager.Instance.loadPlayerData ();
    }

	public void updatePlayerStats() {
		PlayfabManager.SavePlayerStats ();
	}

	//BONUS DATA
	public DailyBonusParsed parseDailyBonus(string data)
    {
        // Returns null when the JSON deserializes to null.
        JsonObject jsonResult = JsonWrapper.DeserializeObject<JsonObject>(data);
        if (jsonResult == null)
            return null;
        DailyBonusParsed dailyNews = new DailyBonusParsed();
        // An object carrying LoginStreak is read as a streak record, and only LoginStreak and
        // NextEligibleGrant are filled. Any other object has to carry id, type, icon, quantity and
        // iddt.
        if (jsonResult.ContainsKey("LoginStreak")) {
            dailyNews.LoginStreak = int.Parse(jsonResult["LoginStreak"].ToString());
            dailyNews.NextEligibleGrant = (jsonResult["NextEligibleGrant"].ToString());
        } else {
           
            dailyNews.id = jsonResult["id"].ToString();
            dailyNews.type = int.Parse(jsonResult["type"].ToString());
            dailyNews.icon = jsonResult["icon"].ToString();
            dailyNews.quantity = int.Parse(jsonResult["quantity"].ToString());
            dailyNews.iddt = jsonResult["iddt"].ToString();
        }

        return dailyNews;
    }

   
    public void parseCratePerc(Dictionary<string, string> dic) {
        
        // Reads six keys that getDatabase does not request, so the caller has to pass a dictionary
        // that holds bikecrate_1 to bikecrate_3, bikecrate_welcome and the two special packs.
        CratePerc.allBikecrates = new Dictionary<string, Dictionary<string, CratePerc>>();

        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_1"].ToString());
        Dictionary<string, CratePerc> drz = parseCrateDict(obj, "bikecrate_1");
        // The three numbered crates also go into objectList1 to objectList3 as plain lists, and
        // all six crates are stored in allBikecrates under their key.
        CratePerc.objectList1 = drz.Values.ToList();
        CratePerc.allBikecrates.Add("bikecrate_1", drz);

        obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_2"].ToString());
        Dictionary<string, CratePerc> dr2 = parseCrateDict(obj, "bikecrate_2");
        CratePerc.objectList2 = dr2.Values.ToList();
        CratePerc.allBikecrates.Add("bikecrate_2", dr2);

        obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_3"].ToString());
        Dictionary<string, CratePerc> dr3 = parseCrateDict(obj, "bikecrate_3");
        CratePerc.objectList3 = dr3.Values.ToList();
        CratePerc.allBikecrates.Add("bikecrate_3", dr3);

        //BUNDLE WELCOME
        CratePerc.listBundles = new Dictionary<string, List<CratePerc>>();
        // Bundle crates go into listBundles instead of the numbered lists.
        obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_welcome"].ToString());
        Dictionary<string, CratePerc> dr4 = parseCrateDict(obj, "bikecrate_welcome");
        CratePerc.listBundles.Add("bikecrate_welcome", dr4.Values.ToList());
        CratePerc.allBikecrates.Add("bikecrate_welcome", dr4);

        //BUNDLE Silver SPECIAL PACK
        obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_specialsilverpack"].ToString());
        Dictionary<string, CratePerc> dr5 = parseCrateDict(obj, "bikecrate_specialsilverpack");
        CratePerc.listBundles.Add("bikecrate_specialsilverpack", dr5.Values.ToList());
        CratePerc.allBikecrates.Add("bikecrate_specialsilverpack", dr5);

        //BUNDLE Gold SPECIAL PACK
        obj = JsonWrapper.DeserializeObject<JsonArray>(dic["bikecrate_specialgoldpack"].ToString());
        Dictionary<string, CratePerc> dr6 = parseCrateDict(obj, "bikecrate_specialgoldpack");
        CratePerc.listBundles.Add("bikecrate_specialgoldpack", dr6.Values.ToList());
        CratePerc.allBikecrates.Add("bikecrate_specialgoldpack", dr6);
    }

    Dictionary<string, CratePerc> parseCrateDict(JsonArray dr, string crateId)
    {
        // The result is keyed by bikeId, so a bike listed twice in one crate throws on Add.
        Dictionary<string, CratePerc> stats = new Dictionary<string, CratePerc>();
        
        for (int i = 0; i < dr.Count; i++)
        {
            JsonObject values = dr[i] as JsonObject;
            CratePerc crat = new CratePerc();
            // id is the entry's position as a string, so the second entry gets "1".
            crat.id = i.ToString();
            crat.bikeId = values["id"].ToString();
            crat.crateId = crateId;
            crat.perc = values["perc"].ToString();
            
            stats.Add(crat.bikeId, crat);
        }
        return stats;
    }

	public void parseBundlePack(Dictionary<string, string> dict) {

        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["bundle_pack"].ToString());
        BundlePackHandler.packs = new Dictionary<int, BundlePack>();

        for (int i = 0; i < obj.Count; i++)
        {
            BundlePack bp = new BundlePack();
            var dr = obj[i] as JsonObject;
            // "creation" starts the pack at the account's creation date, or at the current UTC
            // time if createdDate is still DateTime.MinValue. Any other value is parsed as a date.
            switch (dr["timestart"].ToString())
            {
                case "creation":
                    if (PlayerData.Instance.createdDate == DateTime.MinValue)
                        bp.timeStart = DateTime.UtcNow;
                    else
                        bp.timeStart = PlayerData.Instance.createdDate;
                    break;
                default:

                    bp.timeStart = DateTime.Parse(dr["timestart"].ToString());
                    break;
            }

            // A negative time means a fixed end read from timeend. Otherwise the end is the start
            // plus that many hours, so 48 ends the pack two days after it starts.
            var dd =  float.Parse(dr["time"].ToString());
            if (dd < 0f)
            {
                bp.timeEnd = DateTime.Parse(dr["timeend"].ToString());
            } else {
                bp.timeEnd = DateTime.Parse(bp.timeStart.ToString()).AddHours(dd);
            }

            bp.id = int.Parse(dr["id"].ToString());
            bp.lbl_name = dr["lbl_name"].ToString();
            bp.storeapple = (dr["storeapple"].ToString());
            bp.storegoogle = (dr["storegoogle"].ToString());

            bp.discount = int.Parse(dr["discount"].ToString());
            // Only the exact string "1" makes the pack repeatable.
            bp.repeatable = dr["repeatable"].ToString() == "1";

            // Versions are ';'-separated and trimmed, so "1.2; 1.3" becomes ["1.2", "1.3"].
            bp.version = dr["version"].ToString().Split(';').ToList();

            for (int j = 0; j < bp.version.Count; j++)
            {
                bp.version[j] = bp.version[j].Trim();
            }

            // ld holds a JSON string nested inside the entry, so it is deserialized a second time.
            JsonArray ja = JsonWrapper.DeserializeObject<JsonArray>(dr["ld"].ToString());
            for (int j = 0; j < ja.Count; j++) {
                var item = ja[j] as JsonObject;
                var rewardItem = item.ParseClass<BundlePack.Item>();
                bp.itemsReward.Add(rewardItem);
            }
            //Controllo versione
            if (bp.IsThisVersion)
            {
                // Only packs that pass IsThisVersion are stored; a duplicate id among them throws
                // on Add.
                BundlePackHandler.packs.Add(bp.id, bp);
            }
                
        }
        Debug.Log("Fatto parseBundlePack");
    }

	void parseMonetization(Dictionary<string, string> dict) {
		JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["monetization"].ToString());
		// All keys of all objects in the array are merged into one dictionary. A key that appears
		// twice throws on Add, and every value has to parse as an int.
		PlayfabManager.monetization = new Dictionary<string, int>();
		for (int i = 0; i < obj.Count;i++) { 
			var jsonResult = obj[i] as JsonObject;
			foreach (var key in jsonResult) {
				PlayfabManager.monetization.Add (key.Key, int.Parse (jsonResult [key.Key].ToString ()));
			}
		}
        // "interstitial_freq_single" and "interstitial_freq_multi" must be present, or the indexer
        // throws after the loop has finished.
        EndGameManager.adCounterSingle = PlayfabManager.monetization["interstitial_freq_single"];
        EndGameManager.adCounterMulti = PlayfabManager.monetization["interstitial_freq_multi"];
     
	}

	void parseCredits (Dictionary<string, string> dict) {
		JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["credits"].ToString());
		// Only the "content" of the first array element is used.
		var jsonResult = obj [0] as JsonObject;
		PlayerData.Instance.credits = jsonResult ["content"].ToString();
	}

	void parseSpinNormal (Dictionary<string,string> dict) {
		// The out argument writes straight into the static field, which parseSpin replaces with a
		// new list.
		parseSpin(dict, "spin_normal", out SpinAndWinPrize.spinNormal);
	}

	void parseSpinPremium (Dictionary<string, string> dict) {
		parseSpin(dict, "spin_premium", out SpinAndWinPrize.spinPremium);
	}

	void parseSpin(Dictionary<string, string> dict, string id, out List<SpinAndWinPrize> targetList) {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict[id].ToString());
        targetList = new List<SpinAndWinPrize>();
		for (int i = 0; i < obj.Count; i++) {
            var jsonResult = obj[i] as JsonObject;
            // An empty currency makes a crate prize that carries crate_id. Otherwise the prize is
            // a currency prize with no crate id, and each key read here has to be present.
            if (string.IsNullOrEmpty(jsonResult["currency"].ToString()))
            { 
				targetList.Add(new SpinAndWinPrize(jsonResult["name"].ToString(), jsonResult["icon"].ToString(), jsonResult["text"].ToString(), 
					    int.Parse(jsonResult["quantity"].ToString()), jsonResult["crate_id"].ToString(), jsonResult["type"].ToString(),null ));
			}else
				targetList.Add( new SpinAndWinPrize(jsonResult["name"].ToString(), jsonResult["icon"].ToString(),jsonResult["text"].ToString(),UtilClass.GetCurrencyTypeFromString(jsonResult["currency"].ToString()),
			    int.Parse(jsonResult["quantity"].ToString()), jsonResult["type"].ToString(),null));
		}
	}

    

    public void parsePlayerLevel(Dictionary<string, string> dict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["player_level"]);
        // The list keeps the JSON order without sorting, so a level's position depends on the
        // order in player_level.
        PlayerLevelData.objectList = new List<PlayerLevelData>();
        for (int i = 0; i < obj.Count; i++)
        {
            PlayerLevelData.objectList.Add((obj[i] as JsonObject).ParseClass<PlayerLevelData>());
        }
    }


    public void parseMultiplayerArena(Dictionary<string, string> dict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["multiplayer_arena"]);
        MultiplayerArenaData.objectList = new Dictionary<string, MultiplayerArenaData>();
        MultiplayerArenaData.first = MultiplayerArenaData.last = null;
        for (int i = 0; i < obj.Count; i++)
        {
            var jsonObj = obj[i] as JsonObject;
            // "loot_w" is passed to ParseClass, and the field is rebuilt below from the raw string
            // array.
            MultiplayerArenaData d = jsonObj.ParseClass<MultiplayerArenaData>("loot_w");

            string[] lootList = jsonObj.KeyToStringArray("loot_w", false);
            d.loot_w = new List<IdProbability>();
            for (int j = 0; j < lootList.Length; j++)
            {
                // "crate_a#30" becomes IdProbability("crate_a", 30). An entry without '#' throws
                // IndexOutOfRangeException.
                d.loot_w.Add(new IdProbability( lootList[j].Split(valueListSeparator)[0], 
                    int.Parse( lootList[j].Split(valueListSeparator)[1])) );
            }

            MultiplayerArenaData.objectList.Add(d.id, d);
            // first tracks the lowest trophies_down and last the highest trophies_up, both reset
            // above, since a restart parses the arenas again.
            if (MultiplayerArenaData.first == null || d.trophies_down < MultiplayerArenaData.first.trophies_down)
                MultiplayerArenaData.first = d;

            if (MultiplayerArenaData.last == null || d.trophies_up > MultiplayerArenaData.last.trophies_up)
                MultiplayerArenaData.last = d;
        }
    }

    public void parseRaceArena(Dictionary<string, string> dict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["race_arena"]);
        RaceArena.objectList = new Dictionary<string, RaceArena>();
        for (int i = 0; i < obj.Count; i++)
        {
            RaceArena d = (obj[i] as JsonObject).ParseClass<RaceArena>();
            
            // Add throws on a duplicate arena id.
            RaceArena.objectList.Add(d.id, d);
        }
    }

    public void parseEnvSet(Dictionary<string, string> dict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["env_set"]);
        EnvData.objectList = new Dictionary<string, EnvData>();
        for (int i = 0; i < obj.Count; i++)
        {
            var jsonObj = obj[i] as JsonObject;
            var id = jsonObj.KeyToString("id", false);
            EnvData d = new EnvData();
            d.id = id;
            d.data = new Dictionary<EnvData.ENV, string>();
            // The loop casts 0 up to count minus 1 to ENV, so every member is read only when ENV's
            // values run 0, 1, 2 and so on without gaps. Each member's JSON key is its name.
            for (int j=0;j < Enum.GetValues(typeof(EnvData.ENV)).Length;j++)
            {
                d.data.Add((EnvData.ENV)j, jsonObj.KeyToString(((EnvData.ENV)j).ToString(), false ));
            }
            EnvData.objectList.Add(d.id, d);
        }
    }

    public void ParseCards(Dictionary<string, string> dict)
    {
        // The rarity and stat tables are parsed before the skin-card lists.
        Card.Rarity.ParseCardsRarity(JsonWrapper.DeserializeObject<JsonArray>(dict["cards_rarity"]));
        Card.Stat.ParseCardsStats(JsonWrapper.DeserializeObject<JsonArray>(dict["cards_bike_stats"]));

        Card.Data.ParseCardsFromDict(dict,
            new List<string>() { "cards_skin_boots", "cards_skin_chassis", "cards_skin_exhaust", "cards_skin_goggles", "cards_skin_handgrip", "cards_skin_handlebars"
            ,"cards_skin_helmets", "cards_skin_seat", "cards_skin_suits", "cards_skin_suspension", "cards_skin_kit"
            });

        // Icon is called on every card only after all eleven skin lists have been parsed into
        // objectList.
        foreach (var item in Card.Data.objectList)
        {
            item.Value.Icon();
        }
         
    }


    /// <summary>
    /// Takes the raw serialized JSON string instead of the title-data dictionary, and replaces
    /// LootboxData.objectList.
    /// </summary>
    public static void parseLootbox(string serializedDict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(serializedDict); //Database completo
        LootboxData.objectList = new Dictionary<string, LootboxData>();
        for (int i=0;i < obj.Count;i++) {
            LootboxData lootbox = new LootboxData();
            JsonObject jsonData = obj[i] as JsonObject;

            lootbox.id = jsonData.KeyToString("id", false);
            lootbox.displayName = jsonData.KeyToString("display_name", false);
            lootbox.sprite = jsonData.KeyToString("sprite", false);
            lootbox.crateModel = jsonData.KeyToString("crate_model", false);
            lootbox.timeOpen = jsonData.KeyToInt("time_open", false);
            
            lootbox.costType = jsonData.KeyToEnum<CurrencyType>("cost_type", false);

            lootbox.costFixed = jsonData.KeyToInt("cost_fixed", false);
            lootbox.timeStep = jsonData.KeyToInt("time_step", false);
            lootbox.costStep = jsonData.KeyToInt("cost_step", false);

            lootbox.cardN = jsonData.KeyToInt("card_n", false);

            // "obj" is a JSON string nested in the entry, deserialized again. Each element gives a
            // reward id from id_c and a weight from perc.
            JsonArray data = JsonWrapper.DeserializeObject<JsonArray>(jsonData.KeyToString("obj", false));
            lootbox.rewards = new List<IdProbability>();
            for (int j = 0; j < data.Count; j++)
            {
                JsonObject jsonLootboxData = data[j] as JsonObject;
                lootbox.rewards.Add(new IdProbability(jsonLootboxData.KeyToString("id_c", false), jsonLootboxData.KeyToInt("perc", false)));
            }

            // Add throws on a duplicate lootbox id.
            LootboxData.objectList.Add(lootbox.id, lootbox);
        }
    }

    public static void parseLootboxDrop(Dictionary<string, string> dict)
    {
        JsonArray obj = JsonWrapper.DeserializeObject<JsonArray>(dict["lootbox_drop"]);
        // Entries are keyed by their "l" value, and their "ld" is a nested JSON string parsed into
        // ArenaDrop items.
        LootboxDrop.objectList = new Dictionary<string, LootboxDrop>();
        for (int i = 0; i < obj.Count; i++)
        {
            var jsonData = obj[i] as JsonObject;
            LootboxDrop l = new LootboxDrop();
            l.l = jsonData.KeyToString("l", false);
            l.ld = new List<LootboxDrop.ArenaDrop>();
            JsonArray ldArr = JsonWrapper.DeserializeObject<JsonArray>(jsonData.KeyToString("ld", false));
            ldArr.ForEach(entry => { 
                var arObj = entry as JsonObject;
                l.ld.Add(arObj.ParseClass<LootboxDrop.ArenaDrop>());
            });
            
            LootboxDrop.objectList.Add(l.l, l);
        }

    }


    public void parsePlayerRacesWon(List<string> dic) { 
        // Stores the list reference itself, so later changes to the caller's list show up in
        // racesWon.
        PlayerData.Instance.racesWon = dic;
    }

    public void GetUserInventoryAndStats()
    {
        // Start sets playerData before this chain runs, so the error branch is reached only if
        // playerData has been set back to null.
        if (Instance.playerData != null)
        {
            // The inventory, currency and stats requests are not awaited here; only the
            // combined-info callback sets isUserInfoLoaded.
            PlayfabManager.Instance.LoadPlayerInventory();


            PlayfabManager.Instance.getUserCurrency();

            PlayfabManager.Instance.LoadPlayerStats();
            GetPlayerCombinedInfo();
        } else
        {
            // The handler is added with += on each failure, so repeated failures subscribe it
            // again.
            PopUpErrorHandler.onErrorActionClick += PopUpErrorHandler.OnConnectionErrorActionClick;
            PopUpErrorHandler.instance.ShowErrorMessage("Oops something went wrong", "Try to restart the game", "lbl_button_error_connection");
        }
    }

    public static void GetPlayerCombinedInfo()
    {
        // Goes through the static Instance, so Start must have run first.
        PlayfabManager.Instance.GetPlayerCombinedInfo(Instance.GetPlayerCombinedInfoCallback);
    }

    public void GetPlayerCombinedInfoCallback(Dictionary<string, int> currencies, Dictionary<string, VirtualCurrencyRechargeTime> rechargeTimes)
    {
        // The currencies and recharge times are ignored; only the stage flag is set.
        isUserInfoLoaded = true;
    }

    void GetCatalog() {
        // isCatagolLoaded is not set here, and loadData waits for outside code to set it.
        PlayfabManager.Instance.GetCatalogItems();

    }
}

// Stand-in for the game's PlayFab title on the server side: accounts (custom id, Facebook link), display name, avatar,
// user data, statistics, the virtual currencies C1 C2 SW SP BO, inventory, catalogs, leaderboards, receipt validation and
// the CloudScript functions the client calls, in process. Title data, the catalog, seed replays and the server's start
// values are read from data/ next to the program; accounts and stored replays are kept in playfab_server.json under
// Application.persistentDataPath and read again whenever that path changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
	public static class StandInServer
	{
		/// <summary>When true, LoginWithCustomID and LoginWithFacebook fail with HttpCode 503 (service down). Starts true when the
		/// environment variable GAME_SERVER_LOGIN_503 is "1".</summary>
		public static bool LoginUnavailable = Environment.GetEnvironmentVariable("GAME_SERVER_LOGIN_503") == "1";

		/// <summary>For tests: the slot RewardSpinAndWin lands on; null, a random one.</summary>
		public static int? SpinSlot;

		/// <summary>For tests: the CloudScript function of this name fails with HttpCode 503 (service down).</summary>
		public static string FailingFunction;

		/// <summary>For tests: an account with this custom id, set up as InitializeNewUser does, with this display name and
		/// trophies (e.g. an opponent for leaderboards and matchmaking). Returns its PlayFabId.</summary>
		public static string CreateAccount(string customId, string displayName, int trophies = 0)
		{
			var a = Db.Accounts.FirstOrDefault(x => x.CustomId == customId) ?? NewAccount(customId);
			InitUser(a);
			a.DisplayName = displayName;
			a.Stats["trophies"] = trophies;
			Save();
			return a.Id;
		}

		/// <summary>For tests: credits the logged-in player this much currency, as the title's own server may.</summary>
		public static void Grant(string currency, int amount)
		{
			Credit(Me, currency, amount);
			Save();
		}

		internal class Failure : Exception
		{
			public readonly PlayFabError Error;
			public Failure(int httpCode, PlayFabErrorCode code, string message) : base(message)
			{
				Error = new PlayFabError { HttpCode = httpCode, Error = code, ErrorMessage = message };
			}
		}

		class Account
		{
			public string Id, CustomId, Facebook, DisplayName, AvatarUrl, LastRewardCur, QuestDay;
			public int LastReward;
			public DateTime Created;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public Dictionary<string, int> Stats = new Dictionary<string, int>(), Currency = new Dictionary<string, int>();
			public List<string> Items = new List<string>(), PushTokens = new List<string>(), QuestsCollected = new List<string>();
		}
		class Replay { public string Owner, Arena, Track, Json; }
		class State { public List<Account> Accounts = new List<Account>(); public List<Replay> Replays = new List<Replay>(); }

		static readonly string[] Currencies = { "C1", "C2", "SW", "SP", "BO" };
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
		static readonly System.Random s_Random = new System.Random();
		static State s_State;
		static string s_File;
		static Account s_Me;
		static List<LogStatement> s_Logs;
		static Dictionary<string, string> s_Title;

		// ---------------------------------------------------------------- storage and data

		static State Db
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "playfab_server.json");
				if (file != s_File)
				{
					s_File = file;
					s_Me = null;
					s_State = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), s_Options) : new State();
				}
				return s_State;
			}
		}
		static void Save() => File.WriteAllText(s_File, JsonSerializer.Serialize(Db, s_Options));

		static Account Me
		{
			get
			{
				_ = Db;
				return s_Me ?? throw new Failure(401, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
			}
		}
		static Account Find(string playFabId) =>
			Db.Accounts.FirstOrDefault(x => x.Id == playFabId) ?? throw new Failure(400, PlayFabErrorCode.AccountNotFound, "User not found: " + playFabId);

		static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);
		static JsonObject Config => JsonWrapper.DeserializeObject<JsonObject>(File.ReadAllText(DataFile("server.json")));
		static Dictionary<string, string> Title => s_Title ?? (s_Title = Directory.GetFiles(DataFile("titledata"), "*.json")
			.ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => File.ReadAllText(f).Trim()));
		static JsonArray Table(string key) => JsonWrapper.DeserializeObject<JsonArray>(Title[key]);
		static JsonObject Row(string key, string field, string value) =>
			Table(key).OfType<JsonObject>().FirstOrDefault(o => o.TryGetValue(field, out var v) && v != null && v.ToString() == value);
		static int N(JsonObject o, string key) => Convert.ToInt32(o[key]);

		static List<CatalogItem> Catalog(string version)
		{
			// The primary catalog holds the coin bundles of the coin_shop title data, priced as the shop shows them.
			if (string.IsNullOrEmpty(version))
				return Table("coin_shop").OfType<JsonObject>().Select(o => new CatalogItem
				{
					ItemId = "coin_shop_bundle_" + o["id"], ItemClass = "coin_bundle",
					VirtualCurrencyPrices = new Dictionary<string, uint> { [o["cur_type_cost"].ToString()] = uint.Parse(o["cur_quantity_cost"].ToString()) },
				}).ToList();
			var catalogs = JsonWrapper.DeserializeObject<JsonObject>(File.ReadAllText(DataFile("catalog.json")));
			if (!catalogs.TryGetValue(version, out var items))
				throw new Failure(400, PlayFabErrorCode.InvalidParams, "Catalog version not found: " + version);
			return ((JsonArray)items).OfType<JsonObject>().Select(o => new CatalogItem
			{
				ItemId = o["ItemId"].ToString(), ItemClass = o["ItemClass"].ToString(), CustomData = o.TryGetValue("CustomData", out var cd) ? cd?.ToString() : null,
			}).ToList();
		}

		static void Log(string message) => s_Logs?.Add(new LogStatement { Level = "Info", Message = message });

		// ---------------------------------------------------------------- accounts, currencies, rewards

		static Account NewAccount(string customId)
		{
			var a = new Account { Id = s_Random.Next().ToString("X8") + s_Random.Next().ToString("X8"), CustomId = customId, Created = DateTime.UtcNow };
			foreach (var c in Currencies) a.Currency[c] = 0;
			Db.Accounts.Add(a);
			return a;
		}

		static LoginResult Login(Account found, bool createAccount, Func<Account> create, string notFound)
		{
			if (LoginUnavailable)
				throw new Failure(503, PlayFabErrorCode.ServiceUnavailable, "Service Unavailable");
			bool created = found == null;
			if (created && !createAccount)
				throw new Failure(400, PlayFabErrorCode.AccountNotFound, notFound);
			s_Me = found ?? create();
			Save();
			return new LoginResult { PlayFabId = s_Me.Id, NewlyCreated = created };
		}

		/// <summary>Start values of a new player (data/server.json "new_user"), once: an account with user data is left alone.</summary>
		static bool InitUser(Account a)
		{
			if (a.Data.Count > 0)
				return false;
			var start = (JsonObject)Config["new_user"];
			foreach (var kv in (JsonObject)start["currencies"]) a.Currency[kv.Key] = Convert.ToInt32(kv.Value);
			foreach (var kv in (JsonObject)start["statistics"]) if (!a.Stats.ContainsKey(kv.Key)) a.Stats[kv.Key] = Convert.ToInt32(kv.Value);
			foreach (var kv in (JsonObject)start["data"]) a.Data[kv.Key] = kv.Value as string ?? kv.Value.ToString();
			a.Data["arena_id"] = Table("multiplayer_arena").OfType<JsonObject>().OrderBy(o => N(o, "trophies_down")).First()["id"].ToString();
			Log("New user set up in arena " + a.Data["arena_id"]);
			return true;
		}

		static int Balance(Account a, string cur) => a.Currency.TryGetValue(cur, out int v) ? v : 0;
		static int Stat(Account a, string name) => a.Stats.TryGetValue(name, out int v) ? v : 0;

		static int Credit(Account a, string cur, int amount)
		{
			if (Array.IndexOf(Currencies, cur) < 0)
				throw new Failure(400, PlayFabErrorCode.InvalidVirtualCurrency, "Unknown virtual currency: " + cur);
			if (Balance(a, cur) + amount < 0)
				throw new Failure(400, PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + Balance(a, cur) + " " + cur + ", needs " + -amount);
			a.Currency[cur] = Balance(a, cur) + amount;
			Log((amount < 0 ? "" : "+") + amount + " " + cur + " = " + a.Currency[cur]);
			return a.Currency[cur];
		}

		static void Reward(Account a, string cur, int amount)
		{
			Credit(a, cur, amount);
			a.LastRewardCur = cur;
			a.LastReward = amount;
		}

		/// <summary>Adds xp; each level reached (player_level, sorted by xp) gives its rewCoin in C1 and rewBucks in C2.</summary>
		static void AddXp(Account a, int xp)
		{
			var levels = Table("player_level").OfType<JsonObject>().OrderBy(o => N(o, "xp")).ToList();
			int Level(int total) => Math.Max(1, levels.Count(l => total >= N(l, "xp")));
			int before = Level(Stat(a, "xp"));
			a.Stats["xp"] = Stat(a, "xp") + xp;
			for (int lvl = before + 1; lvl <= Level(a.Stats["xp"]); lvl++)
			{
				Log("Level up to " + lvl);
				Credit(a, "C1", N(levels[lvl - 1], "rewCoin"));
				Credit(a, "C2", N(levels[lvl - 1], "rewBucks"));
			}
		}

		static void Won(Account a, string raceOrArenaId)
		{
			var won = a.Data.TryGetValue("races_won", out var s) ? JsonWrapper.DeserializeObject<List<string>>(s) ?? new List<string>() : new List<string>();
			if (!won.Contains(raceOrArenaId)) won.Add(raceOrArenaId);
			a.Data["races_won"] = JsonWrapper.SerializeObject(won);
		}

		static string Pick(List<(string id, int weight)> items)
		{
			int roll = s_Random.Next(items.Sum(i => i.weight));
			foreach (var i in items)
				if ((roll -= i.weight) < 0) return i.id;
			return items.Count > 0 ? items[items.Count - 1].id : "0";
		}

		static JsonObject Lootbox(string lootboxId) => Catalog("allitem").Where(i => i.ItemClass == "lootbox")
			.Select(i => JsonWrapper.DeserializeObject<JsonObject>(i.CustomData)).FirstOrDefault(cd => cd["id"].ToString() == lootboxId);

		/// <summary>A lootbox won in a race goes to the first free slot of user data "lootboxes" (the client's LootboxPlayerdata:
		/// max, boxes; an empty slot is {}, 4 slots when there is no data yet), unlocking until now + its time_open seconds;
		/// with every slot taken it is lost. Answers the lootbox placed, "0" for none.</summary>
		static string AddLootbox(Account a, string lootboxId)
		{
			var slots = a.Data.TryGetValue("lootboxes", out var s) && s != "" ? JsonWrapper.DeserializeObject<JsonObject>(s) : new JsonObject { ["max"] = 4L };
			var boxes = slots.TryGetValue("boxes", out var b) && b is JsonArray list ? list : new JsonArray();
			while (boxes.Count < N(slots, "max")) boxes.Add(new JsonObject());
			int free = boxes.FindIndex(x => x is JsonObject o && o.Count == 0);
			if (free < 0 || free >= N(slots, "max"))
			{
				Log("No free slot for lootbox " + lootboxId);
				return "0";
			}
			boxes[free] = new JsonObject { ["ID"] = lootboxId, ["status"] = "1",
				["dateEnd"] = DateTime.UtcNow.AddSeconds(N(Lootbox(lootboxId), "time_open")).ToString("o") };
			slots["boxes"] = boxes;
			a.Data["lootboxes"] = slots.ToString();
			Log("Lootbox " + lootboxId + " in slot " + free);
			return lootboxId;
		}

		/// <summary>The cards a lootbox of the "allitem" catalog drops: card_n draws from its obj weights.</summary>
		static JsonArray Loot(string lootboxId)
		{
			var loot = new JsonArray();
			var box = Lootbox(lootboxId);
			if (box == null)
			{
				Log("No lootbox " + lootboxId);
				return loot;
			}
			var table = box["obj"] as JsonArray ?? JsonWrapper.DeserializeObject<JsonArray>(box["obj"].ToString());
			var weights = table.OfType<JsonObject>().Select(o => (o["id_c"].ToString(), N(o, "perc"))).ToList();
			for (int n = N(box, "card_n"); n > 0; n--) loot.Add(Pick(weights));
			Log("Lootbox " + lootboxId + ": " + loot);
			return loot;
		}

		static JsonArray One(params object[] keyValues)
		{
			var o = new JsonObject();
			for (int i = 0; i < keyValues.Length; i += 2) o[(string)keyValues[i]] = keyValues[i + 1];
			return new JsonArray { o };
		}

		// ---------------------------------------------------------------- client API

		internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest r) =>
			Login(Db.Accounts.FirstOrDefault(x => x.CustomId == r.CustomId), r.CreateAccount == true, () => NewAccount(r.CustomId), "User not found");

		internal static LoginResult LoginWithFacebook(LoginWithFacebookRequest r) =>
			Login(Db.Accounts.FirstOrDefault(x => x.Facebook != null && x.Facebook == r.AccessToken), r.CreateAccount == true, () =>
			{
				var a = NewAccount(Guid.NewGuid().ToString("N"));
				a.Facebook = r.AccessToken;
				return a;
			}, "No account is linked to this Facebook access token");

		internal static GetAccountInfoResult GetAccountInfo(GetAccountInfoRequest r) =>
			new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = Me.Id, CustomIdInfo = new UserCustomIdInfo { CustomId = Me.CustomId } } };

		internal static GetTitleDataResult GetTitleData(GetTitleDataRequest r)
		{
			_ = Me;
			return new GetTitleDataResult { Data = Title.Where(kv => r.Keys == null || r.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value) };
		}

		internal static GetUserDataResult GetUserData(GetUserDataRequest r)
		{
			var a = string.IsNullOrEmpty(r.PlayFabId) || r.PlayFabId == Me.Id ? Me : Find(r.PlayFabId);
			return new GetUserDataResult
			{
				Data = a.Data.Where(kv => r.Keys == null || r.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value }),
			};
		}

		internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest r)
		{
			var a = Me;
			foreach (var kv in r.Data)
				if (kv.Value == null) a.Data.Remove(kv.Key); else a.Data[kv.Key] = kv.Value;
			Save();
			return new UpdateUserDataResult();
		}

		internal static UpdatePlayerStatisticsResult UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r)
		{
			var a = Me;
			foreach (var s in r.Statistics) a.Stats[s.StatisticName] = s.Value;
			Save();
			return new UpdatePlayerStatisticsResult();
		}

		internal static GetPlayerStatisticsResult GetPlayerStatistics(GetPlayerStatisticsRequest r) => new GetPlayerStatisticsResult
		{
			Statistics = Me.Stats.Where(kv => r.StatisticNames == null || r.StatisticNames.Contains(kv.Key))
				.Select(kv => new StatisticValue { StatisticName = kv.Key, Value = kv.Value }).ToList(),
		};

		internal static GetUserInventoryResult GetUserInventory(GetUserInventoryRequest r)
		{
			var a = Me;
			return new GetUserInventoryResult
			{
				Inventory = a.Items.Select(i => new ItemInstance { ItemId = i }).ToList(),
				VirtualCurrency = Currencies.ToDictionary(c => c, c => Balance(a, c)),
			};
		}

		internal static ModifyUserVirtualCurrencyResult ModifyCurrency(string currency, int change)
		{
			int balance = Credit(Me, currency, change);
			Save();
			return new ModifyUserVirtualCurrencyResult { Balance = balance, BalanceChange = change };
		}

		/// <summary>The title lets no game client add currency (a title's default).</summary>
		internal static ModifyUserVirtualCurrencyResult AddUserVirtualCurrency(AddUserVirtualCurrencyRequest r) =>
			throw new Failure(403, PlayFabErrorCode.APINotEnabledForGameClientAccess, "Clients may not add virtual currency");

		internal static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r)
		{
			Me.DisplayName = r.DisplayName;
			Save();
			return new UpdateUserTitleDisplayNameResult { DisplayName = r.DisplayName };
		}

		internal static EmptyResult UpdateAvatarUrl(UpdateAvatarUrlRequest r)
		{
			Me.AvatarUrl = r.ImageUrl;
			Save();
			return new EmptyResult();
		}

		internal static LinkFacebookAccountResult LinkFacebookAccount(LinkFacebookAccountRequest r)
		{
			var me = Me;
			var other = Db.Accounts.FirstOrDefault(x => x != me && x.Facebook != null && x.Facebook == r.AccessToken);
			if (other != null && r.ForceLink != true)
				throw new Failure(400, PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another player");
			if (other != null)
				other.Facebook = null;
			me.Facebook = r.AccessToken;
			Save();
			return new LinkFacebookAccountResult();
		}

		internal static UnlinkFacebookAccountResult UnlinkFacebookAccount(UnlinkFacebookAccountRequest r)
		{
			if (Me.Facebook == null)
				throw new Failure(400, PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked to this player");
			Me.Facebook = null;
			Save();
			return new UnlinkFacebookAccountResult();
		}

		internal static GetPlayerProfileResult GetPlayerProfile(GetPlayerProfileRequest r)
		{
			var a = string.IsNullOrEmpty(r.PlayFabId) || r.PlayFabId == Me.Id ? Me : Find(r.PlayFabId);
			return new GetPlayerProfileResult { PlayerProfile = new PlayerProfileModel { PlayerId = a.Id, DisplayName = a.DisplayName, AvatarUrl = a.AvatarUrl, Created = a.Created } };
		}

		internal static GetPlayerCombinedInfoResult GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r)
		{
			var a = string.IsNullOrEmpty(r.PlayFabId) || r.PlayFabId == Me.Id ? Me : Find(r.PlayFabId);
			return new GetPlayerCombinedInfoResult
			{
				InfoResultPayload = new GetPlayerCombinedInfoResultPayload
				{
					UserVirtualCurrency = r.InfoRequestParameters?.GetUserVirtualCurrency == true ? Currencies.ToDictionary(c => c, c => Balance(a, c)) : null,
					UserVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>(),
				},
			};
		}

		internal static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest r)
		{
			_ = Me;
			return new GetCatalogItemsResult { Catalog = Catalog(r.CatalogVersion) };
		}

		/// <summary>Buys an item of the primary catalog at its price; a coin_shop_bundle_&lt;id&gt; gives the coins of coin_shop row id.</summary>
		internal static PurchaseItemResult PurchaseItem(PurchaseItemRequest r)
		{
			var a = Me;
			var item = Catalog(null).FirstOrDefault(i => i.ItemId == r.ItemId) ?? throw new Failure(400, PlayFabErrorCode.ItemNotFound, "Item not found: " + r.ItemId);
			if (r.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out uint price) || price != r.Price)
				throw new Failure(400, PlayFabErrorCode.InvalidParams, "Wrong price for " + r.ItemId + ": " + r.Price + " " + r.VirtualCurrency);
			Credit(a, r.VirtualCurrency, -(int)price);
			var bundle = Row("coin_shop", "id", r.ItemId.Substring("coin_shop_bundle_".Length));
			Credit(a, bundle["cur_type"].ToString(), int.Parse(bundle["cur_quantity"].ToString()));
			Save();
			return new PurchaseItemResult();
		}

		/// <summary>Accepts a Google Play receipt (JSON with productId) for a product of the title: a credit_shop pack gives its
		/// quantity of currency_type, data/server.json "sku_grants" lists other grants, bundle packs give nothing here.</summary>
		internal static ValidateGooglePlayPurchaseResult ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r)
		{
			var a = Me;
			JsonObject receipt = null;
			try { receipt = JsonWrapper.DeserializeObject<JsonObject>(r.ReceiptJson); }
			catch (Exception) { }
			string sku = receipt != null && receipt.TryGetValue("productId", out var id) ? id?.ToString() : null;
			var grants = (JsonObject)Config["sku_grants"];
			var credit = sku == null ? null : Row("credit_shop", "storegoogle", sku);
			if (credit != null)
				Credit(a, credit["currency_type"].ToString(), int.Parse(credit["quantity"].ToString()));
			else if (sku != null && grants.TryGetValue(sku, out var grant))
				foreach (var kv in (JsonObject)grant) Credit(a, kv.Key, Convert.ToInt32(kv.Value));
			else if (sku == null || Row("bundle_pack", "storegoogle", sku) == null)
				throw new Failure(400, PlayFabErrorCode.InvalidReceipt, "Receipt is not for a product of this title: " + sku);
			a.Items.Add(sku);
			Save();
			return new ValidateGooglePlayPurchaseResult();
		}

		internal static ValidateIOSReceiptResult ValidateIOSReceipt(ValidateIOSReceiptRequest r) =>
			throw new Failure(400, PlayFabErrorCode.InvalidReceipt, "App Store receipts cannot be verified here");

		internal static RestoreIOSPurchasesResult RestoreIOSPurchases(RestoreIOSPurchasesRequest r) =>
			throw new Failure(400, PlayFabErrorCode.InvalidReceipt, "App Store receipts cannot be verified here");

		/// <summary>Players with the statistic, best first. aroundMe centres the window on the player (who counts with 0 if
		/// unranked); friendsOnly keeps the player and, with facebook, the Facebook-linked players when the player is linked.</summary>
		internal static List<PlayerLeaderboardEntry> Leaderboard(string stat, bool aroundMe, bool friendsOnly, bool facebook, int start, int? max)
		{
			var me = Me;
			var ranked = Db.Accounts.Where(x => x == me ? aroundMe || x.Stats.ContainsKey(stat)
				: x.Stats.ContainsKey(stat) && (!friendsOnly || (facebook && me.Facebook != null && x.Facebook != null)))
				.OrderByDescending(x => Stat(x, stat)).ThenBy(x => x.Created).ToList();
			int count = max ?? 10;
			if (aroundMe)
				start = Math.Max(0, Math.Min(ranked.IndexOf(me) - count / 2, ranked.Count - count));
			return ranked.Skip(start).Take(count).Select(x => new PlayerLeaderboardEntry
			{
				PlayFabId = x.Id, DisplayName = x.DisplayName, StatValue = Stat(x, stat), Position = ranked.IndexOf(x),
				Profile = new PlayerProfileModel { PlayerId = x.Id, DisplayName = x.DisplayName, AvatarUrl = x.AvatarUrl },
			}).ToList();
		}

		internal static AndroidDevicePushNotificationRegistrationResult AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest r)
		{
			if (!Me.PushTokens.Contains(r.DeviceToken))
				Me.PushTokens.Add(r.DeviceToken);
			Save();
			return new AndroidDevicePushNotificationRegistrationResult();
		}

		// ---------------------------------------------------------------- CloudScript

		internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest r)
		{
			if (r.FunctionName == FailingFunction)
				throw new Failure(503, PlayFabErrorCode.ServiceUnavailable, "Service Unavailable");
			var a = Me;
			var p = JsonWrapper.DeserializeObject<JsonObject>(JsonWrapper.SerializeObject(r.FunctionParameter)) ?? new JsonObject();
			string S(string key) => p.TryGetValue(key, out var v) && v != null ? v.ToString() : "";
			int I(string key) => p.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v) : 0;
			bool win = p.TryGetValue("result_game", out var w) && w is bool b && b;
			s_Logs = new List<LogStatement>();
			try
			{
				object result;
				switch (r.FunctionName)
				{
					case "InitializeNewUser":
						result = One("response", InitUser(a) ? "True" : "False");
						break;
					case "ResetPlayerData":
						a.Data.Clear();
						a.Stats.Clear();
						a.Items.Clear();
						result = One("response", "True");
						break;
					case "ResetPlayerCurr":
						foreach (var c in Currencies) a.Currency[c] = 0;
						result = One("response", "True");
						break;
					case "EndGame":
						result = EndGame(a, S("race_id"), win);
						break;
					case "EndGameMultiplayer":
						result = EndGameMultiplayer(a, win, I("trophies_old"));
						break;
					case "DoubleReward":
						// The reward of the player's last won race, once more.
						int amount = a.LastReward;
						if (amount > 0)
							Credit(a, a.LastRewardCur, amount);
						a.LastReward = 0;
						result = One("response", amount > 0 ? "True" : "False", "reward", amount, "currency", a.LastRewardCur);
						break;
					case "WriteReplayGG":
						Db.Replays.RemoveAll(x => x.Owner == a.Id && x.Arena == S("race_id") && x.Track == S("track_id"));
						Db.Replays.Add(new Replay { Owner = a.Id, Arena = S("race_id"), Track = S("track_id"), Json = S("replay") });
						result = One("response", "True");
						break;
					case "ReadReplayGG":
						// Another player's latest replay of this arena and track, else the seed replay of data/.
						var stored = Db.Replays.LastOrDefault(x => x.Owner != a.Id && x.Arena == S("arenaId") && x.Track == S("circuitId"));
						Log(stored != null ? "Replay of " + stored.Owner : "Seed replay");
						result = One("response", JsonWrapper.DeserializeObject<JsonObject>(stored?.Json ?? File.ReadAllText(DataFile("replays/seed.json"))));
						break;
					case "BuyCrate":
						var crate = Row("crate_shop", "id", S("crateId")) ?? throw new Failure(400, PlayFabErrorCode.ItemNotFound, "No crate " + S("crateId"));
						string cur = crate["cur_type_cost"].ToString();
						int cost = int.Parse(crate["cur_quantity_cost"].ToString());
						if (Balance(a, cur) < cost)
						{
							Log("Not enough " + cur + " for crate " + crate["id"]);
							result = One("response", "False", "loot", new JsonArray());
							break;
						}
						Credit(a, cur, -cost);
						result = One("response", "True", "loot", Loot(crate["loot_box"].ToString()));
						break;
					case "DropCards":
						result = Loot(S("lootId"));
						break;
					case "RewardSpinAndWin":
						result = Spin(a, S("tableId"));
						break;
					case "useCurrencies":
						if (I("value") < 0)
							throw new Failure(400, PlayFabErrorCode.InvalidParams, "useCurrencies spends, it does not credit: " + I("value"));
						Log("Spent for " + S("eventName"));
						result = One("Balance", Credit(a, S("currency"), -I("value")));
						break;
					case "CardsMaxLvl":
						Credit(a, "C1", I("c1"));
						Credit(a, "C2", I("c2"));
						Credit(a, "BO", I("bo"));
						if (S("cd") != "")
							a.Data["cards"] = S("cd");
						result = One("response", "True");
						break;
					case "CollectDaily":
						result = CollectDaily(a, S("questId"));
						break;
					default:
						throw new Failure(400, PlayFabErrorCode.CloudScriptNotFound, "No function named " + r.FunctionName + " was found to execute");
				}
				Save();
				return new ExecuteCloudScriptResult { FunctionResult = result, Logs = s_Logs };
			}
			finally
			{
				s_Logs = null;
			}
		}

		/// <summary>A career race ended: xp_w/xp_l; on a win rew_w in rew_w_cur, races_won, the career counters and loot_w (to a
		/// lootbox slot).</summary>
		static JsonArray EndGame(Account a, string raceId, bool win)
		{
			string[] race = Table("race_list").Select(x => x.ToString().Split('@')).FirstOrDefault(f => f[0] == raceId);
			int xp = Stat(a, "xp"), rewxp = race == null ? 0 : int.Parse(race[win ? 10 : 11]);
			string lootbox = "0";
			a.LastReward = 0;
			if (race == null)
				Log("Unknown race " + raceId);
			else if (win)
			{
				Reward(a, race[14], int.Parse(race[13]));
				Won(a, raceId);
				a.Stats["career_races_won"] = Stat(a, "career_races_won") + 1;
				// Winning the ladder's current main race moves to the next step; other side races count towards it.
				var ladder = Table("career_main").OfType<JsonObject>().Select(o => o["id"] + "@" + o["race_id"]).ToList();
				int step = Stat(a, "main_career_races_won");
				if (ladder.Contains(step + "@" + raceId))
				{
					if (ladder.Any(s => s.StartsWith((step + 1) + "@")))
					{
						a.Stats["main_career_races_won"] = step + 1;
						a.Stats["main_career_current_races_won"] = 0;
					}
				}
				else if (int.Parse(race[15]) <= 0)
					a.Stats["main_career_current_races_won"] = Stat(a, "main_career_current_races_won") + 1;
				if (race[12] != "")
					lootbox = AddLootbox(a, race[12]);
			}
			AddXp(a, rewxp);
			return One("xp", xp, "rewxp", rewxp, "career_races_won", Stat(a, "career_races_won"), "main_career_races_won", Stat(a, "main_career_races_won"),
				"main_career_current_races_won", Stat(a, "main_career_current_races_won"), "lootbox", lootbox);
		}

		/// <summary>An arena race ended: trophies from trophies_old, the arena they reach, xp, and on a win rew and a loot_w pick (to
		/// a lootbox slot).</summary>
		static JsonArray EndGameMultiplayer(Account a, bool win, int trophiesOld)
		{
			var arenas = Table("multiplayer_arena").OfType<JsonObject>().OrderBy(o => N(o, "trophies_down")).ToList();
			int i = Math.Max(0, arenas.FindIndex(o => a.Data.TryGetValue("arena_id", out var id) && o["id"].ToString() == id));
			var arena = arenas[i];
			int xp = Stat(a, "xp"), rewxp = N(arena, win ? "xp_w" : "xp_l");
			int trophies = Math.Max(0, trophiesOld + (win ? N(arena, "trophies_w") : -N(arena, "trophies_l")));
			a.Stats["trophies"] = trophies;
			while (i + 1 < arenas.Count && trophies >= N(arenas[i], "trophies_up")) i++;
			while (i > 0 && trophies < N(arenas[i], "trophies_down")) i--;
			a.Data["arena_id"] = arenas[i]["id"].ToString();
			a.LastReward = 0;
			string lootbox = "0";
			if (win)
			{
				Reward(a, arena["rew_cur"].ToString(), N(arena, "rew"));
				Won(a, arena["id"].ToString());
				lootbox = AddLootbox(a, Pick(((JsonArray)arena["loot_w"]).Select(e => e.ToString().Split('#')).Select(e => (e[0], int.Parse(e[1]))).ToList()));
			}
			AddXp(a, rewxp);
			return One("xp", xp, "rewxp", rewxp, "trophie", trophies, "lootbox", lootbox, "arena", a.Data["arena_id"]);
		}

		/// <summary>One spin of spin_normal (costs SW) or spin_premium (costs SP): a random slot; currency slots pay their quantity,
		/// crate slots drop the cards of their lootbox.</summary>
		static JsonArray Spin(Account a, string tableId)
		{
			if (tableId != "spin_normal" && tableId != "spin_premium")
				throw new Failure(400, PlayFabErrorCode.InvalidParams, "No spin table " + tableId);
			string cur = tableId == "spin_premium" ? "SP" : "SW";
			if (Balance(a, cur) < 1)
			{
				Log("No " + cur + " left");
				return One("response", "False");
			}
			Credit(a, cur, -1);
			var slots = Table(tableId);
			var prize = (JsonObject)slots[SpinSlot ?? s_Random.Next(slots.Count)];
			var loot = new JsonArray();
			if (prize["currency"].ToString() != "")
				Credit(a, prize["currency"].ToString(), Convert.ToInt32(prize["quantity"]));
			else
				loot = Loot(prize["crate_id"].ToString());
			return One("response", "True", "ResultItemId", prize["name"].ToString(), "loot", loot);
		}

		/// <summary>The reward of a daily quest (title data "daily_quests"), once a day.</summary>
		static JsonArray CollectDaily(Account a, string questId)
		{
			string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			if (a.QuestDay != today)
			{
				a.QuestDay = today;
				a.QuestsCollected.Clear();
			}
			var quest = Table("daily_quests").OfType<JsonObject>().FirstOrDefault(q => q["id"].ToString() == questId)
				?? throw new Failure(400, PlayFabErrorCode.ItemNotFound, "No daily quest " + questId);
			if (a.QuestsCollected.Contains(questId))
				throw new Failure(400, PlayFabErrorCode.InvalidParams, "Daily quest " + questId + " already collected today");
			a.QuestsCollected.Add(questId);
			Credit(a, quest["rew_type"].ToString(), N(quest, "rew"));
			return One("response", "True", "rew", N(quest, "rew"), "rew_type", quest["rew_type"].ToString());
		}
	}
}

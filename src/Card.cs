/*
 * Holds game card definitions read from JSON title data, and the player's card instances built on
 * them. Parse methods on the nested Rarity, Stat, Curr and Data classes fill static dictionaries
 * keyed by id. Each Card instance is an id plus a two-int quantity/level array, and it reads its
 * label, cosmetics and per-level values by looking its id up in Data and in its rarity's level
 * table. Data must be parsed before cards are built, and so must Rarity for any card with a
 * non-negative rarity, because constructors and Add normalize levels against those tables. Static
 * helpers then filter owned cards, apply and serialize equipment slot maps, and turn equipped
 * levels into bike stat values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using AssetBundles;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;

public class Card
{
	/// <summary>
	/// Card id, matched against Card.Data.objectList keys.
	/// </summary>
	public string i;
	/// <summary>
	/// Two slots: index 0 is the quantity owned and index 1 is the level, where -1 marks a locked
	/// card; INDEXES names these positions.
	/// </summary>
	public int[] v;
	public enum INDEXES { QUANTITY, LEVEL }

	/// <summary>
	/// Per-instance caches filled by LoadAsset; once set they are returned without reloading.
	/// </summary>
	Texture diffuse;
	Texture normal;
	Mesh mesh;

	/// <summary>
	/// The player's cards keyed by id; null until Init or Add runs, so GetCard and the static
	/// queries need one of those first.
	/// </summary>
	public static Dictionary<string, Card> objectList;

	//! Titledata containers
	public abstract class BaseDataLvled
	{
		public string id;
		/// <summary>
		/// One entry per level, in level order; the list index is the level.
		/// </summary>
		public List<Lvl> ld;	//Levels.

		public class Lvl
		{
			/// <summary>
			/// Quantity threshold for reaching this level; negative thresholds are stored as
			/// int.MaxValue so they can never be reached.
			/// </summary>
			public int q;
			/// <summary>
			/// '#'-separated per-level values; for rarities, index 0 is the upgrade cost and index
			/// 1 an optional currency.
			/// </summary>
			public string[] v;
		}
	}

	/// <summary>
	/// Rarity tier whose level table gives the quantity thresholds and costs shared by all cards of
	/// that rarity.
	/// </summary>
	public class Rarity : BaseDataLvled
	{
		/// <summary>
		/// Key in Rarity.objectList; this int hides the inherited string id, which the parser
		/// leaves unset.
		/// </summary>
		public int id;
		public float shopC1;	//Percentage of new entities that will have this rarity when showing on shop: 0 equal chance to others, 1 will absolutely only be this rarity.
		/// <summary>
		/// Second '#' piece of the "c" field; float.MinValue when absent or empty, as with shopC1.
		/// </summary>
		public float shopC2;
		/// <summary>
		/// Parsed from the '#'-separated "s" field; empty pieces become 1.
		/// </summary>
		public int[] shopQuantities;

		public static Dictionary<int, Rarity> objectList;

		/// <summary>
		/// Replaces objectList on every call, so a second call discards earlier rarities.
		/// </summary>
		public static void ParseCardsRarity(JsonArray deserializedResult)
		{
			objectList = new Dictionary<int, Rarity>();
			for(int i = 0; i < deserializedResult.Count; i++)
			{
				var entryData = deserializedResult[i] as JsonObject;
				// For example "0.2#0.5" gives shopC1 0.2 and shopC2 0.5, while "0.2" alone leaves
				// shopC2 at float.MinValue.
				string[] splitProbabilities = entryData.KeyToString("c").Split('#');
				Rarity r = new Rarity()
				{
					id = entryData.KeyToInt("r"),
					shopC1 = !string.IsNullOrEmpty(splitProbabilities[0]) ? float.Parse(splitProbabilities[0]) : float.MinValue,
					shopC2 = ((splitProbabilities.Length > 1 && !string.IsNullOrEmpty(splitProbabilities[1])) ? float.Parse(splitProbabilities[1]) : float.MinValue),
					ld = new List<Lvl>(),
				};
				string[] shopquants = entryData.KeyToString("s").Split('#');
				r.shopQuantities = new int[shopquants.Length];
				for(int s = 0; s < shopquants.Length; s++)
					r.shopQuantities[s] = !string.IsNullOrEmpty(shopquants[s]) ? int.Parse(shopquants[s]) : 1;

				JsonArray ld = entryData.KeyToJArray("ld");
				for(int j = 0; j < ld.Count; j++)
				{
					var lvlData = ld[j] as JsonObject;
					r.ld.Add(new Lvl()
					{
						q = lvlData.KeyToInt("q"),
						v = lvlData.KeyToString("v").Split('#'),
					});
					if(r.ld[j].q < 0)
						r.ld[j].q = int.MaxValue;
				}
				// Duplicate ids keep the first entry and only log the later ones.
				if(objectList.ContainsKey(r.id))
					Debug.LogError("[CARD TITLEDATA PARSE] Static dictionary already contains a rarity data with id '" + r.id + "' the new one will not be added to the list.");
				else
					objectList.Add(r.id, r);
			}
		}

		/// <summary>
		/// Upgrade cost for a level, taken from its first value; throws on an out-of-range level or
		/// a non-numeric value.
		/// </summary>
		public int LvlCost(int lvl)
		{
			return int.Parse(ld[lvl].v[0]);
		}

		/// <summary>
		/// The currency comes from an optional second value; a level with a single value defaults
		/// to C1.
		/// </summary>
		public CurrencyType LvlCostCurrency(int lvl)
		{
			if(ld[lvl].v.Length > 1)
				return UtilClass.GetCurrencyTypeFromString(ld[lvl].v[1]);
			return CurrencyType.C1;
		}
	}

	/// <summary>
	/// Per-stat level table; each level lists one or more float values, selected by value index.
	/// </summary>
	public class Stat : BaseDataLvled
	{
		public string lb;
		public string i;
		/// <summary>
		/// Hides the base list so that levels use Stat.Lvl, which has values but no quantity
		/// threshold.
		/// </summary>
		public new List<Lvl> ld;

		public static Dictionary<string, Stat> objectList;

		/// <summary>
		/// Looks the icon name up through objectList rather than this instance, so the stat must be
		/// registered under its id; nothing is cached.
		/// </summary>
		public Sprite Icon()
		{
			return Resources.Load<Sprite>("Img/Cards/" + objectList[id].i);
		}

		public static void ParseCardsStats(JsonArray deserializedResult)
		{
			objectList = new Dictionary<string, Stat>();
			for(int i = 0; i < deserializedResult.Count; i++)
			{
				var entryData = deserializedResult[i] as JsonObject;
				Card.Stat s = new Card.Stat()
				{
					id = entryData.KeyToString("id"),
					lb = entryData.KeyToString("lb"),
					i = entryData.KeyToString("i"),
					ld = new List<Lvl>(),
				};
				JsonArray ld = entryData.KeyToJArray("ld");
				for(int j = 0; j < ld.Count; j++)
				{
					var lvlData = ld[j] as JsonObject;
					s.ld.Add(new Card.Stat.Lvl()
					{
						v = lvlData.KeyToString("v").Split('#'),
					});
				}
				if(objectList.ContainsKey(s.id))
					Debug.LogError("[CARD TITLEDATA PARSE] Static dictionary already contains a stat data with id '" + s.id + "' the new one will not be added to the list.");
				else
					objectList.Add(s.id, s);
			}
		}

		/// <summary>
		/// In GetStat the level passed here is the summed equipped level from GetStatLvl, so the
		/// table needs entries up to that sum.
		/// </summary>
		public float ValueFloat(int level, int valueIndex = 0)
		{
			return float.Parse(ld[level].v[valueIndex]);
		}

		public new class Lvl
		{
			public string[] v;
		}
	}

	public abstract class BaseData
	{
		public const string avatarUrl = "https://storage.googleapis.com/{0}/av_";
		public const char valueListSeparator = '#';
		public const string dirIcon = "Img/Cards/";
		public string id;
		public string lb;
		public string i;
		public string[] v;
		Sprite sprite;

		protected BaseData() {}

		/// <summary>
		/// Caches the sprite: Resources is tried first, then the sprite asset bundle, and whichever
		/// succeeds is kept for later calls.
		/// </summary>
		public Sprite Icon()
		{
			if(sprite == null)
				sprite = Resources.Load<Sprite>(dirIcon + i);
			
			if(sprite == null)
				sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleSprite, dirIcon + i);
			return sprite;
		}
	}

	public class Curr : BaseData
	{
		public static Dictionary<string, Curr> objectList;

		public static bool IsCardCurrency(BaseData cardData)
		{
			return IsCardCurrency(cardData.id);
		}

		/// <summary>
		/// Currency cards are recognized only by the substring "cu_" anywhere in the id.
		/// </summary>
		public static bool IsCardCurrency(string id)
		{
			return id.Contains("cu_");
		}

		/// <summary>
		/// v is read as the currency type at index 0 and the integer amount at index 1; a second
		/// value of "100" gives 100.
		/// </summary>
		public int Currency()
		{
			return int.Parse(v[1]);
		}

		public CurrencyType CurrencyType()
		{
			return UtilClass.GetCurrencyTypeFromString(v[0]);
		}

		/// <summary>
		/// Rebuilds Curr.objectList from scratch; duplicates are logged and skipped.
		/// </summary>
		public static void ParseCardsCurr(JsonArray deserializedResult)
		{
			objectList = new Dictionary<string, Curr>();
			for(int i = 0; i < deserializedResult.Count; i++)
			{
				var entryData = deserializedResult[i] as JsonObject;
				Card.Curr s = new Card.Curr()
				{
					id = entryData.KeyToString("id"),
					lb = entryData.KeyToString("lb"),
					i = entryData.KeyToString("i"),
					v = entryData.KeyToString("v").Split('#'),
				};
				if(objectList.ContainsKey(s.id))
					Debug.LogError("[CARD TITLEDATA PARSE] Static dictionary already contains a card with id '" + s.id + "' the new one will not be added to the list.");
				else
					objectList.Add(s.id, s);
			}
		}
	}

	/// <summary>
	/// Card definition from title data: label, icon name, '#'-separated values and a rarity index
	/// into Rarity.objectList.
	/// </summary>
	public class Data : BaseData
	{
		public const string dirCustomization = "Bike/";
		public const string assetbundleCustomization = "bike";

		/// <summary>
		/// Slot ids; default card ids such as bt_001 begin with their slot id, which lets substring
		/// filters such as ObjectListFromId and OwnedCards select one slot's cards.
		/// </summary>
		public const string idBoot = "bt";
		public const string idChas = "ch";
		public const string idExau = "ex";
		public const string idGogg = "go";
		public const string idHBar = "hb";
		public const string idHelm = "he";
		public const string idHGrp = "hg";
		public const string idSeat = "se";
		public const string idSuit = "st";
		public const string idSpri = "su";
		public const string idOrig = "or";	//Original when unlocked all fields are changeable.
		public const string idOrig1 = idOrig + "1";
		public const string idOrig2 = idOrig + "2";
		public const string idKit = "kit";

		/// <summary>
		/// Cost indexes a rarity level's values while the other indices index Data.v, so cost and
		/// diffuse both being 0 do not collide.
		/// </summary>
		public const int valueIndexCost = 0;
		public const int valueIndexDiffuse = 0;
		public const int valueIndexNormal = 1;
		public const int valueIndexColor = 2;
		public const int valueIndexMesh = 3;

		public static char[] separatorMatName = new char[2]{'_', ' '};
		//Hard coded default values.
		public static Dictionary<string, string> cardsEquippedDefault = new Dictionary<string, string>()
		{
			{idBoot, "bt_001"},
			{idChas, "ch_003"},
			{idExau, "ex_001"},
			{idGogg, "go_001"},
			{idHGrp, "hg_002"},
			{idHBar, "hb_002"},
			{idHelm, "he_002"},
			{idSeat, "se_002"},
			{idSuit, "st_002"},
			{idSpri, "su_002"},
			{idOrig, idOrig},
		};

		/// <summary>
		/// Rarity key; a negative value makes LvlControl and OwnedOnInit skip the card.
		/// </summary>
		public int r;
		public static Dictionary<string, Data> objectList;

		/// <summary>
		/// Logs a missing rarity, after which the dictionary indexer still throws
		/// KeyNotFoundException.
		/// </summary>
		public Rarity R()
		{
			if(!Rarity.objectList.ContainsKey(r))
				Debug.LogError("[CARD DATA] ERROR: Card.Rarity objectList does not contain rarity index: " + r + " from id " + id);
			return Rarity.objectList[r];
		}

		/// <summary>
		/// Stats are keyed by the card id itself, not by a separate stat id.
		/// </summary>
		public Stat S()
		{
			if(!Stat.objectList.ContainsKey(id))
				Debug.LogError("[CARD DATA] ERROR: Card.Rarity objectList does not contain stat id: " + id);
			return Stat.objectList[id];
		}

		/// <summary>
		/// Plain substring match on the key, so a partial id matches anywhere in an id, not only at
		/// its start.
		/// </summary>
		public static Dictionary<string, Data> ObjectListFromId(string partialId)
		{
			Dictionary<string, Data> objectsFiltered = new Dictionary<string, Data>();
			foreach(var kvp in objectList)
				if(kvp.Key.Contains(partialId))
					objectsFiltered.Add(kvp.Key, kvp.Value);

			return objectsFiltered;
		}
		#region parse
		/// <summary>
		/// Clears objectList once, then ParseCards appends each listed key's JSON array, so cards
		/// can be split across several title data entries.
		/// </summary>
		public static void ParseCardsFromDict(Dictionary<string, string> dict, List<string> keys)
		{
			objectList = new Dictionary<string, Data>();
			foreach(string s in keys)
				ParseCards(JsonWrapper.DeserializeObject<JsonArray>(dict[s]));
		}

		/// <summary>
		/// Appends to the existing objectList without resetting it, so the dictionary must already
		/// exist, for example from ParseCardsFromDict.
		/// </summary>
		public static void ParseCards(JsonArray deserializedResult)
		{
			for(int i = 0; i < deserializedResult.Count; i++)
			{
				var entryData = deserializedResult[i] as JsonObject;
				Card.Data s = new Card.Data()
				{
					id = entryData.KeyToString("id"),
					lb = entryData.KeyToString("lb"),
					i = entryData.KeyToString("i"),
					v = entryData.KeyToString("v").Split('#'),
					r = entryData.KeyToInt("r"),
				};
				if(objectList.ContainsKey(s.id))
					Debug.LogError("[CARD TITLEDATA PARSE] Static dictionary already contains a card with id '" + s.id + "' the new one will not be added to the list.");
				else
					objectList.Add(s.id, s);
			}
		}
		#endregion parse
	}
	#region Methods
	//! Non static implementation

	public Card()
	{
		// This constructor skips LvlControl, so it needs no title data.
		i = string.Empty;
		v = new int[2];
	}

	public Card(string id)
	{
		i = id;
		v = new int[2];
		// The quantity starts at 0, so LvlControl locks the card (level -1) whenever its rarity's
		// first threshold is above 0.
		LvlControl();
	}

	public int Qnt()
	{
		return v[0];
	}

	public int Lvl()
	{
		return v[1];
	}

	/// <summary>
	/// Logs a missing id before the lookup, which then throws.
	/// </summary>
	public Data CardData()
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] ERROR: Card.Data objectList does not contain id: " + i);
		return Data.objectList[i];
	}

	public Rarity RarityData()
	{
		return CardData().R();
	}

	public Stat StatData()
	{
		return CardData().S();
	}

	//~Level data related

	public string[] CardLvlValues()
	{
		// Level values come from the card's rarity, not the card itself, at the current level
		// given by LvlCur.
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get level values for card '" + i + "': card not in dictionary.");
		return RarityData().ld[LvlCur()].v;
	}

	public string ValueLvlString(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get string level value for card '" + i + "': card not in dictionary.");
		return RarityData().ld[LvlCur()].v[valueIndex];
	}

	public float ValueLvlFloat(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get float level value for card '" + i + "': card not in dictionary.");
		return float.Parse(RarityData().ld[LvlCur()].v[valueIndex]);
	}

	public int ValueLvlInt(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get int level value for card '" + i + "': card not in dictionary.");
		return int.Parse(RarityData().ld[LvlCur()].v[valueIndex]);
	}

	//~Titledata values
	public string[] CardValues()
	{
		// Unlike the level accessors above, these read the card's own title data values.
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get values for card '" + i + "': card not in dictionary.");
		return CardData().v;
	}

	public string ValueString(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get string value for card '" + i + "': card not in dictionary.");
		return CardData().v[valueIndex];
	}

	public float ValueFloat(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get float value for card '" + i + "': card not in dictionary.");
		return float.Parse(CardData().v[valueIndex]);
	}

	public int ValueInt(int valueIndex = 0)
	{
		if(!Data.objectList.ContainsKey(i))
			Debug.LogError("[CARD DATA] Cannot get int value for card '" + i + "': card not in dictionary.");
		return int.Parse(CardData().v[valueIndex]);
	}

	//~Values

	public int GetLvlCost()
	{
		// An empty list or an empty first value means no cost, which gives 0 instead of a parse
		// failure.
		if(CardLvlValues().Length > 0 && !string.IsNullOrEmpty(ValueLvlString(Data.valueIndexCost)))
			return ValueLvlInt(Data.valueIndexCost);
		return 0;
	}

	//! Cosmetic related
	public Texture GetDiffuse()
	{
		// Value index 0 names the diffuse texture; a missing or empty entry returns whatever is
		// already cached, possibly null.
		if(CardValues().Length > Data.valueIndexDiffuse && !string.IsNullOrEmpty(ValueString(Data.valueIndexDiffuse)))
			LoadAsset<Texture>(Data.dirCustomization, Data.assetbundleCustomization, ValueString(Data.valueIndexDiffuse), ref diffuse);
		return diffuse;
	}

	public Texture GetNormal()
	{
		if(CardValues().Length > Data.valueIndexNormal && !string.IsNullOrEmpty(ValueString(Data.valueIndexNormal)))
			LoadAsset<Texture>(Data.dirCustomization, Data.assetbundleCustomization, ValueString(Data.valueIndexNormal), ref normal);
		return normal;
	}

	public Color GetColor()
	{
		if(CardValues().Length > Data.valueIndexColor && !string.IsNullOrEmpty(ValueString(Data.valueIndexColor)))
		{
			Color c;
			// The colour is stored without its leading '#', so "FF0000" parses as red; text that
			// fails to parse falls through to white.
			if(ColorUtility.TryParseHtmlString("#" + ValueString(Data.valueIndexColor), out c))
				return c;
		}
		return Color.white;
	}

	public Mesh GetMesh()
	{
		if(CardValues().Length > Data.valueIndexMesh && !string.IsNullOrEmpty(ValueString(Data.valueIndexMesh)))
			LoadAsset<Mesh>(Data.dirCustomization, Data.assetbundleCustomization, ValueString(Data.valueIndexMesh), ref mesh);
		return mesh;
	}

	/// <summary>
	/// Loads only into an empty reference, so the first successful load sticks; Resources uses the
	/// directory plus the name, while the bundle lookup uses the bare name.
	/// </summary>
	void LoadAsset<T>(string directory, string assetbundle, string name, ref T t)
	where T : UnityEngine.Object
	{
		if(t == null)
			t = Resources.Load<T>(directory + name);
		if(t == null)
			t = AssetBundleManager.GetAsset<T>(assetbundle, name);
	}

	public bool Owned()
	{
		return Owned(i);
	}

	/// <summary>
	/// Finds the highest level whose threshold the quantity reaches. With thresholds {0,5,20} and
	/// Qnt 7 it returns 1; any quantity of 20 or more returns the last index, and a quantity below
	/// the first threshold (a locked card) returns 0.
	/// </summary>
	int LvlIndexOnTitledata()
	{
		for(int i = 0; i < RarityData().ld.Count; i++)
		{
			if(i + 1 >= RarityData().ld.Count
			|| ((i == 0 || Qnt() >= RarityData().ld[i].q) && Qnt() < RarityData().ld[i + 1].q)
			)
				return i;
		}

		// Reached only when the level list is empty; the loop's i is out of scope here, so the
		// message uses the card's id.
		Debug.LogError("[CARD DATA] Card id '" + i + "' did not find a correspondence with owned quantity not present in titledata.");
		return 0;
	}

	/// <summary>
	/// A stored level of -1 (locked) is replaced by the level the quantity implies; otherwise the
	/// stored level wins, even when the quantity would suggest another.
	/// </summary>
	public int LvlCur()
	{
		return Lvl() < 0 ? LvlIndexOnTitledata() : Lvl();
	}

	/// <summary>
	/// Highest level index; a rarity with three levels gives 2.
	/// </summary>
	public int LvlMax()
	{
		return RarityData().ld.Count - 1;
	}

	public int LvlCurDisplay()
	{
		return LvlCur() + 1;
	}

	/// <summary>
	/// Normalizes the stored level against the rarity's first threshold, and the last check
	/// overrides earlier resets: with a first threshold of 2, quantity 1 and level -1, the third
	/// check sets 0 and the fourth restores -1, while quantity 3 keeps 0.
	/// </summary>
	public void LvlControl()
	{
		// Cards without a rarity are left untouched.
		if(Card.Data.objectList[i].r < 0)
			return;

		if(Qnt() == 0 && Card.Data.objectList[i].R().ld[0].q > 0)
			v[1] = -1;
		if(Lvl() == -1 && Card.Data.objectList[i].R().ld[0].q == 0)	//If card is unlocked by default but saved lvl is -1 reset to 0
			v[1] = 0;
		if(Lvl() == -1 && Qnt() > 0)	//If card is unlocked but saved lvl is -1 reset to 0
			v[1] = 0;
		if(Qnt() < Card.Data.objectList[i].R().ld[0].q)
			v[1] = -1;
	}

	/// <summary>
	/// Get the number of cards that are not maxed and owned given an array of partial ids
	/// </summary>
	/// <param name="partialId">The partial id.</param>
	/// <returns></returns>
	public static int UpgradablesNum(string partialId)
	{
		return UpgradablesNum(new string[1] { partialId });
	}
	/// <summary>
	/// Get the number of cards that are not maxed and owned given an array of partial ids
	/// </summary>
	/// <param name="partialIds">The partial ids.</param>
	/// <returns></returns>
	public static int UpgradablesNum(List<string> partialIds)
	{
		return UpgradablesNum(partialIds.ToArray());
	}
	/// <summary>
	/// Get the number of cards that are not maxed and owned given an array of partial ids
	/// </summary>
	/// <param name="partialIds">The partial ids.</param>
	/// <returns></returns>
	public static int UpgradablesNum(string[] partialIds = null)
	{	//Owned == not maxed && has enough quantity
		// RemoveAll returns how many items it removed, so removing the upgradable cards from this
		// fresh list counts them; objectList itself is not changed.
		List<Card> cards = OwnedCards(partialIds);
		return cards.RemoveAll(IsUpgradable);
	}

	/// <summary>
	/// Get all cards that are not maxed and owned given a partial id
	/// </summary>
	/// <param name="partialId">The partial id.</param>
	/// <returns></returns>
	public static List<Card> Upgradables(string partialId)
	{
		return Upgradables(new string[1] { partialId });
	}
	/// <summary>
	/// Get all cards that are not maxed and owned given a list of partial ids
	/// </summary>
	/// <param name="partialIds">The partial ids.</param>
	/// <returns></returns>
	public static List<Card> Upgradables(List<string> partialIds)
	{
		return Upgradables(partialIds.ToArray());
	}
	/// <summary>
	/// Get all cards that are not maxed and owned given an array of partial ids
	/// </summary>
	/// <param name="partialIds">The partial ids.</param>
	/// <returns></returns>
	public static List<Card> Upgradables(string[] partialIds = null)
	{	//Owned == not maxed && has enough quantity
		List<Card> cards = OwnedCards(partialIds);
		cards.RemoveAll(IsNotUpgradable);
		// Returns a copy of the already filtered list.
		return new List<Card>(cards);
	}

	/// <summary>
	/// Can this card be upgraded?
	/// </summary>
	/// <param name="card">The card.</param>
	/// <returns></returns>
	public static bool IsUpgradable(Card card)
	{
		// Compares with the stored level, so a locked card needs the first threshold; with
		// thresholds {2,5}, level -1 and quantity 2 is upgradable.
		return card.LvlMax() > card.Lvl() && card.Qnt() >= card.QntLvlNext();
	}

	/// <summary>
	/// Opposite of IsUpgradable
	/// </summary>
	/// <param name="card">The card.</param>
	/// <returns></returns>
	public static bool IsNotUpgradable(Card card)
	{
		return !IsUpgradable(card);
	}

	public int QntLvlNext()
	{
		// Clamped so that a card at the last level reports that level's own threshold.
		return RarityData().ld[Mathf.Clamp(Lvl() + 1, 0, RarityData().ld.Count - 1)].q;
	}

	public int QntLvlMax()
	{
		return RarityData().ld[RarityData().ld.Count - 1].q;
	}

	public string Lbl()
	{
		return CardData().lb;
	}

	public Sprite Icon()
	{
		return CardData().Icon();
	}



	//! static implementation

	/// <summary>
	/// Get the card obj from an id. Instanciate if non existant within objectList
	/// </summary>
	public static Card GetCard(string id)
	{
		// A missing id is created with quantity 0 and stored, so later calls return the same
		// instance.
		if(!objectList.ContainsKey(id))
			objectList.Add(id, new Card(id));
		return objectList[id];
	}

	public static void Init()
	{
		// Registers every default-unlocked card; Data and Rarity must be parsed first.
		Add(OwnedOnInit());
	}

	public static List<Card> OwnedOnInit()
	{
		List<Card> cards = new List<Card>();
		foreach(var kvp in Card.Data.objectList)
		{
			// Default-unlocked means a rarity is set and its first threshold is 0 or below.
			if(Card.Data.objectList[kvp.Key].r >= 0 && Card.Data.objectList[kvp.Key].R().ld[0].q <= 0)
				cards.Add(new Card(kvp.Key) {v = new int[2]});
		}
		return cards;
	}

	/// <summary>
	/// Parse cards json result.
	/// </summary>
	public static List<Card> ParseCards(JsonObject o)
	{
		// The "o" field holds the card list as a JSON string, which is deserialized here.
		return JsonWrapper.DeserializeObject<List<Card>>(o.KeyToString("o", false));
	}

	#region Equip Serialize
	public static string Serialize(List<Card> cards, Dictionary<string, string> equip)
	{
		// Produces one object with "e" and "o" keys, shaped {"e":{...},"o":[...]}.
		return "{" + SerializeEquip(equip) + "," + SerializeCards(cards) + "}";
	}

	public static string SerializeCards(List<Card> l)
	{
		return "\"o\":" + JsonWrapper.SerializeObject(l);
	}
	#endregion Equip Serialize

	public static Dictionary<string, string> ParseEquip(JsonObject o)
	{
		return JsonWrapper.DeserializeObject<Dictionary<string, string>>(o.KeyToString("e", false));
	}

	public static string SerializeEquip(Dictionary<string, string> equip)
	{
		// A null map falls back to the defaults.
		return "\"e\":" + (equip == null ? JsonWrapper.SerializeObject(Card.Data.cardsEquippedDefault) : JsonWrapper.SerializeObject(equip));
	}

	public static string SerializeEquipLvl(Dictionary<string, string> equip)
	{
		// Builds an "l" fragment mapping each slot to its card's stored level, with 0 for cards
		// missing from objectList; like the other fragments it has no enclosing braces.
		Dictionary<string, int> lvl = new Dictionary<string, int>();
		foreach(var kvp in equip)
			lvl.Add(kvp.Key, (objectList.ContainsKey(kvp.Value)) ? objectList[kvp.Value].Lvl() : 0);
		return "\"l\":" + JsonWrapper.SerializeObject(lvl);
	}

	/// <summary>
	/// Copies every entry of equip into over, replacing existing slots and creating over when it is
	/// null.
	/// </summary>
	public static void EquipOver(Dictionary<string, string> equip, ref Dictionary<string, string> over)
	{
		if(over == null)
			over = new Dictionary<string, string>();

		foreach(var kvp in equip)
		{
			if(!over.ContainsKey(kvp.Key))
				over.Add(kvp.Key, kvp.Value);
			else
				over[kvp.Key] = kvp.Value;
		}
	}

	public static void EquipOver(Dictionary<string, object> equip, ref Dictionary<string, string> over)
	{
		// Values are converted with ToString before merging.
		EquipOver(objectExtensions.ToDictionary<string, string>(equip, k => k, v => v.ToString()), ref over);
	}

	public static Dictionary<string, string> EquipDefault()
	{
		// A copy, so editing the result leaves the defaults intact.
		return new Dictionary<string, string>(Card.Data.cardsEquippedDefault);
	}

	public static Dictionary<string, Card> Equipped(Dictionary<string, string> eq)
	{
		Dictionary<string, Card> equipped = new Dictionary<string, Card>();
		foreach(var kvp in eq)
			if(objectList.ContainsKey(kvp.Value))	// An empty or placeholder original slot holds no card.
				equipped.Add(kvp.Key, objectList[kvp.Value]);
		return equipped;
	}

	public static Card Equipped(Dictionary<string, string> eq, string eqId)
	{
		// eq must contain the original slot key. With an original equipped, each slot's card id
		// comes from the original's title data values, indexed by slot in the order below, and the
		// returned Card is new rather than taken from objectList.
		if(!string.IsNullOrEmpty(eq[Card.Data.idOrig]))
		{
			int m;
			switch(eqId)
			{
				case Card.Data.idBoot:	m = 0; break;
				case Card.Data.idChas:	m = 1; break;
				case Card.Data.idExau:	m = 2; break;
				case Card.Data.idGogg:	m = 3; break;
				case Card.Data.idHBar:	m = 4; break;
				case Card.Data.idHelm:	m = 5; break;
				case Card.Data.idHGrp:	m = 6; break;
				case Card.Data.idSeat:	m = 7; break;
				case Card.Data.idSuit:	m = 8; break;
				case Card.Data.idSpri:	m = 9; break;
				default:
					Debug.LogError("Card id type " + eqId + " is not valid.");
					m = 0;
					break;
			}

			// Throws if the original's id is not in Card.Data.objectList.
			return new Card(Card.DataValueString(eq[Card.Data.idOrig], m));
		}
		return Card.GetCard(eq[eqId]);
	}

	#region Equip
	public static bool EquipCard(ref Dictionary<string, string> to, string partialId, string cardId, bool partialInCardId = false)
	{
		return EquipCard(ref to, partialId, cardId, Owned(cardId), partialInCardId);
	}

	public static bool EquipCard(ref Dictionary<string, string> to, string partialId, string cardId, bool owned, bool partialInCardId = false)
	{
		// Slot ids are checked against the player's current equip map, not against to.
		if(!PlayerData.Instance.cardsEquip.ContainsKey(partialId))
		{
			Debug.LogError("[CARD DATA] Id '" + partialId + "' is not an equip slot.");
			return false;
		}

		if(owned && (!partialInCardId || cardId.Contains(partialId)))
		{
			// Any slot id containing "or" (or, or1, or2) writes only the original slot; other
			// slots set their card and clear the original, since an equipped original overrides
			// the individual parts.
			if(!partialId.Contains("or"))
			{
				to[partialId] = cardId;
				to[Card.Data.idOrig] = string.Empty;
			}
			else
				to[Card.Data.idOrig] = cardId;
			return true;
		}
		return false;
	}
	#endregion Equip
	/// <summary>
	/// Determine if the card is owned
	/// </summary>
	/// <param name="cardId">The card unformatted id.</param>
	/// <returns></returns>
	public static bool Owned(string cardId)
	{
		// Owned means registered in objectList with a level of 0 or more.
		return objectList.ContainsKey(cardId) && objectList[cardId].Lvl() >= 0;
	}

	/// <summary>
	/// Get owned cards given an id e.g. passing "bt" will get all boots. Passing null will get all cards.
	/// </summary>
	/// <param name="partialId">The partial id.</param>
	/// <returns></returns>
	public static List<Card> OwnedCards(string[] partialIds = null)
	{
		List<Card> ownedCards = new List<Card>();
		foreach(var kvp in objectList)
			if(kvp.Value.Qnt() > 0 && !kvp.Value.i.Contains(Card.Data.idKit) && FilterByPartialIds(partialIds, kvp.Value.i))
				ownedCards.Add(kvp.Value);
		return ownedCards;
	}

	public static List<Card.Data> AllData(string[] partialIds = null)
	{
		List<Card.Data> allData = new List<Card.Data>();
		foreach(var kvp in Card.Data.objectList)
			if(!kvp.Value.id.Contains(Card.Data.idKit) && FilterByPartialIds(partialIds, kvp.Value.id))
				allData.Add(kvp.Value);
		return allData;
	}

	private static bool FilterByPartialIds(string[] partialIds, string cardId)
	{
		// Null means no filter; otherwise any substring match accepts the id.
		if(partialIds == null)
			return true;

		for(int i = 0; i < partialIds.Length; i++)
			if(cardId.Contains(partialIds[i]))
				return true;
		return false;
	}

	public static List<Card.Data> AllDataRarity(int rarity = int.MinValue)
	{
		List<Card.Data> allData = new List<Card.Data>();
		foreach(var kvp in Card.Data.objectList)
			if(!kvp.Value.id.Contains(Card.Data.idKit) && FilterByRarity(rarity, kvp.Value))
				allData.Add(kvp.Value);
		return allData;
	}

	private static bool FilterByRarity(int rarity, Card.Data card)
	{
		// Any rarity not in Rarity.objectList, such as the int.MinValue default, disables the
		// filter.
		if(!Rarity.objectList.ContainsKey(rarity))
			return true;
		return card.r == rarity;
	}

	public static void Add(List<Card> list)
	{
		// Created lazily so that Add can also serve as the first initialization.
		if(objectList == null)
			objectList = new Dictionary<string, Card>();
		foreach(Card c in list)
		{
			if(!Data.objectList.ContainsKey(c.i))
			{
				Debug.LogError("[CARD DATA] Card Data objectList did not contain reference for card '" + c.i + "' it will be ignored.");
				continue;
			}
			// An existing entry is replaced, not merged.
			if(!objectList.ContainsKey(c.i))
				objectList.Add(c.i, c);
			else
				objectList[c.i] = c;
			// Normalizes the level after storing, for both new and replaced cards.
			c.LvlControl();
		}
	}

	#region Value/Strings
	/// <summary>
	/// float.MinValue signals a missing card; GetValue relies on it.
	/// </summary>
	public static float CardValueFloat(string cardId, int valueIndex = 0)
	{
		if(TitledataValid(cardId))
		{
			Card c = objectList[cardId];
			return c.ValueFloat(valueIndex);
		}
		return float.MinValue;
	}

	public static string CardValueString(string cardId, int valueIndex = 0)
	{
		if(TitledataValid(cardId))
		{
			Card c = objectList[cardId];
			return c.ValueString(valueIndex);
		}
		return string.Empty;
	}

	public static string DataValueString(string cardId, int valueIndex = 0)
	{
		Card.Data c = Card.Data.objectList[cardId];
		return c.v[valueIndex];
	}

	public static void GetValue(string name, int index, ref float stat)
	{
		// Leaves stat unchanged when the card is missing, so callers can pass a default in.
		if((CardValueFloat(name, index) != float.MinValue))
			stat = CardValueFloat(name, index);
	}

	public static void GetValue(string name, int index, ref string stat)
	{
		if(!string.IsNullOrEmpty(CardValueString(name, index)))
			stat = CardValueString(name, index);
	}
	#endregion Value/Strings

	#region Stats
	public static string GetHelmetEquip(Dictionary<string, string> equip)
	{
		// A non-empty original slot takes precedence over the helmet slot.
		return string.IsNullOrEmpty(equip[Card.Data.idOrig]) ? equip[Card.Data.idHelm] : equip[Card.Data.idOrig];
	}

	public static int GetStatLvl(string statId, Dictionary<string, string> cardsEquip, Dictionary<string, int> cardsEquipLvl = null)
	{
		// Both parts default to the original slot, so with an original equipped the stat level is
		// twice its level.
		string[] partIds = new string[2]{Card.Data.idOrig, Card.Data.idOrig};
		if(!Card.Data.objectList.ContainsKey(cardsEquip[Card.Data.idOrig]))
		{	//Only valid when not original equipped.
			switch(statId)
			{
				case "spd":
					partIds[0] = Card.Data.idChas;
					partIds[1] = Card.Data.idHelm;
					break;
				case "acc":
					partIds[0] = Card.Data.idGogg;
					partIds[1] = Card.Data.idExau;
					break;
				case "hnd":
					partIds[0] = Card.Data.idHGrp;
					partIds[1] = Card.Data.idHBar;
					break;
				case "grp":
					partIds[0] = Card.Data.idSpri;
					partIds[1] = Card.Data.idSeat;
					break;
				case "frc":
					partIds[0] = Card.Data.idSuit;
					partIds[1] = Card.Data.idBoot;
					break;
				case "rfx":
					partIds[0] = Card.Data.idGogg;
					partIds[1] = Card.Data.idHelm;
					break;
			}
		}

		// Locked levels (-1) clamp to 0, so chassis level 2 and helmet level 3 give spd 5; a
		// non-null cardsEquipLvl supplies levels by slot instead of objectList.
		return Mathf.Clamp(cardsEquipLvl == null ? objectList[cardsEquip[partIds[0]]].Lvl() : cardsEquipLvl[partIds[0]], 0, int.MaxValue)
			 + Mathf.Clamp(cardsEquipLvl == null ? objectList[cardsEquip[partIds[1]]].Lvl() : cardsEquipLvl[partIds[1]], 0, int.MaxValue);
	}

	/// <summary>
	/// Inverse of GetStatLvl's pairing: each slot lists the stats it feeds, and other ids log and
	/// return null.
	/// </summary>
	public static string[] GetStatIdFromCardId(string id)
	{
		switch(id)
		{
			case Card.Data.idBoot:	return new string[1] { "frc" };
			case Card.Data.idSuit:	return new string[1] { "frc" };
			case Card.Data.idChas:	return new string[1] { "spd" };
			case Card.Data.idExau:	return new string[1] { "acc" };
			case Card.Data.idGogg:	return new string[2] { "acc", "rfx" };
			case Card.Data.idHelm:	return new string[2] { "spd", "rfx" };
			case Card.Data.idHBar:	return new string[1] { "hnd" };
			case Card.Data.idHGrp:	return new string[1] { "hnd" };
			case Card.Data.idSeat: 	return new string[1] { "grp" };
			case Card.Data.idSpri: 	return new string[1] { "grp" };
			default:
				Debug.LogError("[CARD DATA] No stat for generic id: " + id);
				return null;
		}
	}

	/// <summary>
	/// Gets the stat.
	/// </summary>
	/// <returns>The stat.</returns>
	/// <param name="stat">Stat.</param>
	/// <param name="cardsEquip">Cards equip.</param>
	/// <param name="default">Default.</param>
	/// <param name="cardsEquipLvl">Cards equip lvl.</param>
	public static float GetStat(BikeStat stat, Dictionary<string, string> cardsEquip, float @default, Dictionary<string, int> cardsEquipLvl = null)
	{
		string statId = string.Empty;
		int valueIndex = 0;
		// hnd supplies three values, chosen by value index, for three bike stats.
		switch(stat)
		{
			case BikeStat.Speed:		statId = "spd";		valueIndex = 0; break;
			case BikeStat.Acc:			statId = "acc";		valueIndex = 0; break;
			case BikeStat.RotForce:		statId = "frc";		valueIndex = 0; break;
			case BikeStat.RotVelMax:	statId = "hnd";		valueIndex = 0; break;
			case BikeStat.RotAcc:		statId = "hnd";		valueIndex = 1; break;
			case BikeStat.RotAccReset:	statId = "hnd";		valueIndex = 2; break;
			case BikeStat.GripMaterial:	statId = "grp";		valueIndex = 0; break;
			case BikeStat.GetupTime:	statId = "rfx";		valueIndex = 0; break;
		}

		float stat_i = float.MinValue;
		if(Card.Stat.objectList.ContainsKey(statId))
			stat_i = Card.Stat.objectList[statId].ValueFloat(GetStatLvl(statId, cardsEquip, cardsEquipLvl), valueIndex);
		else
		{
			Debug.LogError("[CARD DATA] Stat list does not cointain key '" + statId + "' returning default value.");
			return @default;
		}
		Debug.Log("[CARD DATA] Stat '" + statId + "' loaded index " + valueIndex + " at: " + stat_i);
		// Negative values, including float.MinValue, fall back to the default.
		if(stat_i >= 0.0f)
			return stat_i;
		return @default;
	}
	#endregion

	#region Titledata gets

	/// <summary>
	/// Get a card's current level, e.g. It's Titledata if not on original. 0 on error.
	/// </summary>
	/// <param name="statId">The card unformatted id.</param>
	public static int CardLvlCurr(string statId)
	{
		if(TitledataValid(statId))
			return objectList[statId].LvlCur();
		return 0;
	}

	/// <summary>
	/// Get the quantity required on next level for a card given id. 0 on error
	/// </summary>
	/// <param name="statId">The card unformatted id.</param>
	public static int CardQntNextLvl(string statId)
	{
		if(TitledataValid(statId))
			return objectList[statId].QntLvlNext();
		return 0;
	}

	/// <summary>
	/// Get a card's label. Empty string on Error
	/// </summary>
	/// <param name="statId">The card unformatted id.</param>
	public static string Lbl(string statId)
	{
		if(TitledataValid(statId))
			return objectList[statId].Lbl();
		return string.Empty;
	}

	/// <summary>
	/// Checks Card.objectList, the player's cards, not Card.Data.objectList.
	/// </summary>
	private static bool TitledataValid(string statId)
	{
		if(objectList == null)
		{
			Debug.LogError("[CARD DATA] Card titledata is NULL requesting '" + statId + "'.");
			return false;
		}

		if(!objectList.ContainsKey(statId))
		{
			Debug.LogError("[CARD DATA] Card id '" + statId + "' not present in titledata.");
			return false;
		}
		return true;
	}
	#endregion Titledata gets

	#endregion Methods
	#region enums
	/// <summary>
	/// Bike properties that GetStat can resolve from equipped cards.
	/// </summary>
	public enum BikeStat
	{
		Speed,
		Acc,
		RotForce,
		RotVelMax,
		RotAcc,
		RotAccReset,
		GripMaterial,
		GetupTime,
	}
	#endregion enums
}

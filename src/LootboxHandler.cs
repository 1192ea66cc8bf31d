using System;
using System.Collections.Generic;
using PlayFab.Json;
using UnityEngine;

/// <summary>
/// The player's lootbox slots (user data "lootboxes", in the LootboxPlayerdata format: boxes won in races land
/// there, unlock over their time_open and open when unlocked or when paid for), what a lootbox drops (Loot), and
/// the opening: the cards join the player's owned cards and are saved, then the crate stage shows them, one crate
/// after the other.
/// </summary>
public static class LootboxHandler
{
	public const string userDataKey = "lootboxes";
	public const int slotsDefault = 4;
	/// <summary>
	/// Coins given for a card that is already maxed, as the card shows it.
	/// </summary>
	public const int maxedCardCoins = 30;

	public static LootboxPlayerdata slots;
	/// <summary>
	/// Crate openings waiting for the crate stage while another crate is shown.
	/// </summary>
	public static List<Action> openLootboxesGUI = new List<Action>();
	static bool stageBusy;

	public static bool LootboxesSlotsFull
	{
		get { return slots != null && slots.boxes.CountValids() >= slots.max; }
	}

	public static void Init()
	{
		PlayfabManager.LoadUserData(userDataKey, data =>
		{
			slots = string.IsNullOrEmpty(data) ? null : LootboxPlayerdata.Parse(JsonWrapper.DeserializeObject<JsonObject>(data));
			if (slots == null || slots.boxes.Count == 0)
			{
				slots = new LootboxPlayerdata() { max = slotsDefault, boxes = LootboxPlayerdata.ParseBoxes("[]", slotsDefault) };
			}
			Debug.Log("[LOOTBOX HANDLER] Slots: " + slots.Serialize());
			foreach (LootboxItem item in UnityEngine.Object.FindObjectsOfType<LootboxItem>())
			{
				item.Show(slots.boxes[item.index]);
			}
		});
	}

	public static void Save()
	{
		PlayfabManager.SavePlayerdata(userDataKey, slots.Serialize());
	}

	/// <summary>
	/// Asks before a race that would win a lootbox with no slot free for it.
	/// </summary>
	public static void PopupAllLootbox(Action callback)
	{
		PopUpHandler.ActivatePopup("lbl_lootbox_full_title", "lbl_lootbox_full_text", null, "lbl_lootbox_full_btn", callback, string.Empty, null, true);
	}

	/// <summary>
	/// Opens the box of a slot: at once when unlocked (or its time has run out since the slots were loaded), else for its
	/// unlock price in its cost currency.
	/// </summary>
	public static void OpenSlot(int index)
	{
		Lootbox box = slots.boxes[index];
		if (box.status == LootboxStatus.NONE)
		{
			return;
		}
		Action open = () =>
		{
			string id = box.id;
			slots.boxes[index] = new Lootbox() { index = index };
			box.GUI.Show(slots.boxes[index]);
			Save();
			OpenLootbox(id, Loot(id));
		};
		if (box.status == LootboxStatus.Unlocked || DateTime.UtcNow > box.dateEnd)
		{
			open();
			return;
		}
		LootboxData data = LootboxData.objectList[box.id];
		int price = box.PriceUnlock;
		if (!PlayerData.HasMoney(data.costType, price))
		{
			PopUpHandler.NotEnoughMoney(data.costType, price);
			return;
		}
		PlayerData.UseCurrency(price, data.costType, "unlock_lootbox", open, null);
	}

	/// <summary>
	/// card_n draws from the lootbox's table, by weight: card id (or C1, C2, BO) to the number drawn.
	/// </summary>
	public static Dictionary<string, int> Loot(string lootboxId)
	{
		LootboxData data = LootboxData.objectList[lootboxId];
		Dictionary<string, int> loot = new Dictionary<string, int>();
		foreach (IdProbability drawn in data.rewards.Extract(data.cardN))
		{
			loot[drawn.id] = loot.ContainsKey(drawn.id) ? loot[drawn.id] + 1 : 1;
		}
		return loot;
	}

	/// <summary>
	/// Adds the loot to the player (cards to the owned cards; currencies, and coins for maxed cards, through
	/// CloudScript CardsMaxLvl, which also saves the cards), then shows it: through onOpened when given, else on
	/// the crate stage, after the crates already waiting. onEnd runs when the crate stage closes.
	/// </summary>
	public static void OpenLootbox(string id, Dictionary<string, int> loot, Action<Dictionary<string, int>, int[]> onOpened = null, Action onEnd = null)
	{
		int[] cardsMax = new int[loot.Count];
		int c1 = 0, c2 = 0, bo = 0, i = 0;
		foreach (var kv in loot)
		{
			switch (kv.Key)
			{
				case "C1": c1 += kv.Value; break;
				case "C2": c2 += kv.Value; break;
				case "BO": bo += kv.Value; break;
				default:
					Card card = Card.GetCard(kv.Key);
					if (card.Qnt() >= card.QntLvlMax())
					{
						cardsMax[i] = 1;
						c1 += maxedCardCoins;
					}
					else
					{
						card.v[(int)Card.INDEXES.QUANTITY] += kv.Value;
						card.LvlControl();
					}
					break;
			}
			i++;
		}
		PlayFab.PlayFabClientAPI.ExecuteCloudScript(new PlayFab.ClientModels.ExecuteCloudScriptRequest
		{
			FunctionName = "CardsMaxLvl",
			FunctionParameter = new { c1 = c1, c2 = c2, bo = bo, cd = Card.Serialize(Card.OwnedCards(null), PlayerData.Instance.cardsEquip) },
			RevisionSelection = PlayFab.ClientModels.CloudScriptRevisionOption.Latest
		}, result => result.LogResultLogs("[LOOTBOX HANDLER]"), error => Debug.LogError("[LOOTBOX HANDLER] CardsMaxLvl: " + error.ErrorMessage));

		if (onOpened != null)
		{
			onOpened(loot, cardsMax);
			return;
		}
		openLootboxesGUI.Add(() =>
		{
			stageBusy = true;
			CrateStageHandler.SetCrateOpen(LootboxData.objectList[id].sprite, loot, cardsMax, () =>
			{
				stageBusy = false;
				if (onEnd != null)
				{
					onEnd();
				}
				ShowNext();
			});
		});
		if (!stageBusy)
		{
			ShowNext();
		}
	}

	static void ShowNext()
	{
		if (openLootboxesGUI.Count > 0)
		{
			Action show = openLootboxesGUI[0];
			openLootboxesGUI.RemoveAt(0);
			show();
		}
	}
}

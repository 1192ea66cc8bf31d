using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's view of one lootbox slot (Lootbox.GUI): the crate's name and, while it unlocks, the time left and the
/// unlock price, else that it can be opened; blank for an empty slot. Its button (Open) opens the slot.
/// </summary>
public class LootboxItem : MonoBehaviour
{
	public int index;
	public Text nameText;
	public Text timeText;
	public Text priceText;

	Lootbox box = new Lootbox();

	void OnEnable()
	{
		if (LootboxHandler.slots != null)
		{
			Show(LootboxHandler.slots.boxes[index]);
		}
	}

	/// <summary>
	/// Binds the view to the slot's box and shows it.
	/// </summary>
	public void Show(Lootbox lootbox)
	{
		box = lootbox;
		box.GUI = this;
		nameText.text = box.status == LootboxStatus.NONE ? string.Empty : LocalizedString.GetText(LootboxData.objectList[box.id].displayName);
		Update();
	}

	void Update()
	{
		bool unlocking = box.status == LootboxStatus.Unlocking && DateTime.UtcNow < box.dateEnd;
		timeText.text = unlocking ? UtilClass.GetTimerUTCTo(box.dateEnd, false) : box.status == LootboxStatus.NONE ? string.Empty : LocalizedString.GetText("lbl_open_crate_new");
		priceText.text = unlocking ? box.PriceUnlock + " " + LocalizedString.GetText(LootboxData.objectList[box.id].costType.ToString()) : string.Empty;
	}

	public void Open()
	{
		LootboxHandler.OpenSlot(index);
	}
}

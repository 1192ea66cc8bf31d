using System;
using System.Collections.Generic;
using System.Linq;
using SA.CrossPlatform.GameServices;
using UnityEngine;
using Xunit;

public class CrateTests : SessionTest
{
	void TapUntilClosed(CrateStageHandler stage)
	{
		for (int i = 0; i < 20 && stage.backGround.activeSelf; i++)
			Run("click CrateStage");
		Assert.False(stage.backGround.activeSelf);
	}

	[Fact]
	public void LootDrawsCardNTimesFromTheLootboxTableOnly()
	{
		LoginAsGuest();

		foreach (var box in LootboxData.objectList.Values)
		{
			var loot = LootboxHandler.Loot(box.id);
			Assert.Equal(box.cardN, loot.Values.Sum());
			Assert.All(loot.Keys, id => Assert.Contains(id, box.rewards.Select(r => r.id)));
		}
	}

	[Fact]
	public void AWonLootboxUnlocksInASlotAndOpensFreeOnceUnlockedElseForGems()
	{
		LoginAsGuest();
		Run("call MenuNavigationManager.BackToMainMenu");
		WinRace("1");
		WinRace("1");

		var box = LootboxHandler.slots.boxes[0];
		Assert.Equal(("lb_wood", LootboxStatus.Unlocking), (box.id, box.status));
		Assert.InRange((box.dateEnd - DateTime.UtcNow).TotalSeconds, 890, 900);
		Assert.Equal(LootboxStatus.NONE, LootboxHandler.slots.boxes[2].status);

		LootboxHandler.slots.boxes[1].dateEnd = DateTime.UtcNow.AddHours(-1);
		Engine.Frame();
		Assert.Contains("timeText \"Open\"", Run("show lootboxSlot2"));
		Run("click lootboxSlot2");
		Engine.RunSeconds(2);
		TapUntilClosed(Find<CrateStageHandler>());
		Assert.Equal(50, PlayerData.Instance.curr2);
		Assert.Contains("priceText \"4 Gems\"", Run("show lootboxSlot1"));
		Run("click lootboxSlot1");
		Engine.RunSeconds(2);
		TapUntilClosed(Find<CrateStageHandler>());
		Assert.Equal(50 - 4, PlayerData.Instance.curr2);
		Assert.DoesNotContain("nameText", Run("show lootboxSlot1"));
		LootboxHandler.Init();
		Engine.RunSeconds(0.2f);
		Assert.Equal(0, LootboxHandler.slots.boxes.CountValids());
		NoErrors();
	}

	[Fact]
	public void WithEverySlotTakenARaceThatWinsALootboxWaitsForTheFullSlotsPopup()
	{
		LoginAsGuest();
		for (int i = 0; i < LootboxHandler.slotsDefault; i++)
			WinRace("1");
		Assert.True(LootboxHandler.LootboxesSlotsFull);
		Assert.Contains("\"lootbox\":\"0\"", WinRace("1"));
		bool raced = false;

		RaceHub.CheckLootbox("2", GameType.Single, () => raced = true);
		Assert.True(raced);
		raced = false;
		RaceHub.CheckLootbox("1", GameType.Single, () => raced = true);
		Assert.Contains("title \"" + LocalizedString.GetText("lbl_lootbox_full_title") + "\"", Run("show PopUp"));
		Assert.False(raced);
		Run("click btn1");
		Assert.True(raced);
		NoErrors();
	}

	[Fact]
	public void OpeningACrateRevealsItsCardsOnTapsThenAddsSavesCountsAndCloses()
	{
		LoginAsGuest();
		var maxed = Card.GetCard("ex_002");
		maxed.v[(int)Card.INDEXES.QUANTITY] = maxed.QntLvlMax();
		UM_GameService.UnlockedAchievements.Clear();
		bool ended = false, closed = false;
		Action onClose = () => closed = true;
		CrateStageHandler.OnEventPanelClose += onClose;
		try
		{
			LootboxHandler.OpenLootbox("lb_wood", new Dictionary<string, int> { ["bt_002"] = 2, ["ex_002"] = 1 }, null, () => ended = true);
			Engine.RunSeconds(2);
			Assert.Contains("[CRATE STAGE HANDLER] Show card bt_002 x2.", logs);
			Assert.DoesNotContain("[CRATE STAGE HANDLER] Show card ex_002 x1 is maxed.", logs);
			Run("click CrateStage");
			Assert.Contains("[CRATE STAGE HANDLER] Show card ex_002 x1 is maxed.", logs);
			Assert.False(ended);
			Run("click CrateStage");
			Engine.RunSeconds(1);
		}
		finally { CrateStageHandler.OnEventPanelClose -= onClose; }

		Assert.True(ended && closed);
		Assert.Equal(2, Card.objectList["bt_002"].Qnt());
		Assert.Equal(1000 + LootboxHandler.maxedCardCoins, PlayerData.Instance.curr1);
		Assert.Equal(1, PlayerData.openCrates);
		Assert.Contains("ACHIEVEMENT_ID_0", UM_GameService.UnlockedAchievements);
		string saved = null;
		PlayfabManager.LoadUserData("cards", data => saved = data);
		Engine.RunSeconds(0.1f);
		Assert.Contains("{\"i\":\"bt_002\",\"v\":[2,", saved);
		NoErrors();
	}

	[Fact]
	public void AMaxedCardRevealedWhileCoinsCountUpKeepsItsOwnInfo()
	{
		LoginAsGuest();
		var maxed = Card.GetCard("ex_002");
		maxed.v[(int)Card.INDEXES.QUANTITY] = maxed.QntLvlMax();
		LootboxHandler.OpenLootbox("lb_wood", new Dictionary<string, int> { ["C1"] = 50, ["ex_002"] = 1 });
		Engine.RunSeconds(2);
		Run("click CrateStage");
		Engine.RunSeconds(1);
		Assert.Contains("info \"1000\"", Run("show CrateStage"));
		TapUntilClosed(Find<CrateStageHandler>());
	}
}

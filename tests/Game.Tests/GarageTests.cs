using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : SessionTest
{
	/// <summary>A guest owning these cards (id, quantity, level) opens the garage on the rider tab (helmets first).</summary>
	CustomizationPanelHandler OpenGarage(params (string id, int qnt, int lvl)[] cards)
	{
		LoginAsGuest();
		Card.Add(cards.Select(c => new Card(c.id) { v = new[] { c.qnt, c.lvl } }).ToList());
		return Open();
	}

	CustomizationPanelHandler Open()
	{
		Run("call MainMenuHandler.GotoPersonallizzazione");
		Engine.RunSeconds(1);
		Run("click btnRider");
		return Find<CustomizationPanelHandler>();
	}

	static bool Arrow(string stat, string arrow) => GameObject.Find("stat_" + stat).transform.Find(arrow).gameObject.activeSelf;

	[Fact]
	public void AHelmetTileIsPreviewedWithTheStatArrows_ResetDropsIt_SaveKeepsItAndTheAvatar()
	{
		var garage = OpenGarage(("he_001", 3, 1));

		Run("click button#2");
		Assert.Equal("he_001", garage.cardsEquipPreview["he"]);
		Assert.True(Arrow("spd", "StatsUP") && Arrow("rfx", "StatsUP") && !Arrow("grp", "StatsUP"));
		Run("click btnReset");
		Assert.Equal("he_002", garage.cardsEquipPreview["he"]);
		Assert.False(Arrow("spd", "StatsUP"));

		Run("click button#2");
		Run("click btnSave");
		Engine.RunSeconds(2);
		Assert.Equal("he_001", PlayerData.Instance.cardsEquip["he"]);
		Assert.EndsWith("av_he_001.jpg", PlayerData.Instance.ProfileImageUrl);
		Engine.Reset();
		LoginAsGuest();
		Assert.Equal("he_001", PlayerData.Instance.cardsEquip["he"]);
		NoErrors();
	}

	[Fact]
	public void TheMenuBikeWearsTheHelmetJustEquippedAndTurnsWhenDragged()
	{
		OpenGarage(("he_001", 3, 1));
		Run("click button#2");
		Run("click btnSave");
		Engine.RunSeconds(2);
		Run("call MenuNavigationManager.BackToMainMenu");
		Assert.Contains("helmet [#D32F2F]", Run("show MenuBike"));

		var bike = Find<MainMenuHandler>().mainMenuBike.transform;
		float before = bike.eulerAngles.z;
		Run("call MenuRotateAmbient.OnDrag 50 0");
		Assert.Equal(-5, Mathf.DeltaAngle(before, bike.eulerAngles.z), 2);
		NoErrors();
	}

	[Fact]
	public void LevelUpChargesTheCostAndSavesTheLevel_WithTooLittleMoneyItOnlyAsks()
	{
		// he_002 (rarity 0) reaches level 1 with 2 cards for 100 C1; he_001 (rarity 1) with 3 cards for 200 C1.
		OpenGarage(("he_002", 2, 0), ("he_001", 3, 0));

		Run("click lvlUp");
		Engine.RunSeconds(1);
		Assert.Equal(1, Card.GetCard("he_002").Lvl());
		Assert.Equal(900, PlayerData.Instance.curr1);
		Engine.Reset();
		LoginAsGuest();
		Assert.Equal(1, Card.GetCard("he_002").Lvl());

		Open();
		PlayerData.Instance.curr1 = 150;
		Run("click lvlUp");
		Engine.RunSeconds(1);
		Assert.Equal(0, Card.GetCard("he_001").Lvl());
		Assert.Contains("[CUSTOMIZATION BUTTON] NOT ENOUGH MONEY.", logs);
		NoErrors();
	}

	[Fact]
	public void ATileThatShowedAMaxedCardShowsTheUpgradeCostsCurrencyForTheNextCategorysCard()
	{
		OpenGarage(("he_002", 10, 3), ("st_002", 2, 0));
		var tile = Find<CustomizationPanelHandler>().riderPanel.GetComponentInChildren<CustomizationButtonHandler>();
		Assert.False(tile.lvlUpCostCurrency.enabled);
		Run("click type_st");
		Assert.Equal("100", tile.lvlUpCost.text);
		Assert.True(tile.lvlUpCostCurrency.enabled);
	}

	[Fact]
	public void ALockedCardStandsAtTheFirstLevel()
	{
		// he_001 (rarity 1) is unlocked by its first card; with none it is locked (level -1).
		LoginAsGuest();
		Card.Add(new[] { new Card("he_001") }.ToList());
		Assert.Equal("0", Run("call Card.CardLvlCurr he_001").Trim());
		NoErrors();
	}

	[Fact]
	public void TheMenuBadgeCountsTheUpgradableCardsAndTheUpgradePanelOpens()
	{
		LoginAsGuest();
		Card.Add(new[] { new Card("he_002") { v = new[] { 2, 0 } }, new Card("ch_003") { v = new[] { 5, 0 } } }.ToList());
		PlayfabManager.SavePlayerdataCards();
		Engine.RunSeconds(1);
		Engine.Reset();
		LoginAsGuest();

		var menu = Find<MainMenuHandler>();
		Assert.True(menu.badgeUpgrade.activeSelf);
		Assert.Equal("2", menu.badgeText.text);
		Run("call MainMenuHandler.GotoUpgrade");
		Assert.Equal(navPosition.upgrade, MenuNavigationManager.Instance.CurrentPosition());
		NoErrors();
	}

	[Fact]
	public void AnUpgradeFromThePanelChargesTheCoins_BackOnTheMainPanelTheBadgeShowsOneFewer()
	{
		// ch_003 (chassis: speed) and se_002 (seat: grip) reach level 1 with 2 cards for 100 C1.
		LoginAsGuest();
		Card.Add(new[] { new Card("ch_003") { v = new[] { 2, 0 } }, new Card("se_002") { v = new[] { 2, 0 } } }.ToList());
		Run("call MenuNavigationManager.BackToMainMenu");
		Engine.RunSeconds(1);
		Assert.Equal("2", Find<MainMenuHandler>().badgeText.text);

		Run("click btnUpgrade");
		Engine.RunSeconds(1);
		Run("click btnSpd");
		Engine.RunSeconds(1);
		Assert.Equal(1, Card.GetCard("ch_003").Lvl());
		Assert.Equal(900, PlayerData.Instance.curr1);
		Run("call MenuNavigationManager.Back");
		Engine.RunSeconds(1);
		Assert.Equal("1", Find<MainMenuHandler>().badgeText.text);
		Assert.Equal(new[] { "Error: UPGRADE BIKE STAT" }, Errors);
	}
}

using System.Globalization;
using System.Linq;
using SA.CrossPlatform.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MainMenuTests : SessionTest
{
	[Fact]
	public void TheMenuStartsWithTheBikeBuiltTheNotificationsSetAndTheOffersListed()
	{
		UM_NotificationCenter.Requests.Clear();
		LootboxHandler.slots = null;
		LoginAsGuest();

		var menu = Find<MainMenuHandler>();
		Assert.True(menu.mainMenuBike.builded);
		Assert.Equal(new long[] { 86400, 259200, 604800 }, UM_NotificationCenter.Requests.Select(r => ((UM_TimeIntervalNotificationTrigger)r.Trigger).Interval));
		Assert.Equal("Your bike is ready! Come back and race.", UM_NotificationCenter.Requests[0].Content.Body);
		Assert.NotNull(LootboxHandler.slots);
		Assert.True(BundlePackHandler.BundlesAvailable);
		Assert.Equal(Card.UpgradablesNum() > 0, menu.badgeUpgrade.activeSelf);
		Assert.Contains("[ADS] Initialized", logs);
		NoErrors();
	}

	[Fact]
	public void EachMenuButtonOpensItsPanelAloneAndBackWalksTheHistoryWithTheCamera()
	{
		LoginAsGuest();
		var panels = Find<MenuNavigationManager>().MenuPanel;
		string Open() => string.Join(",", panels.Where(p => p.activeSelf).Select(p => p.name));
		Run("call MenuNavigationManager.BackToMainMenu");
		Find<MainMenuHandler>().spinAndWinBtn.SetActive(true);
		foreach (var (button, panel) in new[] { ("btnRace", "race"), ("btnMultiplayer", "multiplayer"), ("btnShop", "shop"), ("btnBundles", "bundlepack"),
			("btnCustomize", "personalizzazione"), ("btnUpgrade", "upgrade"), ("btnSpinAndWin", "spinandwin"), ("btnTrackTest", "testrace") })
		{
			Run("click " + button);
			Assert.Equal("Panel_" + panel, Open());
			Run("call MenuNavigationManager.Back");
			Assert.Equal("Panel_main", Open());
		}

		var camera = CameraManager.Instance;
		foreach (var viewpoint in new[] { camera.customizationPos0, camera.customizationPos1, camera.customizationPos2 })
			viewpoint.position = new Vector3(4, 2, -3);
		Run("click btnRace");
		Run("call MainMenuHandler.GotoPersonallizzazione");
		Engine.RunSeconds(5);
		Assert.Equal(new Vector3(4, 2, -3), camera.cameraMain.transform.position);
		Run("call MenuNavigationManager.Back");
		Assert.Equal("Panel_race", Open());
		Run("call SettingsManager.Credits");
		Run("click btnBack");
		Assert.Equal("Panel_race", Open());
		Run("call MenuNavigationManager.BackToMainMenu");
		Assert.Equal("Panel_main", Open());
		Assert.Equal(new[] { navPosition.main }, NavigationController.Instance.ListaDiNavigazione);

		camera.cameraMain.aspect = 4f / 3f;
		camera.backgroundPosition_Tablet.position = new Vector3(-2, 1, -5);
		Run("click btnShop");
		Engine.RunSeconds(5);
		Assert.Equal(new Vector3(-2, 1, -5), camera.cameraMain.transform.position);
		NoErrors();
	}

	[Fact]
	public void ReloadingTheMenuSceneRunsTheRefreshHooksNotTheChangeOnes()
	{
		LoginAsGuest();
		string ran = "";
		CanvasDontDestroyOnLoad.OnSceneChangeAdd(() => ran += "change ");
		CanvasDontDestroyOnLoad.OnSceneRefreshAdd(() => ran += "refresh ");
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
		Engine.RunSeconds(1);
		Assert.Equal("refresh ", ran);
	}

	[Fact]
	public void TheTopBarShowsThePlayerCountsABalanceUpAndOpensTheShopAndSettings()
	{
		LoginAsGuest();
		var bar = Find<BarraHandler>();
		Assert.Equal(PlayerData.Instance.Name, bar.nameLabel.text);
		Assert.Equal("1", bar.lvlLabel.text);
		Assert.NotNull(bar.profileImage.sprite);

		PlayerData.Instance.curr1 += 1500;
		Engine.RunSeconds(1);
		Assert.InRange(int.Parse(bar.coinLabel.text, NumberStyles.AllowThousands), 1001, 2499);
		Engine.RunSeconds(4);
		Assert.Equal(bar.GetText(2500), bar.coinLabel.text);

		Run("click btnGems");
		Assert.Equal(navPosition.shop, NavigationController.Instance.getPosition());
		Assert.Equal("hard", ShopHandler.openPosition);
		Run("click btnSettings");
		Assert.True(bar.settingsPanel.activeSelf);
		NoErrors();
	}

	[Fact]
	public void DraggingOverTheMainPanelTurnsTheMenuBike()
	{
		LoginAsGuest();
		Run("call MenuNavigationManager.BackToMainMenu");
		var bike = Find<MainMenuHandler>().mainMenuBike.transform;
		float before = bike.eulerAngles.z;

		Find<MenuRotateAmbient>().OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-300, 0) });

		Assert.Equal(30, Mathf.DeltaAngle(before, bike.eulerAngles.z), 2);
	}
}

// The MainMenu scene: the hub with one panel per navPosition name (Panel_<name>), the top bar and the crate stage.
// Each panel's own layout is in host/Panels/.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static void MainMenuScene()
	{
		var bike = Root("MenuBike", typeof(BikeBuilder));
		var menu = Root("MainMenu", typeof(MenuNavigationManager), typeof(NavigationController), typeof(CameraManager));
		var nav = menu.GetComponent<MenuNavigationManager>();
		var panels = Child(menu, "Panels");
		foreach (var p in new (string name, Type type, Action<GameObject> layout)[] {
			("main", typeof(MainMenuHandler), go => MainPanel(go)), ("race", typeof(CareerMenuHandler), go => RacePanel(go)), ("shop", typeof(ShopHandler), go => ShopPanel(go)),
			("personalizzazione", typeof(CustomizationPanelHandler), go => GaragePanel(go)), ("upgrade", typeof(UpgradePanelHandler), go => UpgradePanel(go)),
			("multiplayer", typeof(MultiplayerMenuHandler), go => MultiplayerPanel(go)), ("bundlepack", typeof(BundlePackHandler), go => BundlePackPanel(go)),
			("spinandwin", typeof(SpinAndWinManager), go => SpinAndWinPanel(go)), ("testrace", typeof(RaceMenuHandler), go => TestRacePanel(go)),
			("credits", null, go => CreditsPanel(go)), ("loading", null, null) })
		{
			var panel = Panel(panels, "Panel_" + p.name, p.name == "main", p.type == null ? new Type[0] : new[] { p.type });
			p.layout?.Invoke(panel);
			nav.MenuPanel.Add(panel);
		}
		var main = nav.MenuPanel[0];
		// The handler is on the main panel, so each return to it counts the upgrade badge again; the career camera is not.
		var handler = main.GetComponent<MainMenuHandler>();
		handler.careerCamera = Panel(menu, "careerCamera", false);
		Btn(main, "btnRace", handler.OnRaceClick, "lbl_career");
		Btn(main, "btnMultiplayer", handler.GotoMultiplayer, "lbl_multiplayer");
		Btn(main, "btnShop", handler.GotoShop, "lbl_shop");
		Btn(main, "btnBundles", handler.GotoBundles, "lbl_bundlepack");
		Btn(main, "btnCustomize", handler.GotoPersonallizzazione, "lbl_customization");
		handler.badgeUpgrade = Child(Btn(main, "btnUpgrade", handler.GotoUpgrade, "lbl_upgrade").gameObject, "badgeUpgrade");
		handler.badgeText = Child<Text>(handler.badgeUpgrade, "badgeText");
		handler.spinAndWinBtn = Btn(main, "btnSpinAndWin", handler.GotoSpinAndWin, "lbl_spinandwin_title").gameObject;
		Btn(main, "btnTrackTest", handler.GoToTrackTest);
		Child<MenuRotateAmbient>(main, "bikeDragArea").stage = bike;
		var bar = Root("Barra", typeof(BarraHandler), typeof(FxManager));
		var settings = Panel(bar, "settingsPanel", false, typeof(SettingsManager));
		bar.GetComponent<BarraHandler>().settingsPanel = settings;
		SettingsPanel(settings);
		CoinFx(bar);
		var barra = bar.GetComponent<BarraHandler>();
		Btn(bar, "btnGems", barra.HardClick);
		Btn(bar, "btnCoins", barra.SoftClick);
		Btn(bar, "btnSettings", barra.GotoSettings);
		var stage = Root("CrateStage", typeof(CrateStageHandler));
		CrateStage(stage);
		Wire(bike, menu, bar, stage);
		DeveloperTools();
	}

	// The layout of each part, in host/Panels/ (a part with no layout there keeps what Build.Wire gives it).
	static partial void MainPanel(GameObject panel);
	static partial void RacePanel(GameObject panel);
	static partial void ShopPanel(GameObject panel);
	static partial void GaragePanel(GameObject panel);
	static partial void UpgradePanel(GameObject panel);
	static partial void MultiplayerPanel(GameObject panel);
	static partial void BundlePackPanel(GameObject panel);
	static partial void TestRacePanel(GameObject panel);
	static partial void CreditsPanel(GameObject panel);
	static partial void SettingsPanel(GameObject panel);
	static partial void CoinFx(GameObject bar);
	static partial void SpinAndWinPanel(GameObject panel);
	static partial void CrateStage(GameObject stage);
}

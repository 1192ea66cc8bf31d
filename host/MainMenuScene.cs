// The MainMenu scene: the hub with one panel per navPosition name (Panel_<name>), the top bar, the crate stage and
// the tutorial. Each panel's own layout is in host/Panels/.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static void MainMenuScene()
	{
		var bike = Root("MenuBike", typeof(BikeBuilder));
		var menu = Root("MainMenu", typeof(MainMenuHandler), typeof(MenuNavigationManager), typeof(NavigationController), typeof(CameraManager));
		var nav = menu.GetComponent<MenuNavigationManager>();
		var panels = Child(menu, "Panels");
		foreach (var p in new (string name, Type type, Action<GameObject> layout)[] {
			("main", typeof(DailyQuestHandler), null), ("race", typeof(CareerMenuHandler), null), ("shop", typeof(ShopHandler), null),
			("personalizzazione", typeof(CustomizationPanelHandler), null), ("upgrade", typeof(UpgradePanelHandler), null),
			("multiplayer", typeof(MultiplayerMenuHandler), null), ("bundlepack", typeof(BundlePackHandler), null),
			("spinandwin", typeof(SpinAndWinManager), SpinAndWinPanel), ("testrace", typeof(RaceMenuHandler), null), ("credits", null, null), ("loading", null, null) })
		{
			var panel = Panel(panels, "Panel_" + p.name, p.name == "main", p.type == null ? new Type[0] : new[] { p.type });
			p.layout?.Invoke(panel);
			nav.MenuPanel.Add(panel);
		}
		var handler = menu.GetComponent<MainMenuHandler>();
		var main = nav.MenuPanel[0];
		Btn(main, "btnRace", handler.OnRaceClick, "lbl_career");
		Btn(main, "btnMultiplayer", handler.GotoMultiplayer, "lbl_multiplayer");
		Btn(main, "btnShop", handler.GotoShop, "lbl_shop");
		Btn(main, "btnBundles", handler.GotoBundles, "lbl_bundlepack");
		Btn(main, "btnCustomize", handler.GotoPersonallizzazione, "lbl_customization");
		Btn(main, "btnUpgrade", handler.GotoUpgrade, "lbl_upgrade");
		handler.spinAndWinBtn = Btn(main, "btnSpinAndWin", handler.GotoSpinAndWin, "lbl_spinandwin_title").gameObject;
		Btn(main, "btnTrackTest", handler.GoToTrackTest);
		var bar = Root("Barra", typeof(BarraHandler));
		var settings = Panel(bar, "settingsPanel", false, typeof(SettingsManager));
		bar.GetComponent<BarraHandler>().settingsPanel = settings;
		var stage = Root("CrateStage", typeof(CrateStageHandler));
		var tutorial = Root("Tutorial", typeof(TutorialManager));
		Wire(bike, menu, bar, stage, tutorial);
	}
}

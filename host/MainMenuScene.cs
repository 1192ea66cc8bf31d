// The MainMenu scene: the hub with one panel per navPosition name (Panel_<name>), the top bar and the crate stage.
// Each panel's own layout is in host/Panels/.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static void MainMenuScene()
	{
		var bike = Root("MenuBike", typeof(BikeBuilder));
		BikeModel(bike.GetComponent<BikeBuilder>());
		var menu = Root("MainMenu", typeof(NavigationController), typeof(CameraManager));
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
		}
		// Unity's script execution order: the navigation history and the panels (MainMenuHandler's start-up on Panel_main)
		// start before MenuNavigationManager, on an object after them, goes to the panel that NavigationDataManager names.
		var nav = Child<MenuNavigationManager>(menu, "Navigation");
		nav.MenuPanel.AddRange(panels.transform.Cast<Transform>().Select(t => t.gameObject));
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

	/// <summary>The bike prefab with blank art: the bike's and the rider's animated bodies, one renderer a card slot whose
	/// material is named mat_<slot>, the exhaust's mesh that its card swaps, and where the rider stands beside the bike.</summary>
	static void BikeModel(BikeBuilder builder)
	{
		var bike = Child<Animator>(builder.gameObject, "bike");
		var rider = Child<Animator>(builder.gameObject, "rider");
		builder.Set("animatorBike", bike).Set("animatorRider", rider);
		builder.Set("renderers", new[] { "ch chassis", "ex exhaust", "hb handlebars", "hg handgrips", "se seat", "su suspension" }.Select(p => Part<MeshRenderer>(bike.gameObject, p)).ToArray());
		builder.Set("skinnedRenderers", new[] { "he helmet", "go goggles", "st suit", "bt boots" }.Select(p => Part<SkinnedMeshRenderer>(rider.gameObject, p)).ToArray());
		var meshType = typeof(BikeBuilder).GetNestedType("MeshChange", BindingFlags.NonPublic);
		var meshes = Array.CreateInstance(meshType, 1);
		meshes.SetValue(Activator.CreateInstance(meshType).Set("meshFilter", bike.transform.Find("exhaust").gameObject.AddComponent<MeshFilter>()).Set("idEquip", "ex"), 0);
		builder.Set("meshes", meshes);
		var poseType = typeof(BikeBuilder).GetNestedType("PoseTransformDictionaryItem", BindingFlags.NonPublic);
		var pose = Child(builder.gameObject, "poseMenuRider").transform;
		pose.localPosition = new Vector3(1.5f, 0, 0);
		var poses = Array.CreateInstance(poseType, 1);
		poses.SetValue(Activator.CreateInstance(poseType).Set("key", BikeBuilder.Anim.MenuRider).Set("value", pose), 0);
		builder.Set("poseRiderPosInspector", poses).Set("poseBikePosInspector", Array.CreateInstance(poseType, 0));
	}

	/// <summary>A part of the bike: "slot name" gives its object's name and its material's.</summary>
	static T Part<T>(GameObject parent, string slotAndName) where T : Renderer
	{
		var part = Child<T>(parent, slotAndName.Split(' ')[1]);
		part.material = Placeholder.Create<Material>("mat_" + slotAndName.Split(' ')[0]);
		return part;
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

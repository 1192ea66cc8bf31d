// The scenes the game loads, each a short list of the game's components laid out as the scene file would hold them;
// Build.Wire fills every other serialized reference. Also the prefabs the code loads by path (Resources.Load).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Each effect becomes an AudioSource child of SFX in the Start scene.
	/// </summary>
	public static readonly string[] Effects = { "Added_banknote", "Added_money_Loop", "Click_avanti", "Click_back", "Click_collect", "Click_navigation", "Click_race", "Flip_card", "Open_crate" };
	/// <summary>
	/// Each music becomes an AudioSource child of MUSIC.
	/// </summary>
	public static readonly string[] Musics = { "Menu", "Game" };

	public static void Register()
	{
		Engine.RegisterScene("Start", StartScene);
		Engine.RegisterScene("StartLoading", StartLoadingScene);
		Engine.RegisterScene("MainMenu", MainMenuScene);
		RegisterRaceScenes();
		Engine.RegisterScene("Showroom", ShowroomScene);
		RegisterMultiplayerScenes();

		// Prefab fields: the component each prefab carries.
		Prefab("BundlePackHandler.itemPrefab", typeof(BundlePackItem));
		Prefab("CardShopPanel.cardBtnPrefab", () => ShopRow<CardShopButtonHandler>("btnBuyCard", h => h.BuyCardClick));
		Prefab("CareerMenuHandler.RaceMainPrefab", typeof(MainEventUIHandler));
		Prefab("CrateShopPanel.currencyBtnPrefab", () => ShopRow<CrateShopButtonHandler>("btnBuyCrate", h => h.BuyClick));
		Prefab("DailyQuestHandler.prefabDailyQuest", DailyQuestPrefab);
		// The gems row gets no click handler.
		Prefab("HardCurrencyShopPanelHandler.CurrencyBtnPrefab", () => ShopRow<CurrencyButtonHandler>("btnBuyGems"));
		Prefab("SoftCurrencyShopPanel.currencyBtnPrefab", () => ShopRow<CoinShopButtonHandler>("btnBuyCoins", h => h.BuyClick));
		Prefab("CustomizationPanel.customizationButton", typeof(CustomizationButtonHandler));
		Prefab("RaceMenuHandler.raceBtnPrefab", () =>
		{
			var button = Root("raceBtnPrefab", typeof(Button), typeof(TrackButtonDebug));
			// Added as a persistent listener, as a prefab file would store it.
			button.GetComponent<Button>().onClick.AddPersistentListener((UnityAction)button.GetComponent<TrackButtonDebug>().BtnClick);
			return button;
		});
		Prefab("RewardTuplaHandler.rewardPrefab", typeof(Image));
	}

	/// <summary>A button whose onClick is wired as in the scene file.</summary>
	public static Button Btn(GameObject parent, string name, UnityAction onClick = null, string label = null)
	{
		var b = Child<Button>(parent, name);
		// A persistent listener needs a UnityEngine.Object target, as a scene file would store it.
		// Any other delegate, such as a lambda, is added as a runtime listener.
		if (onClick != null && onClick.Target is UnityEngine.Object) b.onClick.AddPersistentListener(onClick);
		else if (onClick != null) b.onClick.AddListener(onClick);
		// The label goes on a child named "Text", which GetComponentInChildren then finds for the
		// button's text.
		if (label != null) Child<UITextLocalized>(b.gameObject, "Text").loc_Text = label;
		return b;
	}

	public static GameObject Panel(GameObject parent, string name, bool active, params Type[] components)
	{
		var go = Child(parent, name, components);
		// The panel's active state is set after its components are added.
		go.SetActive(active);
		return go;
	}

	/// <summary>Start: the persistent managers and canvas (with the tutorial), and the login screen.</summary>
	static void StartScene()
	{
		var canvas = Root("Canvas", typeof(CanvasDontDestroyOnLoad));
		var loading = Child(canvas, "Loading", typeof(LoadingManager));
		Child(loading, "LoadingOverlay");
		Child(canvas, "PopUp", typeof(PopUpHandler));
		Child(canvas, "PopUpError", typeof(PopUpErrorHandler));
		PushPopUp(Child(canvas, "PushPopUp", typeof(PushPopUpManager)));
		Child(canvas, "Badge", typeof(BadgeEffectHandler));
		Child(canvas, "Flash", typeof(UiFlash));
		TutorialSteps(Child(canvas, "Tutorial", typeof(TutorialManager)));

		var managers = Root("Managers", typeof(DontDestroyonload), typeof(PlayfabManager), typeof(DataManager), typeof(GlobalStoreManager),
			typeof(GlobalGooglePlayManager), typeof(AdvManager), typeof(LoadAssetBundles), typeof(PushNotificationManager), typeof(LocalNotificationManager),
			typeof(ReferenceManager), typeof(FacebookManager), typeof(MultiplayerManager));
		// This name must match the scene registered as "MainMenu".
		Child(managers, "DailyQuests", typeof(DailyQuestManager)).GetComponent<DailyQuestManager>().mainMenuSceneName = "MainMenu";
		var audio = Child(managers, "Audio", typeof(AudioManager)).GetComponent<AudioManager>();
		audio.MUSIC = Child(audio.gameObject, "MUSIC");
		foreach (var m in Musics) Child(audio.MUSIC, m, typeof(AudioSource));
		audio.SFX = Child(audio.gameObject, "SFX");
		foreach (var e in Effects) Child(audio.SFX, e, typeof(AudioSource));

		var start = Root("StartManager", typeof(StartManager)).GetComponent<StartManager>();
		var login = Root("LoginCanvas");
		// These are lambdas, so they are added as runtime listeners and not persistent ones.
		start.Set("btnLoginGuest", Btn(login, "btnLoginGuest", () => start.OnLoginGuestClick(), "lbl_login_guest").gameObject);
		start.Set("btnLoginFacebook", Btn(login, "btnLoginFacebook", () => start.OnLoginFacebookClick(), "lbl_login_facebook").gameObject);
		// Child 0 is the guest button and child 1 the Facebook button, in the order they were
		// created. Both start hidden.
		login.transform.GetChild(0).gameObject.SetActive(false);
		login.transform.GetChild(1).gameObject.SetActive(false);
		Wire(canvas, managers, start.gameObject, login);
	}

	/// <summary>StartLoading: the loading bar while the data loads.</summary>
	static void StartLoadingScene()
	{
		var root = Root("LoadingCanvas", typeof(StartLoading));
		var bar = root.GetComponent<StartLoading>();
		bar.barraLoading = Child<Image>(root, "barraLoading");
		bar.barraLoading.type = Image.Type.Filled;
		// Filled with an amount of 0, so the bar starts empty.
		bar.barraLoading.fillAmount = 0;
		Wire(root);
	}

	static partial void TutorialSteps(GameObject tutorial);
}

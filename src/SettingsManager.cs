/*
 * Settings screen. On Start it registers the static instance, reads music and sound flags from
 * AudioManager and the control side from the saved "control" preference, and sets the toggle
 * sprites. Each enable refreshes statistics and level progress from PlayerData. Click handlers
 * flip control side, music and sound, saving preferences. The Facebook handlers log in or out, and
 * logging out blanks the stored profile image, unlinks the PlayFab account and restores the
 * profile bar. Only the Facebook button matching the current login state is shown.
 */
using System.Collections.Generic;
using AssetBundles;
using SA.Facebook;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
	[Header("GUI")]
	public Image controlsGUI_sx;

	public Image controlsGUI_dx;

	public Image musicGUI;

	public Image sfxGUI;

	public GameObject btn_Facebook_Login;

	public GameObject btn_Facebook_LogOut;

	public GameObject btn_restore;

	public GameObject btn_GooglePlay;

	public GameObject btn_Gamecenter;

	[Header("SPRITES")]
	public Sprite controlActive;

	public Sprite controlNotActive;

	public Sprite musicON;

	public Sprite musicOFF;

	public Sprite sfxON;

	public Sprite sfxOFF;

	[Header("STATISTICS")]
	public Text careerVictory;

	public Text multyVictory;

	public Text multyVictoryCons;

	public Text crateOpened;

	public Text cardUnlock;

	public Text totalPrice;

	[Header("LEVEL INFO")]
	public Text currentLevel;

	public Image barFiller;

	public Text nextLevel;

	public Text xpNeeded;

	public Image nextCrateRew;

	public Text idPlayefab;

	public static SettingsManager instance;

	private bool _musicOption = true;

	private bool _sfxOption = true;

	/// <summary>
	/// A missing key reads as 1, so controllDX is true until the player switches.
	/// </summary>
	public static bool controllDX => PlayerPrefs.GetInt("control", 1) == 1;

	private void Start()
	{
		// OnEnable runs before Start on first activation, so SetGUI runs there and again from
		// Init. The instance stays null until Start.
		instance = this;
		Init();
	}

	private void OnEnable()
	{
		SetGUI();
	}

	private void Init()
	{
		_musicOption = AudioManager.musicOn;
		_sfxOption = AudioManager.sfxOn;
		if (!controllDX)
		{
			controlsGUI_sx.sprite = controlActive;
			controlsGUI_dx.sprite = controlNotActive;
		}
		else
		{
			controlsGUI_sx.sprite = controlNotActive;
			controlsGUI_dx.sprite = controlActive;
		}
		if (_musicOption)
		{
			musicGUI.sprite = musicON;
		}
		else
		{
			musicGUI.sprite = musicOFF;
		}
		if (_sfxOption)
		{
			sfxGUI.sprite = sfxON;
		}
		else
		{
			sfxGUI.sprite = sfxOFF;
		}
		btn_GooglePlay.SetActive(value: true);
		SetGUI();
		SetOption();
	}

	private void SetGUI()
	{
		careerVictory.text = PlayerData.careerVictory.ToString();
		multyVictory.text = PlayerData.multyVictory.ToString();
		multyVictoryCons.text = PlayerData.multyVictoryCons.ToString();
		crateOpened.text = PlayerData.openCrates.ToString();
		cardUnlock.text = PlayerData.SkinsUnlock.ToString();
		totalPrice.text = PlayerData.TotalCardsUnlocked + "/" + Card.AllData().Count;
		currentLevel.text = PlayerData.Level.ToString();
		// The bar fills with the share of this level's XP span already earned. For example, Xp 150
		// with base 100 and next 300 gives (150-100)/(300-100) = 0.25.
		barFiller.fillAmount = FillAmount(PlayerData.Xp, PlayerData.LvlXpBase(PlayerData.Xp), PlayerData.LvlXpNext(PlayerData.Xp));
		nextLevel.text = string.Empty + (PlayerData.Level + 1);
		xpNeeded.text = PlayerData.Xp + "/" + PlayerData.XpForLEvelUp();
		// The level index is capped at Count-1, so players past the last table entry see that
		// entry's reward crate sprite, loaded from the shop sprite bundle.
		nextCrateRew.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, LootboxData.objectList[PlayerLevelData.objectList[Mathf.Min(PlayerData.Level, PlayerLevelData.objectList.Count - 1)].rewloot].sprite);
		idPlayefab.text = "ID.: " + PlayerData.Instance.PlayerId;
	}

	private float FillAmount(float t, float min, float max)
	{
		// Equal min and max give a non-finite float, not an exception.
		return (t - min) / (max - min);
	}

	private float XpNeeded(float t, float max)
	{
		return max - t;
	}

	public void BackClick()
	{
		base.gameObject.SetActive(value: false);
	}

	public void ControlClick()
	{
		// Flips the saved preference and swaps both sprites to match the new side, using the same
		// layout as Init.
		if (controllDX)
		{
			PlayerPrefs.SetInt("control", 0);
			controlsGUI_sx.sprite = controlActive;
			controlsGUI_dx.sprite = controlNotActive;
		}
		else
		{
			PlayerPrefs.SetInt("control", 1);
			controlsGUI_sx.sprite = controlNotActive;
			controlsGUI_dx.sprite = controlActive;
		}
	}

	public void MusicClick()
	{
		if (_musicOption)
		{
			_musicOption = false;
			musicGUI.sprite = musicOFF;
			AudioManager.stopMusic();
		}
		else
		{
			_musicOption = true;
			PlayerPrefs.SetInt("musicOn", 1);
			musicGUI.sprite = musicON;
			AudioManager.playMusic("Menu", false);
		}
	}

	public void SfxClick()
	{
		if (_sfxOption)
		{
			_sfxOption = false;
			PlayerPrefs.SetInt("sfxOn", 0);
			sfxGUI.sprite = sfxOFF;
		}
		else
		{
			_sfxOption = true;
			PlayerPrefs.SetInt("sfxOn", 1);
			sfxGUI.sprite = sfxON;
		}
	}

	public void Credits()
	{
		base.gameObject.SetActive(value: false);
		MenuNavigationManager.Instance.Goto("credits", navPosition.credits);
	}

	public void AchievementsClick()
	{
		GlobalGooglePlayManager.instance.ShowAchievementsUI();
	}

	private void SetOption()
	{
		if (FacebookManager.IsAuntificated)
		{
			btn_Facebook_Login.SetActive(value: false);
			btn_Facebook_LogOut.SetActive(value: true);
		}
		else
		{
			btn_Facebook_Login.SetActive(value: true);
			btn_Facebook_LogOut.SetActive(value: false);
		}
	}

	public void LogOutFBClick()
	{
		// On confirm: show a loading overlay, blank the saved profileImageUrl, log out of
		// Facebook, then unlink. The overlay is removed in onLogoutFb's unlink callback.
		PopUpHandler.ActivatePopup("lbl_facebooklogout_title", "lbl_facebooklogout_text", null, "lbl_facebooklogout_cancel", null, "btn_confirm", delegate
		{
			MenuNavigationManager.Instance.addLoading();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("profileImageUrl", "");
            PlayfabManager.Instance.saveNewPlayerData(dictionary);
            SA.Facebook.SA_FB.LogOut();
            onLogoutFb();
		});
	}

	public void onLogoutFb()
	{
		Debug.Log("OptionMenuManager onlogout ");
		FacebookManager.ResetUserData();
		// The UI refresh waits for the unlink callback, then shows the player's own name and
		// profile image again.
		PlayfabManager.UnlinkFacebook(delegate
		{
			MenuNavigationManager.Instance.removeLoading();
			SetOption();
			BarraHandler.SetProfileName(PlayerData.Instance.name);
			BarraHandler.SetProfileImg(PlayerData.Instance.profileImage);
		});
	}

	public void LoginFacebookClick()
	{
		// Subscribing before linking catches the data-changed event. OnLoginFb removes its own
		// subscription, so each click's handler runs once.
		FacebookManager.OnUserDataChanged += OnLoginFb;
		PlayfabManager.FacebookLinkExecute();
	}

	public void OnLoginFb()
	{
		FacebookManager.OnUserDataChanged -= OnLoginFb;
		SetOption();
	}

	public void OnResporePurchase()
	{
	}
}

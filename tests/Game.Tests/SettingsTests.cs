using PlayFab;
using SA.CrossPlatform.GameServices;
using SA.Facebook;
using UnityEngine;
using Xunit;

public class SettingsTests : SessionTest
{
	void OpenSettings()
	{
		Run("click btnSettings");
		Engine.RunSeconds(0.5f);
	}

	[Fact]
	public void TheTogglesKeepTheirSettingsMusicPlaysAgainAndTheStatsShow()
	{
		LoginAsGuest();
		OpenSettings();
		var menu = AudioManager.instance.Music["Menu"];
		Assert.True(menu.isPlaying);

		Run("click btnMusic");
		Assert.False(menu.isPlaying || AudioManager.musicOn);
		Run("click btnMusic");
		Assert.True(menu.isPlaying && AudioManager.musicOn, "music switched back on is silent");
		Run("click btnSfx");
		Run("click btnControls");
		Assert.False(AudioManager.sfxOn || SettingsManager.controllDX);
		string shown = Program.Show("settingsPanel");
		Assert.Contains("xpNeeded \"0/50\"", shown);
		Assert.Contains("idPlayefab \"ID.: " + PlayfabManager.Instance.PlayFabId, shown);

		Run("click btnCredits");
		Assert.Equal(navPosition.credits, MenuNavigationManager.Instance.CurrentPosition());
		Assert.False(SettingsManager.instance.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void MusicSwitchedOnBeforeAnyTrackPlayedStartsTheMenuTrack()
	{
		PlayerPrefs.SetInt("musicOn", 0);
		LoginAsGuest();
		PlayerPrefs.SetInt("musicOn", 1);
		Run("call AudioManager.accendiMusica");
		Assert.True(AudioManager.instance.Music["Menu"].isPlaying);
	}

	[Fact]
	public void TheXpBarReadsTheNextLevelAndIsFullAtTheTop()
	{
		LoginAsGuest();
		PlayerData.Xp = 1200;
		OpenSettings();
		Assert.Contains("barFiller [40%]", Program.Show("settingsPanel"));
		Assert.Contains("xpNeeded \"1200/1500\"", Program.Show("settingsPanel"));

		Run("click btnBack");
		PlayerData.Xp = 2000;
		OpenSettings();
		Assert.Contains("xpNeeded \"2000/2000\"", Program.Show("settingsPanel"));
		Assert.Contains("barFiller [100%]", Program.Show("settingsPanel"));
		NoErrors();
	}

	[Fact]
	public void LinkingFacebookShowsItsNameAndLoggingOutGivesBackTheGuest()
	{
		LoginAsGuest();
		string guest = PlayerData.Instance.name;
		OpenSettings();
		Run("click btn_Facebook_Login");
		Engine.RunSeconds(2);
		Assert.Contains("nameLabel \"" + SA_FB.TestUserName + "\"", Program.Show("Barra"));
		Assert.NotNull(PlayerData.Instance.profileImage);

		Run("click btn_Facebook_LogOut");
		Run("click btn2");
		Engine.RunSeconds(2);
		Assert.Contains("nameLabel \"" + guest + "\"", Program.Show("Barra"));
		Assert.Equal(PlayfabManager.ProfileDefaultIcon, PlayerData.Instance.profileImage);
		Assert.False(SA_FB.IsLoggedIn);
		Assert.False(MenuNavigationManager.Instance.MenuPanelDictionary["loading"].activeSelf, "the loading overlay stays up");
		Assert.Contains("btn_Facebook_Login (button)", Program.Show("settingsPanel"));
	}

	[Fact]
	public void AFacebookAccountClaimedByAnotherPlayerCanBeForceLinked()
	{
		Boot();
		Run("click btnLoginFacebook");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60));
		string first = PlayfabManager.Instance.PlayFabId;
		Engine.Reset();
		SA_FB.LogOut();
		PlayerPrefs.SetString("PlayerId", "another-device");
		LoginAsGuest();
		string second = PlayfabManager.Instance.PlayFabId;
		Assert.NotEqual(first, second);

		OpenSettings();
		Run("click btn_Facebook_Login");
		Engine.RunSeconds(1);
		string popup = Program.Show("PopUp");
		Assert.True(popup.Contains("Account already linked") && popup.Contains("Load other profile"), popup);
		Run("click btn1");
		Engine.RunSeconds(2);
		Assert.Contains("nameLabel \"" + SA_FB.TestUserName + "\"", Program.Show("Barra"));
		Engine.Reset();
		Boot();
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60));
		Assert.Equal(second, PlayfabManager.Instance.PlayFabId);
	}
}

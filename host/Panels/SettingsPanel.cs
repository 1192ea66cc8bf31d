// The settings panel (child of the top bar, opened by its btnSettings, which host/MainMenuScene.cs adds): the music, sound and controls toggles are
// buttons showing their state's sprite, the Facebook link / log-out and achievements buttons, credits and back; the
// statistics labels are left to Build.Wire, the XP bar is a filled image.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void SettingsPanel(GameObject panel)
	{
		var settings = panel.GetComponent<SettingsManager>();
		settings.musicGUI = Btn(panel, "btnMusic", settings.MusicClick).gameObject.AddComponent<Image>();
		settings.sfxGUI = Btn(panel, "btnSfx", settings.SfxClick).gameObject.AddComponent<Image>();
		var controls = Btn(panel, "btnControls", settings.ControlClick).gameObject;
		settings.controlsGUI_sx = Child<Image>(controls, "controlsGUI_sx");
		settings.controlsGUI_dx = Child<Image>(controls, "controlsGUI_dx");
		settings.btn_Facebook_Login = Btn(panel, "btn_Facebook_Login", settings.LoginFacebookClick).gameObject;
		settings.btn_Facebook_LogOut = Btn(panel, "btn_Facebook_LogOut", settings.LogOutFBClick).gameObject;
		settings.btn_GooglePlay = Btn(panel, "btn_GooglePlay", settings.AchievementsClick).gameObject;
		Btn(panel, "btnCredits", settings.Credits);
		Btn(panel, "btnBack", settings.BackClick);
		settings.barFiller = Child<Image>(panel, "barFiller");
		settings.barFiller.type = Image.Type.Filled;
	}
}

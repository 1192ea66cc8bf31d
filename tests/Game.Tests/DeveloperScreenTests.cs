using System.IO;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class DeveloperScreenTests : SessionTest
{
	[Fact]
	public void TheShowroomButtonLoadsTheEmptyShowroomScene()
	{
		LoginAsGuest();
		Run("call MainMenuHandler.GoToShowroom");
		Assert.True(Engine.RunUntil(() => SceneName == "Showroom", 5), "the showroom did not open");
		// The showroom scene has no root objects at all.
		Assert.Empty(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects());
	}

	public override void Dispose()
	{
		// Granted permissions are static, so a grant must not carry into the next test.
		AndroidPermissionsManager.Granted.Clear();
		base.Dispose();
	}

	[Fact]
	public void TheScreenshotToolShootsOnePngOfTheScreenPerCameraNumberedAcrossCalls()
	{
		LoginAsGuest();
		var shots = Find<makeScreenshots>();
		shots.bike.SetActive(false);
		shots.bike_onscreen = false;
		shots.rider_onscreen = true;

		Run("call makeScreenshots.GetScreens");
		Engine.RunSeconds(1);
		Run("call makeScreenshots.GetScreens");
		Engine.RunSeconds(1);

		var files = Directory.GetFiles(dataDir, "Screenshot_*.png").Select(Path.GetFileName).OrderBy(f => f);
		// Two cameras per call: the second call goes on from 3 rather than overwriting 1 and 2.
		Assert.Equal(new[] { "Screenshot__1.png", "Screenshot__2.png", "Screenshot__3.png", "Screenshot__4.png" }, files);
		var png = File.ReadAllBytes(Path.Combine(dataDir, "Screenshot__4.png"));
		// A PNG's IHDR holds big-endian 32-bit width and height at bytes 16–19 and 20–23.
		Assert.Equal((Screen.width, Screen.height), ((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19], (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]));
		// After shooting, the bike is shown again, the rider is hidden and only the first camera
		// is on.
		Assert.True(shots.bike.activeSelf && !shots.rider.activeSelf);
		Assert.True(shots.cameraList[0].gameObject.activeSelf && !shots.cameraList[1].gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void ResetUserWipesTheAccountAndThePrefsAndQuits_TheNextStartIsANewPlayer()
	{
		LoginAsGuest();
		// A balance above the default, so the wipe is visible when the next guest starts back at
		// 50.
		StandInServer.Grant("C2", 100);
		Engine.RunSeconds(1);

		Run("call MainMenuHandler.ResetUser");
		Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 5), "the game did not quit");
		Assert.False(PlayerPrefs.HasKey("PlayerId"));
		Engine.Reset();
		LoginAsGuest();
		Assert.Equal(50, PlayerData.Instance.curr2);
		Assert.Equal(3, PlayerData.Instance.sw);
		Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheStoragePermissionPanelShowsUntilGranted_TheGalleryOpensOnlyThen()
	{
		// Starts with no permission, so the gallery must first be refused.
		AndroidPermissionsManager.Granted.Clear();
		LoginAsGuest();
		var check = Find<MyPermissionCheck>();

		Run("click btnBrowse");
		Assert.DoesNotContain("Browsing Gallery...", logs);
		Run("click btnCheck");
		Assert.True(check.Permission.activeSelf);
		Run("click btnGrant");
		Engine.RunSeconds(1);
		Assert.False(check.Permission.activeSelf);
		Run("click btnBrowse");
		Assert.Contains("Browsing Gallery...", logs);
		Run("click btnCheck");
		Assert.False(check.Permission.activeSelf);
		NoErrors();
	}
}

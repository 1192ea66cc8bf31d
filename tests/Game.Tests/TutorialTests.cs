using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : SessionTest
{
	public TutorialTests() { tutorialStep = null; }

	static int Saved => PlayerData.GetStatPlayfab("tutorial");
	static string Step => TutorialManager.TutorialStep?.name;

	/// <summary>Taps the race loading screen until the tutorial race opens (after a lost race it loads in slow motion).</summary>
	void IntoTheRace()
	{
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
		for (int i = 0; i < 10 && SceneName != "Core"; i++)
		{
			Engine.RunSeconds(1);
			Run("click screen");
		}
		Assert.True(Engine.RunUntil(() => SceneName == "Core" && Step == "throttle", 5));
	}

	/// <summary>The race's prompts, each pausing the race: the throttle, then a lean before the kicker; then on to the
	/// finish at this throttle.</summary>
	static void Ride(float throttle)
	{
		Assert.Equal(0, Time.timeScale);
		ButtonsController.SetInput(BikeController.inputAcc, 1);
		Engine.RunSeconds(0.1f);
		ButtonsController.SetInput(BikeController.inputAcc, throttle);
		Assert.True(Engine.RunUntil(() => Step == "lean", 20));
		Assert.True(BikeController.player.transform.position.x > 20 && Time.timeScale == 0);
		ButtonsController.SetInput(BikeController.inputRot, -1);
		Engine.RunSeconds(0.3f);
		ButtonsController.SetInput(BikeController.inputRot, 0);
		Assert.True(Engine.RunUntil(() => RaceHub.RaceState == RaceState.End, 120));
		Engine.RunSeconds(0.1f);
	}

	[Fact]
	public void ANewPlayerIsLedThroughACrateAndARaceBackToTheMenu_ThenNotAgain()
	{
		LoginAsGuest();
		Assert.Contains("Welcome, rider!", Run("show Tutorial"));
		Run("call MenuNavigationManager.BackToMainMenu");
		Run("click btnTutorialNext");
		Assert.Equal(1, Saved);

		Run("click btnShop");
		Run("click btnBuyCrate");
		Engine.RunSeconds(0.5f);
		Run("click crateBtnBuy");
		Engine.RunSeconds(1);
		Run("click btn1");
		Engine.RunSeconds(2);
		for (int i = 0; i < 20 && Saved == 1; i++)
			Run("click CrateStage");
		Assert.Equal(2, Saved);
		Run("click screen");
		IntoTheRace();
		Assert.Equal(4, Saved);

		Ride(1);
		Assert.True(RaceHub.PlayerWin);
		Assert.Equal(9, Saved);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 5));
		for (int i = 0; i < 6 && GameObject.Find("btnMainMenu") == null; i++)
		{
			Run("click btnNextPanel");
			Engine.RunSeconds(3);
		}
		Run("click btnMainMenu");
		Engine.RunSeconds(1);
		Assert.Equal(10, Saved);
		Assert.False(TutorialManager.Tutorial || TutorialManager.TutorialActive);

		Engine.Reset();
		LoginAsGuest();
		Assert.Equal(10, Saved);
		Assert.Null(Step);
		NoErrors();
	}

	[Fact]
	public void APlayerWhoLeftMidRaceComesBackToItsLoad_ALostRaceGoesBackThereToo()
	{
		tutorialStep = 6;
		LoginAsGuest();
		IntoTheRace();
		Assert.Equal(4, Saved);

		Ride(0.6f);
		Assert.False(RaceHub.PlayerWin);
		IntoTheRace();
		Assert.Equal(4, Saved);
	}

	static Image Cover => TutorialManager.Instance.loadingImages[0];
	static TutorialRaceEnd Finish => (TutorialRaceEnd)TutorialManager.Instance.GetTutorialByOrder(8);

	/// <summary>The race's end loads the menu once, under a cover that fades in before the load and out after it.</summary>
	[Fact]
	public void AFinishSetToForceTheMenuLoadsItOnceUnderACoverThatFadesInAndOut()
	{
		tutorialStep = 6;
		LoginAsGuest();
		Finish.forceMainMenu = true;
		int menuLoads = 0;
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "MainMenu") menuLoads++; };
		IntoTheRace();
		Ride(1);
		Engine.RunSeconds(0.5f);
		Assert.True(Cover.gameObject.activeSelf);
		Assert.InRange(Cover.color.a, 0.1f, 0.9f);
		Assert.True(Engine.RunUntil(() => Step == "backToMenu", 10));
		Engine.RunSeconds(2);
		Assert.Equal(1, menuLoads);
		Assert.Equal("MainMenu", SceneName);
		Assert.False(Cover.gameObject.activeSelf);
		NoErrors();
	}

	/// <summary>A player who left at the finish step, here a point to come back to, comes back to it in the menu.</summary>
	[Fact]
	public void AFinishSetToForceTheMenuIsDoneAtOnceWhenReachedInTheMenu()
	{
		Boot();
		Finish.forceMainMenu = Finish.checkpoint = true;
		tutorialStep = 8;
		Run("click btnLoginGuest");
		Assert.True(Engine.RunUntil(() => Step == "backToMenu", 60));
		Assert.Equal("MainMenu", SceneName);
		Assert.Equal(9, Saved);
		NoErrors();
	}

	[Fact]
	public void TheTapStepGoesOnAtATapOffItsMaskOnly()
	{
		tutorialStep = 2;
		LoginAsGuest();
		Assert.Equal("tapToRace", Step);

		UnityEngine.Input.SetMouseButton(0, true);
		Engine.Frame();
		UnityEngine.Input.SetMouseButton(0, false);
		Run("click maskCover");
		Engine.Frame();
		Assert.Equal("tapToRace", Step);

		Run("click screen");
		Assert.Equal("race", Step);
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
	}
}

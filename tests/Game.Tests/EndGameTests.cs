using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class EndGameTests : SessionTest
{
	static EndGameManager End => EndGameManager.Instance;

	/// <summary>A player past the tutorial, with this much xp saved, from the main menu to the race's gate.</summary>
	void Enter(string raceId, int xp = 0)
	{
		LoginAsGuest();
		PlayerData.SetStatistic("tutorial", 100);
		PlayerData.SetStatistic("xp", xp);
		PlayfabManager.SavePlayerStats();
		RaceHub.LoadRace(raceId, GameType.Single);
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
		Engine.RunSeconds(3);
		Run("click screen");
		Assert.True(Engine.RunUntil(() => SceneName == "Core" && !BikeController.player.initialRagdoll, 10));
	}

	/// <summary>Holds the throttle at this much until the end screen is up.</summary>
	static void Finish(float throttle = 1)
	{
		ButtonsController.SetInput(BikeController.inputAcc, throttle);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 120));
		Engine.RunSeconds(1);
	}

	void NextPanel()
	{
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
	}

	[Fact]
	public void AFirstWinShowsItsRewardInTheRacesCurrencyFillsTheXpBarAndLeadsBackToTheCareer()
	{
		Enter("m2", 50);
		Finish();
		Assert.Contains("textWin \"Victory!\"", Program.Show("pnlEndGame"));
		NextPanel();
		Assert.Contains("pnlRewTxt \"+ 10\"", Program.Show("pnlReward"));
		Assert.Equal("Icon_Diamond", End.pnlRewImage.sprite.name);
		Assert.Equal((60, 120, 1), (PlayerData.Instance.curr2, PlayerData.Xp, PlayerData.StatsPlayfab["career_races_won"]));
		Assert.Equal(0.7f, End.pnlXpBar.fillAmount, 2);
		Run("click btnMainMenu");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(1);
		Assert.True(Find<CareerMenuHandler>().isActiveAndEnabled);
		NoErrors();
	}

	[Fact]
	public void AWonDistanceRaceWithNoLapsReachesTheResultsWithItsReward()
	{
		Enter("3");
		Finish();
		Assert.Contains("textWin \"Victory!\"", Program.Show("pnlEndGame"));
		NextPanel();
		Assert.Contains("pnlRewTxt \"+ 150\"", Program.Show("pnlReward"));
		Assert.Equal(1150, PlayerData.Instance.curr1);
		NoErrors();
	}

	[Fact]
	public void AFlipInTheRaceIsSavedAndShownOnTheRecordsPanelWithTheNewRecordBadge()
	{
		Enter("2");
		ButtonsController.SetInput(BikeController.inputAcc, 1);
		RaceTests.Flip(-1);
		Finish();
		NextPanel();
		Assert.Contains("tuplaBackText \"Back flips: 1\"", Program.Show("pnlRecords"));
		Assert.True(End.tuplaBackBadge.activeSelf);
		Assert.Equal(1, PlayerData.StatsPlayfab[PlayerData.statsPlayfab_BF]);
	}

	[Fact]
	public void PassingALevelOpensThePopupWhosePeeledStickerOpensTheLevelCrateOnTheStage()
	{
		Enter("2", 45);
		Finish();
		Run("click btnNextPanel");
		Assert.True(Engine.RunUntil(() => LvlUpHandler.Active, 5));
		Assert.Contains("txtLvlNew \"2\"", Program.Show("LvlUp"));
		Run("call CurlEf.OnEndDrag");
		var stage = Find<CrateStageHandler>();
		Assert.True(Engine.RunUntil(() => stage.backGround.activeSelf, 5));
		Assert.Contains("cardLeft \"2\"", Program.Show("CrateStage"));
		Engine.RunSeconds(2);
		for (int i = 0; i < 10 && stage.backGround.activeSelf; i++)
			Run("click CrateStage");
		Assert.False(LvlUpHandler.Active);
		Assert.True(Engine.RunUntil(() => End.btnMainMenu.isActiveAndEnabled, 10));
		Assert.Contains("nextLevelTxt \"65/150\"", Program.Show("pnlReward"));

		// A second level-up on the same popup: its peel opens one crate, not one per level-up so far.
		int crates = logs.Count(l => l.StartsWith("[FIREBASE ANALYTICS] level_up"));
		LvlUpHandler.LvlUp("2", "3", null);
		Run("call CurlEf.OnEndDrag");
		Engine.RunSeconds(2);
		Assert.Equal(crates + 1, logs.Count(l => l.StartsWith("[FIREBASE ANALYTICS] level_up")));
		NoErrors();
	}

	[Fact]
	public void AWatchedVideoPaysTheRewardOnceMore()
	{
		Enter("2");
		Finish();
		NextPanel();
		int coins = PlayerData.Instance.curr1;
		Run("click btnDoubleReward");
		Engine.RunSeconds(1);
		Assert.Equal(coins + 120, PlayerData.Instance.curr1);
		Assert.Contains("pnlRewTxt \"+ 240\"", Program.Show("pnlReward"));
		Assert.False(End.doubleReward.activeSelf);
		NoErrors();
	}

	[Fact]
	public void AVideoClosedBeforeItsRewardGivesTheSoundBackAndALaterWatchedOnePaysOnce()
	{
		Enter("2");
		Finish();
		NextPanel();
		int coins = PlayerData.Instance.curr1;
		RewardBasedVideoAd.ClosedBeforeReward = true;
		try
		{
			Run("click btnDoubleReward");
			Engine.RunSeconds(1);
		}
		finally { RewardBasedVideoAd.ClosedBeforeReward = false; }
		Assert.True(AudioManager.instance.MUSIC.activeSelf, "the music stayed paused");
		Assert.Equal(coins, PlayerData.Instance.curr1);

		Run("call AdvManager.RewardedVideo");
		Engine.RunSeconds(1);
		Run("click btnDoubleReward");
		Engine.RunSeconds(1);
		Assert.Equal(coins + 120, PlayerData.Instance.curr1);
		Assert.Single(logs, l => l == "[FIREBASE ANALYTICS] advertising_rewarded_watched");
	}

	[Fact]
	public void ALostRaceShowsItsXpButNoCurrencyAndNoDoubleReward()
	{
		Enter("2");
		Finish(0.5f);
		NextPanel();
		string panel = Program.Show("pnlReward");
		Assert.Contains("xpRewTxt \"+ 5\"", panel);
		Assert.DoesNotContain("rewCurrency", panel);
		Assert.DoesNotContain("btnDoubleReward", panel);
	}

	[Theory]
	[InlineData(1, 0, true, 3)]
	[InlineData(2, 0, false, 1)]
	[InlineData(1, 1, false, 1)]
	public void AnInterstitialShowsWhenTheRaceCounterRunsOutIfAllowedBeforeTheReview(int counter, int startAfter, bool shown, int counterAfter)
	{
		Enter("2");
		EndGameManager.adCounterSingle = counter;
		PlayfabManager.monetization[PlayfabManager.MonInsterstitialStartSingle] = startAfter;
		Finish();
		Assert.Equal(shown, logs.Contains("[ADS] Interstitial shown"));
		Assert.Equal(counterAfter, EndGameManager.adCounterSingle);
	}

	[Fact]
	public void TheFifthRaceAsksForAReviewAndRatingOpensTheStorePage()
	{
		Enter("2");
		UtilityTimes.SetCounter("racesreview", 4);
		PlayerPrefs.SetInt("pushAsk", 1);
		Finish();
		Assert.Contains("Enjoying the game?", Program.Show("PopUp"));
		Run("click btn2");
		Assert.Equal(NativeReviewRequest.androidId, Application.openedUrls.Last());
		Assert.True(PlayfabManager.AppReviewed);
	}

	[Fact]
	public void ARefusedReviewIsAskedAgainAfterMoreRacesAndNeverAfterTheLastRefusal()
	{
		LoginAsGuest();
		var asked = new List<int>();
		for (int race = 1; race <= 40; race++)
		{
			PlayfabManager.AddRaceForReview();
			Engine.RunSeconds(0.1f);
			if (!Program.Show("PopUp").Contains("Enjoying the game?"))
				continue;
			asked.Add(race);
			Run("click btn1");
			Engine.RunSeconds(1);
		}
		Assert.Equal(new[] { 5, 15, 30 }, asked);
	}

	[Fact]
	public void TheFirstEndScreenAsksForPushNotificationsAndTurningThemOnRegistersTheDevice()
	{
		Enter("2");
		Finish();
		Assert.Contains("lblTitle \"Don't miss out!\"", Program.Show("pushPopup"));
		Run("click btn1");
		Engine.RunSeconds(1);
		Assert.Contains("PlayFab: Push Registration Successful", logs);
		Assert.False(Find<PushPopUpManager>().pushPopup.activeSelf);
		Assert.Equal((1, 1), (PushPopUpManager.isRegisteredForPush, PlayerPrefs.GetInt("pushAsk")));
	}

	[Fact]
	public void AGuestsRaceCountsTowardsTheFacebookLinkReminder()
	{
		Enter("2");
		Finish();
		Assert.True(UtilityTimes.GetCounter("fblinkraces") == 1, string.Join("\n", logs));
	}
}

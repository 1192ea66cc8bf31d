using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : SessionTest
{
	/// <summary>Loads the race from the main menu as a race button does, taps through the loading screen and
	/// waits for the rider to be ready at the gate.</summary>
	void EnterRace(string raceId, GameType type = GameType.Single)
	{
		LoginAsGuest();
		RaceHub.LoadRace(raceId, type);
		TapIntoRace();
	}

	/// <summary>From a race just asked for: taps through its loading screen and waits for the rider at the gate.</summary>
	void TapIntoRace()
	{
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
		Engine.RunSeconds(3);
		Run("click screen");
		Assert.True(Engine.RunUntil(() => SceneName == "Core" && !BikeController.player.initialRagdoll, 10));
	}

	static void Input(string name, float value) => ButtonsController.SetInput(name, value);

	/// <summary>Holds the throttle at this much until the race ends (or the time runs out).</summary>
	static bool RideToEnd(float throttle, float seconds = 120)
	{
		Input(BikeController.inputAcc, throttle);
		return Engine.RunUntil(() => RaceHub.Hub == null || RaceHub.RaceState == RaceState.End, seconds);
	}

	/// <summary>At the next kicker's lip, leans (back: -1, forward: 1) until the bike has turned a whole flip.</summary>
	internal static void Flip(float lean)
	{
		var bike = BikeController.player;
		Assert.True(Engine.RunUntil(() => Mathf.Repeat(bike.transform.position.x, 96) > 40 && Mathf.Repeat(bike.transform.position.x, 96) < 45, 30));
		Input(BikeController.inputRot, lean);
		float turned = 0, last = bike.transform.eulerAngles.z;
		Engine.RunUntil(() =>
		{
			float z = bike.transform.eulerAngles.z;
			turned += Mathf.Abs(Mathf.DeltaAngle(last, z));
			last = z;
			return turned > 330;
		}, 6);
		Input(BikeController.inputRot, 0);
		Engine.RunUntil(() => bike.transform.position.y < 0.05f, 5);
		Engine.RunSeconds(0.2f);
	}

	[Fact]
	public void ASideRaceFromTheCareerScreenIsWonOnHeldThrottleMarkedWonAndReplacedByARaceInNoOtherSlot()
	{
		LoginAsGuest();
		Run("call MainMenuHandler.OnRaceClick");
		Engine.RunSeconds(1);
		string won = Find<CareerMenuHandler>().eventRaceBtnList[0].raceName.text;
		Run("click btnRace1");
		TapIntoRace();

		Assert.True(RideToEnd(1));
		Assert.True(RaceHub.PlayerWin);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 5));
		Engine.RunSeconds(2);
		Assert.EndsWith("#", PlayerPrefs.GetString("career_race_0"));
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
		Run("click btnMainMenu");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(2);
		var names = Find<CareerMenuHandler>().eventRaceBtnList.Select(b => b.raceName.text).ToList();
		Assert.NotEqual(won, names[0]);
		Assert.Equal(4, names.Distinct().Count());
		NoErrors();
	}

	[Theory]
	[InlineData("1", 1f, true)]
	[InlineData("1", 0.6f, false)]
	[InlineData("2", 1f, true)]
	[InlineData("2", 0.5f, false)]
	[InlineData("3", 1f, true)]
	[InlineData("3", 0.6f, false)]
	[InlineData("4", 1f, true)]
	[InlineData("6", 1f, false)]
	public void EachRaceTypeIsWonOrLostByTheThrottle(string raceId, float throttle, bool win)
	{
		EnterRace(raceId);
		Assert.True(RideToEnd(throttle));
		Assert.Equal(win, RaceHub.PlayerWin);
	}

	[Fact]
	public void AnEnduranceRaceEndsLostAtTheFirstFall()
	{
		EnterRace("4");
		Input(BikeController.inputAcc, 1);
		Flip(-1);
		Input(BikeController.inputRot, -1);
		Assert.True(RideToEnd(1));
		Assert.False(RaceHub.PlayerWin);
		Assert.True(RaceHub.playerRaceDist < RaceHub.Race.goal[0]);
	}

	[Fact]
	public void TrickRacesCountTheFlipsAndWheeliesTheRiderDoes()
	{
		EnterRace("6");
		Input(BikeController.inputAcc, 1);
		Flip(-1);
		Assert.Equal(1, BikeController.player.gameStats[PlayerData.statsPlayfab_BF]);
		Input(BikeController.inputRot, -1);
		Engine.RunSeconds(1.8f);
		Input(BikeController.inputRot, 0);
		Engine.RunSeconds(1.2f);
		Assert.True(BikeController.player.gameStats[PlayerData.statsPlayfab_TW] >= 100);
		Flip(1);
		Assert.Equal(1, BikeController.player.gameStats[PlayerData.statsPlayfab_FF]);
		Assert.True(RideToEnd(1));
		Assert.True(RaceHub.PlayerWin);
	}

	[Fact]
	public void TheHudBoostsResetsSavesTheReplayAndLeaves()
	{
		EnterRace("3");
		Input(BikeController.inputAcc, 1);
		Assert.True(Engine.RunUntil(() => RaceHub.RaceStart, 10));
		Engine.RunSeconds(3);
		Input(BikeController.inputBoost, 1);
		Engine.RunSeconds(0.5f);
		Assert.True(BikeController.player.boost.time > 0);
		Assert.Equal(2, PlayerData.OwnedMoney(CurrencyType.BO));

		Run("call ButtonsController.SaveReplay");
		Assert.Contains("\"re\":[{", PlayerPrefs.GetString("r_" + RaceHub.TrackName + ".txt"));

		var pitch = GameObject.Find("sldCamRotX");
		Assert.Null(pitch);
		Run("click btnOptionsCamera");
		GameObject.Find("sldCamRotX").GetComponent<UnityEngine.UI.Slider>().value = 12;
		Assert.Equal(12, CameraController.instance.sldCamRotX);

		Run("click btnReset");
		Assert.Equal(RaceState.Countdown, RaceHub.RaceState);
		Assert.Equal(2, BikeController.player.transform.position.x, 1);

		Run("click btnHome");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(1);
		Assert.True(Find<CareerMenuHandler>().isActiveAndEnabled);
	}

	[Fact]
	public void AReplaySavedOnADeviceWritingDecimalCommasIsJsonWithItsPositions()
	{
		EnterRace("3");
		Input(BikeController.inputAcc, 1);
		Assert.True(Engine.RunUntil(() => RaceHub.RaceStart, 10));
		Engine.RunSeconds(2);
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Run("call ButtonsController.SaveReplay"); }
		finally { CultureInfo.CurrentCulture = culture; }
		var replay = SA.Facebook.Json.Deserialize(PlayerPrefs.GetString("r_" + RaceHub.TrackName + ".txt")) as Dictionary<string, object>;
		Assert.NotNull(replay);
		Assert.True(Convert.ToDouble(((Dictionary<string, object>)((List<object>)replay["re"]).Last())["x"]) > 3);
	}

	[Fact]
	public void TheRiderGetsUpOverTheTimeHeIsGiven()
	{
		EnterRace("3");
		var rider = BikeController.player.ragdollController;
		rider.SetRagdollOn();
		rider.SetRagdollOff(2);
		Engine.RunSeconds(1);
		Assert.Equal(RagdollState.BlendToAnim, rider.RagdollStateNow);
		Assert.True(Engine.RunUntil(() => rider.RagdollStateNow == RagdollState.Animated, 1.5f));
	}

	[Fact]
	public void ARaceWithTheLeftHandControlsIsRiddenWithTheirButtons()
	{
		LoginAsGuest();
		Run("click btnSettings");
		Run("click btnControls");
		RaceHub.LoadRace("3", GameType.Single);
		TapIntoRace();
		Assert.Null(GameObject.Find("controlDX"));
		BtnCtrl Button(string name) => GameObject.Find("controlSX").transform.Find(name).GetComponent<BtnCtrl>();
		Button("btnThrottle").OnPointerDown(null);
		Assert.True(Engine.RunUntil(() => RaceHub.RaceStart, 10));
		Engine.RunSeconds(3);
		Button("btnBoost").OnPointerDown(null);
		Engine.RunSeconds(0.5f);
		Assert.True(BikeController.player.boost.time > 0);
		Button("btnLeanBack").OnPointerDown(null);
		Engine.RunSeconds(0.2f);
		Button("btnLeanBack").OnPointerUp(null);
		Assert.True(BikeController.player.transform.eulerAngles.z > 10);
		Assert.True(Engine.RunUntil(() => RaceHub.RaceState == RaceState.End, 120));
		Assert.True(RaceHub.PlayerWin);
	}

	[Fact]
	public void TheMainEventIsRacedFromItsButtonAndLeavesTheSideRacesAlone()
	{
		LoginAsGuest();
		PlayerData.StatsPlayfab["main_career_current_races_won"] = 2;
		Run("call MainMenuHandler.OnRaceClick");
		Engine.RunSeconds(1);
		string[] sideRaces = Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetString("career_race_" + i)).ToArray();
		Run("click btnMainEvent");
		TapIntoRace();
		Assert.Equal("m1", RaceHub.raceId);
		Assert.True(RideToEnd(1));
		Assert.True(RaceHub.PlayerWin);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 5));
		Engine.RunSeconds(2);
		Assert.Equal(sideRaces, Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetString("career_race_" + i)).ToArray());
	}

	[Fact]
	public void TheTrackTestListsTheTracksAndRacesOnOne()
	{
		LoginAsGuest();
		Run("call MainMenuHandler.GoToTrackTest");
		Engine.RunSeconds(1);
		Assert.Contains("T_00", Program.Show("Panel_testrace"));
		Run("click raceBtnPrefab(Clone)");
		Assert.Equal("DEBUGTRACK:T_00", RaceHub.raceId);
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
		Engine.RunSeconds(3);
		Run("click screen");
		Assert.True(Engine.RunUntil(() => SceneName == "Core", 10));
		Assert.Equal("T_00", RaceHub.TrackName);
		Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
	}
}

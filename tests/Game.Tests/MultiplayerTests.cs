using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

public class MultiplayerTests : SessionTest
{
	/// <summary>Logs in (as a player of this arena with these trophies) and opens the multiplayer panel.</summary>
	void OpenMultiplayer(string arena = null, int trophies = 0)
	{
		LoginAsGuest();
		Run("call MenuNavigationManager.BackToMainMenu");
		if (arena != null)
		{
			PlayerData.Instance.arenaID = arena;
			PlayfabManager.SavePlayerdata("arena_id", arena);
		}
		PlayerData.Trophies = trophies;
		Engine.RunSeconds(1);
		Run("click btnMultiplayer");
		Engine.RunSeconds(1);
	}

	/// <summary>From the multiplayer panel: matchmaking, the race on this much throttle, and the results.</summary>
	void RaceArena(float throttle)
	{
		Run("click btnRace");
		Assert.True(Engine.RunUntil(() => SceneName == "Matchmaking", 5));
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 20));
		Engine.RunSeconds(3);
		Run("click screen");
		Assert.True(Engine.RunUntil(() => SceneName == "Core" && !BikeController.player.initialRagdoll, 10));
		ButtonsController.SetInput(BikeController.inputAcc, throttle);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 120));
		Engine.RunSeconds(2);
	}

	[Fact]
	public void ThePanelShowsThePlayersArenaTrophiesAndTheNextArena()
	{
		OpenMultiplayer("a_02", 120);
		var panel = Program.Show("Panel_multiplayer");
		Assert.Contains("trophyTxt \"120\"", panel);
		Assert.Contains("trophiesNextArena \"250\"", panel);
		Assert.Equal("arena_03", Find<MultiplayerMenuHandler>().iconNextarena.sprite.name);
		NoErrors();
	}

	[Fact]
	public void AnArenaRaceIsMatchedAgainstTheLeaderboardRacedOnTheReplayAndScored()
	{
		StandInServer.CreateAccount("rival", "Rival Rider", 20);
		OpenMultiplayer();
		RaceArena(1);
		Assert.Contains(logs, l => l.Contains("Matchmaked player") && l.Contains("Rival Rider"));
		Assert.Equal("Rookie Rider", EndGameManager.oppName);
		Assert.True(RaceHub.PlayerWin);
		Assert.Contains(logs, l => l.Contains("WriteReplayGG race_id = 'a_01'"));
		Assert.Equal(30, PlayerData.Trophies);
		Assert.Equal("a_01", PlayerData.Instance.arenaID);
		Run("click btnNextPanel");
		Engine.RunSeconds(1);
		Assert.Contains("amountTropies \"+30 trophies\"", Program.Show("pnlReward"));
		NoErrors();
	}

	[Fact]
	public void BackFromAnArenaRaceThatFillsTheLastCrateSlotTheNextRaceAsksAboutTheFullSlotsAndTheMainPanelOpensAlone()
	{
		OpenMultiplayer();
		for (int i = 1; i < LootboxHandler.slotsDefault; i++)
			WinRace("1");
		RaceArena(1);
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
		Run("click btnMainMenu");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(1);
		Run("click btnRace");
		Assert.Contains("title \"" + LocalizedString.GetText("lbl_lootbox_full_title") + "\"", Run("show PopUp"));
		Run("call MenuNavigationManager.BackToMainMenu");
		Assert.Equal(new[] { "Panel_main" }, Find<MenuNavigationManager>().MenuPanel.Where(p => p.activeSelf).Select(p => p.name));
		NoErrors();
	}

	[Fact]
	public void ANewArenaIsReachedByTrophiesAndItsStickerPeeled()
	{
		OpenMultiplayer(trophies: 95);
		RaceArena(1);
		Assert.Equal("a_02", PlayerData.Instance.arenaID);
		Assert.Equal(125, PlayerData.Trophies);
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
		Run("click btnNextPanel");
		Engine.RunSeconds(1);
		Assert.True(ArenaUpHandler.Active);
		Assert.Null(GameObject.Find("btnNextPanel"));
		Assert.Null(GameObject.Find("btnMainMenu"));
		Run("call CurlEf.OnEndDrag");
		Engine.RunSeconds(2);
		Assert.False(ArenaUpHandler.Active);
		Run("click btnMainMenu");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(1);
		Assert.Contains("trophiesNextArena \"250\"", Program.Show("Panel_multiplayer"));
		NoErrors();
	}

	[Fact]
	public void LeavingAfterTheVideoWithTheArenaStickerStillToComeLeavesTheNextResultsTheirOwnPanels()
	{
		OpenMultiplayer(trophies: 95);
		RaceArena(1);
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
		Run("click btnDoubleReward");
		Engine.RunSeconds(1);
		Run("click btnMainMenu");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 5));
		Engine.RunSeconds(1);
		RaceHub.LoadRace("2", GameType.Single);
		Assert.True(Engine.RunUntil(() => SceneName == "SceneLoading", 5));
		Engine.RunSeconds(3);
		Run("click screen");
		Assert.True(Engine.RunUntil(() => SceneName == "Core" && !BikeController.player.initialRagdoll, 10));
		ButtonsController.SetInput(BikeController.inputAcc, 1);
		Assert.True(Engine.RunUntil(() => SceneName == "EndGame", 120));
		Engine.RunSeconds(1);
		Assert.Contains("textWin \"Victory!\"", Program.Show("pnlEndGame"));
		Assert.False(ArenaUpHandler.Active);
		NoErrors();
	}

	[Fact]
	public void AnArenaIsLostBelowItsTrophiesAndBurnsAway()
	{
		OpenMultiplayer("a_02", 85);
		RaceArena(0.6f);
		Assert.False(RaceHub.PlayerWin);
		Assert.Equal("a_01", PlayerData.Instance.arenaID);
		Assert.Equal(70, PlayerData.Trophies);
		Run("click btnNextPanel");
		Engine.RunSeconds(4);
		Run("click btnNextPanel");
		Engine.RunSeconds(1);
		Assert.Contains("newArenaName \"Rookie Arena\"", Program.Show("pnlArena"));
		Assert.Null(GameObject.Find("btnMainMenu"));
		Engine.RunSeconds(3);
		Assert.Equal(1, Find<EndGameManager>().oldArenaImg.GetComponent<_2dxFX_BurnFX>().Destroyed, 1);
		Assert.NotNull(GameObject.Find("btnMainMenu"));
		NoErrors();
	}

	[Fact]
	public void TheLeaderboardsListTheRivalsAroundThePlayerTheTopAndFriends()
	{
		StandInServer.CreateAccount("rival1", "Rival One", 300);
		StandInServer.CreateAccount("rival2", "Rival Two", 50);
		OpenMultiplayer(trophies: 120);
		PlayfabManager.SavePlayerStats();
		Engine.RunSeconds(1);
		Run("click btnLeaderboards");
		Engine.RunSeconds(1);
		var menu = Find<MultiplayerMenuHandler>();
		string Rows(LeaderboardHandler board) => string.Join(",", board.leaderboardParent.GetComponentsInChildren<LeaderboardPrefab>()
			.Select(r => r.posText.text + r.nameText.text + r.scoreText.text + (r.selector.gameObject.activeSelf ? "*" : "")));
		string me = PlayerData.Instance.Name;
		Assert.Equal("1Rival One300,2" + me + "120*,3Rival Two50", Rows(menu.leaderboardPlayer));
		Assert.Equal(Rows(menu.leaderboardPlayer), Rows(menu.leaderboardTop));
		Assert.Equal("1" + me + "120*", Rows(menu.leaderboardFriends));
		Run("click btnBack");
		Assert.False(menu.leaderboardsPanel.activeSelf);
		NoErrors();
	}

	[Fact]
	public void TheArenaInfoListsEachArenasRewardsAndMarksThePlayers()
	{
		OpenMultiplayer("a_02", 120);
		Run("click btnArene");
		Engine.RunSeconds(1);
		var info = Find<ArenaInfoHandler>();
		Assert.Equal(new[] { "0", "100", "250" }, info.tuplaPrefab.Select(t => t.trophiesNeeded.text));
		Assert.Equal(new[] { 2, 3, 2 }, info.tuplaPrefab.Select(t => t.rewardGrid.childCount));
		Assert.Equal(new[] { false, true, false }, info.iconList.Select(i => i.activeSelf));
		Run("click btnBack");
		Assert.False(info.gameObject.activeSelf);
		NoErrors();
	}
}

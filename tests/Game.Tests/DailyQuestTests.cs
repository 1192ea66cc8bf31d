using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DailyQuestTests : SessionTest
{
	/// <summary>A fresh start: the quests are picked or restored on the first switch to the main menu.</summary>
	void Start()
	{
		typeof(DailyQuestRewardChecker).GetField("activeQuests", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		LoginAsGuest();
		Run("call MenuNavigationManager.BackToMainMenu");
	}

	string OpenQuests()
	{
		Run("click btnClose");
		Run("click btnDailyQuests");
		Engine.Frame();
		return Program.Show("dailyContainer");
	}

	[Fact]
	public void QuestsAreShownCollectedOnceAndTheSameDayComesBack()
	{
		Start();
		Assert.Equal(new[] { 1, 2, 3 }, DailyQuestRewardChecker.GetDailyQuests().Select(q => q.type));
		string shown = OpenQuests();
		foreach (string text in new[] { "title \"Career racer\"", "description \"Play career races.\"", "rew \"+100\"", "score \"0 / 1\"" })
			Assert.Contains(text, shown);
		Assert.Equal(3, shown.Split("btn_collect (button, off)").Length - 1);

		DailyQuestRewardChecker.dailyQuests.IncrementRace("arena");
		Assert.Contains("btn_collect (button)", OpenQuests());
		Run("click btn_collect#3");
		Engine.RunSeconds(1);
		Assert.Contains("Arena racer", Program.Show("PopUp"));
		Assert.DoesNotContain("+5", Program.Show("dailyContainer"));
		Run("click btn1");
		Engine.RunSeconds(1);
		Assert.Equal(55, PlayerData.Instance.curr2);

		Engine.Reset();
		Start();
		Assert.Equal(new[] { 0, 0, -1 }, DailyQuestRewardChecker.GetDailyQuests().Select(q => q.current));
		Assert.Equal(DailyQuestState.collected, DailyQuestRewardChecker.GetDailyQuests()[2].state);
		Assert.Equal(2, OpenQuests().Split("btn_collect").Length - 1);
		NoErrors();
	}

	[Fact]
	public void AfterMidnightTheTimerShowsTheTimePastInHoursOrLess()
	{
		Start();
		// The quests were picked yesterday and the game has run on past midnight.
		DailyQuestRewardChecker.dailyQuestDate = DateTime.Now.AddDays(-1);
		OpenQuests();
		Assert.DoesNotContain("\"0d", Program.Show("timerText"));
		NoErrors();
	}

	[Fact]
	public void ARaceAdvancesTheActiveQuestsOfItsKindUpToTheirObjective()
	{
		Start();
		var quests = DailyQuestRewardChecker.dailyQuests;
		// EndGameManager.Init's calls for a career race won and two arena races (the race scenes are not built here).
		quests.IncrementRace("career");
		quests.IncrementRace("win");
		quests.IncrementRace("arena");
		quests.IncrementRace("arena");

		Assert.Equal(new[] { 1, 1, 1 }, DailyQuestRewardChecker.GetDailyQuests().Select(q => q.current));
		Assert.Equal(DailyQuestState.complete, quests[2].state);
		Assert.Contains(BadgeEffectHandler.badgesToPlay, b => b.name == "lbl_dq_play_arena");
		Assert.Contains("score \"1 / 3\"", OpenQuests());
		NoErrors();
	}
}

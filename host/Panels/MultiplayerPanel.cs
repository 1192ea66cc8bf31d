// The multiplayer panel: the player's arena and trophies, the race button, the next arena's button that opens the
// arenas' info (a row per arena with its rewards, the player's marked), and the leaderboards (around the player, top
// and friends, each a list of rows).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void MultiplayerPanel(GameObject panel)
	{
		var multi = panel.GetComponent<MultiplayerMenuHandler>();
		Btn(panel, "btnRace", multi.BtnRaceClick);
		Btn(panel, "btnLeaderboards", multi.BtnLeaderbords);
		Btn(panel, "btnArene", multi.AreneClick);

		multi.leaderboardsPanel = Panel(panel, "leaderboardsPanel", false);
		multi.leaderboardPlayer = Leaderboard(multi.leaderboardsPanel, "leaderboardPlayer");
		multi.leaderboardTop = Leaderboard(multi.leaderboardsPanel, "leaderboardTop");
		multi.leaderboardFriends = Leaderboard(multi.leaderboardsPanel, "leaderboardFriends");
		Btn(multi.leaderboardsPanel, "btnBack", multi.BtnBack);

		multi.arenePanel = Panel(panel, "arenePanel", false, typeof(ArenaInfoHandler));
		var info = multi.arenePanel.GetComponent<ArenaInfoHandler>();
		info.tuplaPrefab = new List<RewardTuplaHandler>();
		info.iconList = new List<GameObject>();
		foreach (var arena in MultiplayerArenaData.objectList.Values)
		{
			var row = Child<RewardTuplaHandler>(multi.arenePanel, "tupla_" + arena.id);
			info.tuplaPrefab.Add(row);
			info.iconList.Add(Panel(row.gameObject, "iconPlayer", false));
		}
		Btn(multi.arenePanel, "btnBack", info.BackClick);
	}

	/// <summary>A leaderboard: its loading spinner and the list its rows go in.</summary>
	static LeaderboardHandler Leaderboard(GameObject parent, string name)
	{
		var board = Child<LeaderboardHandler>(parent, name);
		board.loadingSpinner = Child(board.gameObject, "loadingSpinner");
		board.leaderboardParent = (RectTransform)Child(board.gameObject, "rows", typeof(VerticalLayoutGroup)).transform;
		return board;
	}
}

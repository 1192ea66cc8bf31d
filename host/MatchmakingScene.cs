// The Matchmaking scene: the player's bike and name against the opponent search (a column of two avatars that scroll
// through the candidates), then the opponent found, the trophies of both and the arena's reward, and the race. The
// row prefab the leaderboards load by path. And EndGame's arena parts: the promotion sticker the player peels off the old
// arena to show the new one, and the demotion panel where the old arena burns away.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static void RegisterMultiplayerScenes()
	{
		Engine.RegisterScene("Matchmaking", MatchmakingScene);
		Engine.RegisterResource("UI/leaderboardPrefab", () =>
		{
			var row = Root("leaderboardPrefab", typeof(LeaderboardPrefab));
			Wire(row);
			return row;
		});
	}

	static void MatchmakingScene()
	{
		var root = Root("Matchmaking", typeof(MatchmakingMenuHandler));
		var matchmaking = root.GetComponent<MatchmakingMenuHandler>();
		matchmaking.Set("playerBike", Child<BikeBuilder>(root, "playerBike"));
		matchmaking.Set("oppBike", Child<BikeBuilder>(root, "oppBike"));
		var search = Child(root, "oppSearch");
		matchmaking.Set("oppIconMatch", new[] { Child<Image>(search, "oppIconMatch1"), Child<Image>(search, "oppIconMatch2") });
		matchmaking.Set("reward", new[] { Child<Image>(root, "reward") });
		Wire(root);
	}

	static partial void ArenaUpLayout(EndGameManager end, ArenaUpHandler arenaUp)
	{
		var panel = Child(arenaUp.gameObject, "arenaUpPanel");
		arenaUp.objectToActive = new List<GameObject> { panel };
		arenaUp.imgArenaNew = Child<Image>(panel, "imgArenaNew");
		arenaUp.baseUi = (RectTransform)Child(panel, "baseUi").transform;
		arenaUp.sticker = Child<CurlEf>(panel, "sticker");
		arenaUp.imgArenaOldBack = Child<Image>(arenaUp.sticker.gameObject, "back");
		arenaUp.imgArenaOldFront = Child<Image>(arenaUp.sticker.gameObject, "front");
		arenaUp.sticker.back = arenaUp.imgArenaOldBack.rectTransform;
		arenaUp.sticker.front = arenaUp.imgArenaOldFront.rectTransform;
		arenaUp.animation = Panel(panel, "peelHint", false);

		end.pnlArena = Panel(end.gameObject, "pnlArena", false);
		end.oldArenaImg = Child<Image>(end.pnlArena, "oldArenaImg");
		end.oldArenaImg.gameObject.AddComponent<_2dxFX_BurnFX>();
	}
}

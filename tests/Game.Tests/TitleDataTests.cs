using System;
using System.Linq;
using Xunit;

public class TitleDataTests : SessionTest
{
	/// <summary>The title data the server stand-in serves fills every table the game reads, in the forms its code
	/// assumes: every race type raced, career ids "0", "1"... each naming a main race, arena ids that step with
	/// Next/Prev, lootboxes the races, shops and levels name.</summary>
	[Fact]
	public void TheTitleDataFillsEveryTableInTheFormsTheCodeAssumes()
	{
		LoginAsGuest();

		Assert.Equal(Enum.GetValues(typeof(RaceType)).Cast<RaceType>().Where(t => t != RaceType.NONE).OrderBy(t => t),
			RaceList.objectList.Values.Where(r => !r.main_event).Select(r => r.type).Distinct().OrderBy(t => t));
		for (int i = 0; i < MainEventCareerData.objectList.Count; i++)
			Assert.True(RaceList.objectList[MainEventCareerData.objectList[i.ToString()].race_id].main_event);
		for (var arena = MultiplayerArenaData.first; arena != MultiplayerArenaData.last; arena = arena.Next())
			Assert.Same(arena, arena.Next().Prev());
		foreach (var loot in RaceList.objectList.Values.Select(r => r.loot_w).Where(l => l != "")
			.Concat(CrateShopData.objectList.Values.Select(c => c.lootBox)).Concat(PlayerLevelData.objectList.Select(l => l.rewloot)))
			Assert.True(LootboxData.objectList.ContainsKey(loot) && LootboxDrop.objectList.ContainsKey(loot), loot);
		Assert.Equal(1f, LoadAssetBundles.AssetBundleProgress);
		NoErrors();
	}
}

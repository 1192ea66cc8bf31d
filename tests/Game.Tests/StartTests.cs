using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

public class StartTests : SessionTest
{
	[Fact]
	public void GuestLoginFromTheStartSceneReachesTheMainMenuWithThePlayerLoaded()
	{
		LoginAsGuest();

		Assert.Equal("MainMenu", SceneName);
		Assert.StartsWith("Guest-", PlayerData.Instance.name);
		// A new guest starts with 1000 coins.
		Assert.Equal(1000, PlayerData.Instance.curr1);
		Assert.NotEmpty(PlayerData.Instance.cardsEquip);
		Assert.True(RaceList.objectList.Count > 0 && Card.Data.objectList.Count > 0);
		Assert.Contains("coinLabel \"1", Program.Show("Barra"));
		NoErrors();
	}

	[Fact]
	public void ASecondStartLogsInToTheSameAccount()
	{
		LoginAsGuest();
		string first = PlayfabManager.Instance.PlayFabId;

		// The reset keeps the stored player id, so the next guest login finds the same account.
		Engine.Reset();
		LoginAsGuest();

		Assert.Equal(first, PlayfabManager.Instance.PlayFabId);
		NoErrors();
	}
}

using System.Linq;
using AssetBundles;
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
		Assert.Equal(1000, PlayerData.Instance.curr1);
		Assert.NotEmpty(PlayerData.Instance.cardsEquip);
		Assert.True(RaceList.objectList.Count > 0 && Card.Data.objectList.Count > 0);
		Assert.Contains("coinLabel \"1", Program.Show("Barra"));
		NoErrors();
	}

	[Fact]
	public void AnAppVersionOfThreePartsKeepsTheEntriesItMeets()
	{
		// Race 1 and the first main event ask for version 1.0.
		Application.version = "1.0.2";
		try
		{
			LoginAsGuest();
		}
		finally
		{
			Application.version = "1.0";
		}
		Assert.True(RaceList.objectList.ContainsKey("1") && MainEventCareerData.objectList.ContainsKey("0"));
		NoErrors();
	}

	[Fact]
	public void ASecondStartLogsInToTheSameAccount()
	{
		LoginAsGuest();
		string first = PlayfabManager.Instance.PlayFabId;

		Engine.Reset();
		LoginAsGuest();

		Assert.Equal(first, PlayfabManager.Instance.PlayFabId);
		NoErrors();
	}

	/// <summary>A new player's set-up call, or the asset-bundle listing, fails during the load.</summary>
	[Theory]
	[InlineData("InitializeNewUser", null)]
	[InlineData(null, "prefix=Android/")]
	public void AFailedLoadShowsTheConnectionPopupInsteadOfLoadingForever(string failingFunction, string failingUrl)
	{
		Boot();
		StandInServer.FailingFunction = failingFunction;
		LocalWeb.Failing = failingUrl;
		try
		{
			Run("click btnLoginGuest");
			Assert.True(Engine.RunUntil(() => Program.Show("PopUp").Contains("title \"Connection error\""), 60), "no popup");
		}
		finally
		{
			StandInServer.FailingFunction = null;
			LocalWeb.Failing = null;
		}
		Assert.NotEqual("MainMenu", SceneName);
		Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
	}
}

using PlayFab;
using SA.Facebook;
using SA.Foundation.Templates;
using UnityEngine;
using Xunit;

public class FacebookLoginTests : SessionTest
{
	[Fact]
	public void AFirstFacebookLoginMakesALinkedAccountAndALaterStartLogsInByItself()
	{
		Boot();
		Run("click btnLoginFacebook");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60), "the main menu did not open");
		Engine.RunSeconds(1);
		Assert.Contains("nameLabel \"" + SA_FB.TestUserName + "\"", Program.Show("Barra"));
		string id = PlayfabManager.Instance.PlayFabId;

		Engine.Reset();
		Boot();
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60), "no automatic login");
		Assert.Equal(id, PlayfabManager.Instance.PlayFabId);
		Assert.Equal(SA_FB.TestUserName, PlayerData.Instance.name);
	}

	[Fact]
	public void ACancelledSocialLoginStaysAtTheLoginButtonsAndAFailedOneShowsItsPopup()
	{
		Boot();
		try
		{
			SA_FB.LoginError = new SA_Error(1, "cancelled");
			Run("click btnLoginFacebook");
			Engine.RunSeconds(5);
			Assert.Equal("Start", SceneName);
			Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));

			SA_FB.LoginError = new SA_Error(2, "no network");
			Run("click btnLoginFacebook");
			Engine.RunSeconds(1);
			Assert.Contains("title \"Login failed\"", Program.Show("PopUp"));
			Run("click btn1");
		}
		finally { SA_FB.LoginError = null; }
		Run("click btnLoginFacebook");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60), "no login after the failed ones");
	}

	[Fact]
	public void AFailedLoginShowsTheConnectionPopupWhoseButtonRestartsTheGameAndALoginThenWorks()
	{
		Boot();
		var before = PlayfabManager.Instance;
		StandInServer.LoginUnavailable = true;
		try
		{
			Run("click btnLoginGuest");
			Engine.RunSeconds(2);
		}
		finally { StandInServer.LoginUnavailable = false; }
		Assert.Contains("title \"Connection error\"", Program.Show("PopUp"));

		Run("click btn1");
		Engine.RunSeconds(1);
		Assert.True(before == null && PlayfabManager.Instance != null, "the persistent objects were not made again");
		Assert.Equal("Start", SceneName);
		Run("click btnLoginGuest");
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60), "no login after the restart");
		Assert.StartsWith("Guest-", PlayerData.Instance.name);
	}
}

using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SA.CrossPlatform.InApp;
using UnityEngine;
using Xunit;

public class SpinAndWinTests : SessionTest
{
	SpinAndWinManager OpenSpin()
	{
		Run("call MainMenuHandler.GotoSpinAndWin");
		Engine.RunSeconds(1);
		return Find<SpinAndWinManager>();
	}

	/// <summary>Spins onto the slot the server is told to choose (of slots), waits for the wheel, claims and collects.</summary>
	void SpinAndCollect(SpinAndWinManager spin, int slot, int slots)
	{
		StandInServer.SpinSlot = slot;
		Run("click btnSpin");
		Assert.True(Engine.RunUntil(() => spin.btnWin.gameObject.activeSelf, 30), "the wheel did not stop");
		Assert.InRange(Mathf.DeltaAngle(slot * 360f / slots, spin.spinWheel.transform.eulerAngles.z), -0.5f, 0.5f);
		Run("click btnWin");
		Run("click btn1");
		Engine.RunSeconds(2);
	}

	public override void Dispose()
	{
		StandInServer.SpinSlot = null;
		StandInServer.FailingFunction = null;
		UM_InAppService.Paid = false;
		base.Dispose();
	}

	[Fact]
	public void AFreeSpinOpensAtTheMenuAndPaysThePrizeTheServerChose()
	{
		LoginAsGuest();
		Assert.Contains(navPosition.spinandwin, NavigationController.Instance.ListaDiNavigazione);
		var spin = OpenSpin();

		SpinAndCollect(spin, 5, 8);
		Assert.Equal(2, PlayerData.Instance.sw);
		Assert.Equal(60, PlayerData.Instance.curr2);
		Assert.Equal("Gems", GameObject.Find("spinWheel").transform.GetChild(6).GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.True(spin.btnSpin.gameObject.activeSelf && spin.btnClose.interactable);

		Run("click btnInfo");
		Assert.Equal(8, GameObject.Find("holderPrizesInfo").transform.childCount);
		Run("click btnInfoClose");
		Run("click btnClose");
		Assert.NotEqual(navPosition.spinandwin, MenuNavigationManager.Instance.CurrentPosition());
		NoErrors();
	}

	[Fact]
	public void ThePremiumWheelSpendsTheLastSpin_WithNoneItSellsSpinsOnlyWhenPaid()
	{
		LoginAsGuest();
		PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "SW", Amount = 3 }, null, null);
		StandInServer.Grant("SP", 1);
		PlayerData.updateMoney();
		Engine.RunSeconds(1);
		var spin = OpenSpin();

		SpinAndCollect(spin, 1, 6);
		Assert.Equal(75, PlayerData.Instance.curr2);
		Assert.Equal(0, PlayerData.Instance.sp);
		Assert.EndsWith("$2.99", spin.btnSpinText.text);

		Run("click btnSpin");
		Engine.RunSeconds(1);
		Assert.Equal(UM_TransactionState.Failed, UM_InAppService.Transactions.Last().State);
		Assert.Equal(0, PlayerData.Instance.sp);
		Assert.Null(GameObject.Find("LoadingOverlay"));
		Run("click btn1");
		UM_InAppService.Paid = true;
		Run("click btnSpin");
		Engine.RunSeconds(2);
		Assert.Equal(3, PlayerData.Instance.sp);
		Assert.Equal("Spin", spin.btnSpinText.text);
		Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ACratePrizeOpensTheCardsTheServerDrew()
	{
		LoginAsGuest();
		var spin = OpenSpin();
		var before = Card.objectList.ToDictionary(kv => kv.Key, kv => kv.Value.Qnt());

		SpinAndCollect(spin, 7, 8);
		string answer = logs.Last(l => l.StartsWith("[SPIN AND WIN MANAGER] RewardSpinAndWin result:"));
		var drawn = (JsonArray)((JsonObject)JsonWrapper.DeserializeObject<JsonArray>(answer.Substring(answer.IndexOf('\n') + 1))[0])["loot"];
		Assert.Equal(5, drawn.Count);
		var added = Card.objectList.Where(kv => kv.Value.Qnt() != before.GetValueOrDefault(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value.Qnt() - before.GetValueOrDefault(kv.Key));
		Assert.Equal(drawn.GroupBy(c => c.ToString()).ToDictionary(g => g.Key, g => g.Count()), added);
		for (int i = 0; i < 20 && Find<CrateStageHandler>().backGround.activeSelf; i++)
			Run("click CrateStage");
		Assert.False(Find<CrateStageHandler>().backGround.activeSelf);
	}

	[Fact]
	public void ASpinTheServerRefusesFailsOrLandsOnAnUnknownSlotFreesTheWheel()
	{
		LoginAsGuest();
		var spin = OpenSpin();
		void Spun(int sw)
		{
			Run("click btnSpin");
			Engine.RunSeconds(1);
			Assert.True(spin.btnSpin.gameObject.activeSelf && spin.btnClose.interactable, "the wheel stayed locked");
			Assert.Null(GameObject.Find("LoadingOverlay"));
			Assert.Equal(sw, PlayerData.Instance.sw);
		}

		StandInServer.FailingFunction = "RewardSpinAndWin";
		Spun(3);
		StandInServer.FailingFunction = null;
		PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "SW", Amount = 2 }, null, null);
		SpinAndWinPrize.spinNormal[4].id = "renamed";
		StandInServer.SpinSlot = 4;
		Spun(2);
		Spun(2);
	}
}

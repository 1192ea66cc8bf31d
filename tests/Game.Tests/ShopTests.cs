using System;
using System.Linq;
using SA.CrossPlatform.InApp;
using UnityEngine;
using Xunit;

public class ShopTests : SessionTest
{
	string Popup => Run("show PopUp");

	void OpenShop(string position = "top")
	{
		LoginAsGuest();
		ShopHandler.openPosition = position;
		Run("call MenuNavigationManager.Goto shop shop");
		Engine.RunSeconds(0.5f);
	}

	void NoExceptions() => Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));

	/// <summary>Taps the crate stage until it closes.</summary>
	void TapThroughCrates()
	{
		Assert.True(Engine.RunUntil(() => Find<CrateStageHandler>().backGround.activeSelf, 3), "no crate opened");
		for (int i = 0; i < 40 && (Find<CrateStageHandler>().backGround.activeSelf || LootboxHandler.openLootboxesGUI.Count > 0); i++)
		{
			Run("click CrateStage");
			Engine.RunSeconds(0.5f);
		}
		Assert.False(Find<CrateStageHandler>().backGround.activeSelf);
	}

	[Fact]
	public void TheShopOpensAtTheSectionAskedForAndItsTabsScrollToTheirs()
	{
		OpenShop("hard");

		var shop = Find<ShopHandler>();
		Assert.Equal(1800, shop.contentPanel.anchoredPosition.y);
		Run("click btnCards");
		Assert.Equal(2400, shop.contentPanel.anchoredPosition.y);
		Assert.Equal(CoinShopData.objectList.Count, shop.coinTarghet.parent.Find("coinsShop/rows").childCount);
		Assert.Equal(ShopHandler.ShopCard.deals, shop.cardShopPanel.parentHolder.childCount);
		NoErrors();
	}

	[Fact]
	public void CoinsAreBoughtWithGemsAndTooFewGemsOfferMore()
	{
		OpenShop("soft");

		Run("click btnBuyCoins");
		Engine.RunSeconds(1);
		Assert.Contains("text \"+ 500\"", Popup);
		Run("click btn1");
		Engine.RunSeconds(1);
		Assert.Equal((1500, 40), (PlayerData.Instance.curr1, PlayerData.Instance.curr2));

		Run("click btnBuyCoins#3");
		Engine.RunSeconds(0.5f);
		Assert.Contains("inappTitle \"Not enough gems\"", Popup);
		NoErrors();
	}

	[Fact]
	public void GemsAreCreditedOnlyWhenTheStoreIsPaid()
	{
		OpenShop("hard");
		try
		{
			Run("click btnBuyGems");
			Engine.RunSeconds(1);
			Assert.Contains("title \"Oops!\"", Popup);
			Run("click btn1");

			UM_InAppService.Paid = true;
			Run("click btnBuyGems");
			Engine.RunSeconds(1);
			Assert.Contains("[VALIDATION] purchase validated -  ", logs);
			Assert.Contains("text \"+50\"", Popup);
			Run("click btn1");
			Engine.RunSeconds(1);
			Assert.Equal(100, PlayerData.Instance.curr2);
		}
		finally { UM_InAppService.Paid = false; }
		NoExceptions();
	}

	[Fact]
	public void APurchaseTheServerDoesNotValidateGivesNoReward()
	{
		UM_InAppService.AddProduct("com.examplegames.unknown", 1.99);
		LoginAsGuest();
		bool rewarded = false;
		try
		{
			UM_InAppService.Paid = true;
			GlobalStoreManager.Purchase("com.examplegames.unknown", () => rewarded = true);
			Engine.RunSeconds(1);
		}
		finally { UM_InAppService.Paid = false; }

		Assert.False(rewarded);
		Assert.Contains("title \"" + LocalizedString.GetText("lbl_validateError_title") + "\"", Popup);
		Assert.True(UM_InAppService.Transactions.Last().Finished);
		NoExceptions();
	}

	[Fact]
	public void ACrateBoughtShowsItsDropsThenOpensOnTheCrateStage()
	{
		OpenShop("crate");

		Run("click btnBuyCrate");
		Engine.RunSeconds(0.5f);
		Assert.Contains("crateCoinText \"0\"", Popup);
		Assert.Contains("crateCommomText \"3\"", Popup);
		Run("click crateBtnBuy");
		Engine.RunSeconds(1);
		Assert.Equal(500, PlayerData.Instance.curr1);
		Run("click btn1");
		TapThroughCrates();
		Assert.Equal(3, Card.OwnedCards().Sum(c => c.Qnt()));
		NoErrors();
	}

	[Fact]
	public void ACardDealIsPaidForThenOwnedAndSaved()
	{
		OpenShop("card");
		var deal = Find<ShopHandler>().shopCards[0];
		int balance = PlayerData.OwnedMoney(deal.currency);

		Run("click btnBuyCard");
		Run("click cardBtnBuy");
		Engine.RunSeconds(1);

		Assert.Equal(balance - deal.Cost, PlayerData.OwnedMoney(deal.currency));
		Assert.Equal(deal.quantity, Card.objectList[deal.cardId].Qnt());
		Assert.Contains(logs, l => l.StartsWith("[playfab manager] savePlayerData:\ncards : ") && l.Contains("\"i\":\"" + deal.cardId + "\""));
		NoErrors();
	}

	[Fact]
	public void ABundlePackIsGivenOnlyWhenTheStoreIsPaid()
	{
		LoginAsGuest();
		Run("call MainMenuHandler.GotoBundles");
		Engine.RunSeconds(0.5f);
		Run("click btnNext");
		Assert.Contains("title \"BOOST PACK\"", Run("show Panel_bundlepack"));
		Run("click btnPrev");
		Run("click btnBuyBundle");
		Engine.RunSeconds(1);
		Assert.Contains("title \"Oops!\"", Popup);
		Run("click btn1");
		try
		{
			UM_InAppService.Paid = true;
			Run("click btnBuyBundle");
			Engine.RunSeconds(1);
		}
		finally { UM_InAppService.Paid = false; }
		Assert.Contains("title \"STARTER PACK\"", Run("show BundlePackBought"));

		Run("click btnOpenBundle");
		TapThroughCrates();
		Engine.RunSeconds(1);
		Assert.Equal((3000, 110), (PlayerData.Instance.curr1, PlayerData.Instance.curr2));
		Assert.Contains(logs, l => l.Contains("bundlepacks_bought : #1"));
		Assert.DoesNotContain(1, BundlePackHandler.Instance.packIds);
		Run("click btnClose");
		Assert.Equal(navPosition.main, MenuNavigationManager.Instance.CurrentPosition());
		NoExceptions();
	}

	[Fact]
	public void AReloadWithFewerPacksShowsTheFirstAndAnOpenedPackOfATwoDigitIdOpensAgain()
	{
		LoginAsGuest();
		Run("call MainMenuHandler.GotoBundles");
		Engine.RunSeconds(0.5f);
		Run("click btnNext");
		BundlePackHandler.packs[2].timeEnd = DateTime.UtcNow.AddHours(-1);
		Run("call BundlePackHandler.CheckBundlesAvailability");
		Engine.RunSeconds(0.5f);
		Run("click btnClose");
		Run("call MainMenuHandler.GotoBundles");
		Assert.Contains("title \"STARTER PACK\"", Run("show Panel_bundlepack"));

		Find<DataManager>().parseBundlePack(new System.Collections.Generic.Dictionary<string, string> { ["bundle_pack"] =
			"[{\"id\":12,\"lbl_name\":\"lbl_bundle_boost\",\"timestart\":\"creation\",\"time\":72,\"storeapple\":\"\",\"storegoogle\":\"\",\"discount\":0,\"repeatable\":\"1\",\"version\":\"\",\"ld\":[]}]" });
		PlayfabManager.SavePlayerdata("bundlepacks_bought", "#12!");
		Engine.RunSeconds(0.5f);
		BundlePackHandler.Init(BundlePackHandler.Instance);
		Engine.RunSeconds(0.5f);
		Assert.Contains("title \"BOOST PACK\"", Run("show BundlePackBought"));
		NoExceptions();
	}

	[Fact]
	public void NotEnoughMoneyOffersCoinsForGemsGemsFromTheStoreElseTheShop()
	{
		LoginAsGuest();

		PopUpHandler.NotEnoughMoney(CurrencyType.C1, 1300);
		PopUpHandler.ActivatePopup("lbl_errcrate_title", "lbl_errcrate_text", null, "lbl_errcrate_btn");
		Assert.DoesNotContain("title \"Oops!\"", Popup);
		PopUpHandler.CloseInappBtn();
		Assert.Contains("title \"Oops!\"", Popup);
		Run("click btn1");

		PopUpHandler.NotEnoughMoney(CurrencyType.C1, 1300);
		Assert.Contains("inappBuyQuanity \"+ 500\"", Popup);
		Run("click inappBtn");
		Engine.RunSeconds(1);
		Run("click btn1");
		Engine.RunSeconds(1);
		Assert.Equal((1500, 40), (PlayerData.Instance.curr1, PlayerData.Instance.curr2));

		PopUpHandler.NotEnoughMoney(CurrencyType.C2, 90);
		Assert.Contains("inappBuyQuanity \"+ 50\"", Popup);
		Run("click inappBtn");
		Engine.RunSeconds(1);
		Assert.Contains("[STORE] com.examplegames.mx18.inapp.001: Failed (Payment not made (store stand-in is unpaid))", logs);
		Run("click btn1");

		PopUpHandler.NotEnoughMoney(CurrencyType.BO, 5);
		Run("click btn1");
		Engine.RunSeconds(0.5f);
		Assert.Equal(navPosition.shop, MenuNavigationManager.Instance.CurrentPosition());
		Assert.Equal("top", ShopHandler.openPosition);
		NoExceptions();
	}
}

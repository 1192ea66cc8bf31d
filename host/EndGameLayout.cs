// The end of a race as the EndGame scene holds it: the reward panel (its currency in a box of its own, the xp bar, the
// double-reward button), the records panel (each record with its badge), the victory and defeat sounds; the level-up
// popup (the sticker to peel, the new level under it, the crate it gives); and the Start canvas's push opt-in popup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void EndGameLayout(EndGameManager end)
	{
		var reward = end.pnlReward = Panel(end.gameObject, "pnlReward", false);
		var currency = Child(reward, "rewCurrency");
		end.pnlRewTxt = Child<Text>(currency, "pnlRewTxt");
		end.pnlRewImage = Child<Image>(currency, "pnlRewImage");
		end.pnlXpBar = Child<Image>(reward, "pnlXpBar");
		end.pnlXpBar.type = Image.Type.Filled;
		end.doubleReward = Panel(reward, "doubleReward", false);
		Btn(end.doubleReward, "btnDoubleReward", end.WhatchVideo);

		var records = end.pnlRecords = Panel(end.gameObject, "pnlRecords", false);
		end.tuplaWheele = Panel(records, "tuplaWheele", false);
		end.tuplaWheeleText = Child<Text>(end.tuplaWheele, "tuplaWheeleText");
		end.tuplaWheeleBadge = Panel(end.tuplaWheele, "tuplaWheeleBadge", false);
		end.tuplaBack = Panel(records, "tuplaBack", false);
		end.tuplaBackText = Child<Text>(end.tuplaBack, "tuplaBackText");
		end.tuplaBackBadge = Panel(end.tuplaBack, "tuplaBackBadge", false);
		end.tuplaFront = Panel(records, "tuplaFront", false);
		end.tuplaFrontText = Child<Text>(end.tuplaFront, "tuplaFrontText");
		end.tuplaFrontBadge = Panel(end.tuplaFront, "tuplaFrontBadge", false);

		end.VictorySFX = Panel(end.gameObject, "VictorySFX", false, typeof(AudioSource));
		end.LooseSFX = Panel(end.gameObject, "LooseSFX", false, typeof(AudioSource));
	}

	/// <summary>The level-up popup: its first child is the one Open and Close switch.</summary>
	static void LvlUpLayout(GameObject lvlUp)
	{
		var handler = lvlUp.GetComponent<LvlUpHandler>();
		var popup = Child(lvlUp, "popup");
		handler.objectToActive = new List<GameObject> { popup };
		handler.baseUi = (RectTransform)Child(popup, "baseUi").transform;
		handler.txtLvlNew = Child<Text>(handler.baseUi.gameObject, "txtLvlNew");
		handler.lootRewardObject = Child(handler.baseUi.gameObject, "lootRewardObject");
		handler.lootRewardIcon = Child<Image>(handler.lootRewardObject, "lootRewardIcon");
		handler.sticker = Child<CurlEf>(popup, "sticker");
		handler.sticker.back = (RectTransform)Child(handler.sticker.gameObject, "back").transform;
		handler.txtLvlOldBack = Child<Text>(handler.sticker.back.gameObject, "txtLvlOldBack");
		handler.sticker.front = (RectTransform)Child(handler.sticker.gameObject, "front").transform;
		handler.txtLvlOldFront = Child<Text>(handler.sticker.front.gameObject, "txtLvlOldFront");
		handler.animation = Child(popup, "animation");
	}

	/// <summary>The push opt-in popup: its texts, its two answers and its close button inside the popup object.</summary>
	static void PushPopUp(GameObject root)
	{
		var push = root.GetComponent<PushPopUpManager>();
		var popup = push.pushPopup = Panel(root, "pushPopup", false);
		push.lblTitle = Child<UITextLocalized>(popup, "lblTitle");
		push.lblMessage = Child<UITextLocalized>(popup, "lblMessage");
		push.btn1 = Btn(popup, "btn1");
		push.lblBtn1 = Child<UITextLocalized>(push.btn1.gameObject, "lblBtn1");
		push.btn2 = Btn(popup, "btn2");
		push.lblBtn2 = Child<UITextLocalized>(push.btn2.gameObject, "lblBtn2");
		push.close = Panel(popup, "close", false);
	}
}

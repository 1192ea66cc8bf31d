// The crate stage: while a crate opens, its background shows the crate (closed and open art), the card being
// revealed, the count of cards left and the card's info (name, type, progress bar, banner). Any tap reveals the next
// card.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void CrateStage(GameObject stage)
	{
		var handler = stage.GetComponent<CrateStageHandler>();
		handler.backGround = Child(stage, "backGround");
		handler.backGround.SetActive(false);
		handler.crate = Child(handler.backGround, "crate");
		handler.crateMaterial_01 = Child<Image>(handler.crate, "crateClosed");
		handler.crateMaterial_02 = Child<Image>(handler.crate, "crateOpen");
		handler.card = Child(handler.backGround, "card", typeof(CardBuilder), typeof(Animation)).GetComponent<CardBuilder>();
		handler.cardAnimation = handler.card.GetComponent<Animation>();
		handler.cardLeft = Child<Text>(handler.backGround, "cardLeft");
		var info = handler.cardInfoCanvas = Child(handler.backGround, "cardInfoCanvas");
		info.SetActive(false);
		handler.title = Child<Text>(info, "title");
		handler.type = Child<Text>(info, "type");
		handler.rarity = Child<Text>(info, "rarity");
		handler.info = Child<Text>(info, "info");
		handler.footer = Child<Text>(info, "footer");
		handler.barFiller = Child<Image>(info, "barFiller");
		handler.barFiller.type = Image.Type.Filled;
		handler.iconSx = Child<Image>(info, "iconSx");
		handler.infoText = Child<UITextLocalized>(info, "banner");
		handler.infoTextAnim = handler.infoText.gameObject.AddComponent<Animation>();
	}
}

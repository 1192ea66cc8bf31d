// The main panel: besides the buttons MainMenuScene adds, the four lootbox slots (buttons that open them), the daily quests
// popup (filled when it opens) and the quest card prefab, whose title, description and reward are texts of their own.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static partial void MainPanel(GameObject panel)
	{
		var quests = Panel(panel, "pnlDailyQuests", false, typeof(DailyQuestHandler));
		Btn(panel, "btnDailyQuests", () => quests.SetActive(true));
		Btn(quests, "btnClose", () => quests.SetActive(false));
		for (int i = 0; i < LootboxHandler.slotsDefault; i++)
		{
			var slot = Btn(panel, "lootboxSlot" + (i + 1)).gameObject.AddComponent<LootboxItem>();
			slot.index = i;
			slot.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(slot.Open);
		}
	}

	static GameObject DailyQuestPrefab()
	{
		var quest = Root("prefabDailyQuest", typeof(PrefabDailyQuest)).GetComponent<PrefabDailyQuest>();
		quest.title = Child<UITextLocalized>(quest.gameObject, "title");
		quest.description = Child<UITextLocalized>(quest.gameObject, "description");
		quest.rew = Child<UITextLocalized>(quest.gameObject, "rew");
		quest.btn_collect = Btn(quest.gameObject, "btn_collect", quest.BtnCollect, "lbl_collect");
		return quest.gameObject;
	}
}

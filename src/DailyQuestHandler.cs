/*
 * UI component that lists the active daily quests and counts down to the next reset. Each time it
 * is enabled it registers itself as the shared instance that collected quests read a sprite from.
 * It also rebuilds one row per active quest and sets the end time to midnight after the stored
 * quest date. Every frame it refreshes the timer text.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DailyQuestHandler : MonoBehaviour
{
	private static DailyQuestHandler singleton;
	public GameObject prefabDailyQuest;
	public Transform dailyContainer;
	public Sprite spriteComplete;
	public Text timerText;
	[HideInInspector]
	public DateTime questEnd = DateTime.Now;
	public static DailyQuestHandler Singleton => singleton;
	
	private void OnEnable()
	{
		singleton = this;
		PopulateDailyQuests();
		// For a quest date of 14:30 on some day, this yields 00:00 of the next day.
		questEnd = DailyQuestRewardChecker.dailyQuestDate.AddDays(1.0).Date + new TimeSpan(0, 0, 0);
	}
	
	private void Update()
	{
		timerText.text = UtilClass.GetTimerTo(questEnd, true);
	}
	
	public void PopulateDailyQuests()
	{
		// Walking children from last to first keeps the remaining indices valid while the rows are
		// removed.
		for (int i = dailyContainer.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(dailyContainer.GetChild(i).gameObject);
		}
		DailyQuestData[] dailyQuests = DailyQuestRewardChecker.GetDailyQuests();
		for (int j = 0; j < dailyQuests.Length; j++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabDailyQuest);
			// The row keeps its world position when reparented, so its scale is reset to one
			// afterwards.
			gameObject.transform.SetParent(dailyContainer);
			gameObject.transform.localScale = Vector3.one;
			PrefabDailyQuest component = gameObject.GetComponent<PrefabDailyQuest>();
			// Linking the quest to its row lets Collect update this row after a successful
			// collect.
			dailyQuests[j].prefab = component;
			component.questId = dailyQuests[j].id;
			component.title.loc_Text = dailyQuests[j].lbl_title;
			component.description.loc_Text = dailyQuests[j].lbl_desc;
			if (dailyQuests[j].current >= 0)
			{
				component.rew.loc_Text = "+" + dailyQuests[j].rew;
				component.rew_type.sprite = UtilClass.GetCurrencySprite(dailyQuests[j].rew_type);
				component.score.text = dailyQuests[j].current + " / " + dailyQuests[j].objective;
				// The collect button only becomes usable once progress reaches the objective.
				component.btn_collect.interactable = (dailyQuests[j].current >= dailyQuests[j].objective);
			}
			else
			{
				// A collected quest (current -1) shows the complete sprite with no reward or
				// score, and its button is destroyed.
				component.rew.loc_Text = string.Empty;
				component.rew_type.sprite = spriteComplete;
				component.score.text = string.Empty;
				UnityEngine.Object.Destroy(component.btn_collect.gameObject);
			}
		}
	}
}

/*
 * Starts daily quest loading the first time the main menu scene becomes active while quests are
 * not initialized. Reports whether any active quest is ready to collect. Saves quest progress when
 * the application quits.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyQuestManager : MonoBehaviour
{
	public string mainMenuSceneName;
	public static bool Initialized => DailyQuestRewardChecker.Initialized;
	public static bool Collectable
	{
		get
		{
			// This guard is needed because GetDailyQuests reads the active quest array, which is
			// only set after loading.
			if (!Initialized)
			{
				return false;
			}
			DailyQuestData[] dailyQuests = DailyQuestRewardChecker.GetDailyQuests();
			for (int i = 0; i < dailyQuests.Length; i++)
			{
				if (dailyQuests[i].state == DailyQuestState.complete)
				{
					return true;
				}
			}
			return false;
		}
	}
	private void Start()
	{
		SceneManager.activeSceneChanged += OnSceneCanged;
	}
	
	private void OnSceneCanged(Scene from, Scene to)
	{
		if (!DailyQuestRewardChecker.Initialized && to.name == mainMenuSceneName)
		{
			DailyQuestRewardChecker.Init();
		}
	}
	
	private void OnApplicationQuit()
	{
		DailyQuestRewardChecker.Save();
	}
}

/*
 * Static store of all quest definitions and the three quests active today, persisted as player
 * data under "dailyQuestData". Loading restores the saved selection and progress if the save is
 * from today. Otherwise it picks one quest of each type 1 to 3 at random, resets its progress, and
 * saves. dailyQuests must already hold the definitions before loading, since both paths index into
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestRewardChecker : MonoBehaviour
{
	public static Dictionary<int, DailyQuestData> dailyQuests;
	public static DateTime dailyQuestDate;

	private static int[] activeQuests;

	public static int[] ActiveQuests => activeQuests;
	
	public static bool Initialized
	{
		get
		{
			return dailyQuests != null && dailyQuests.Count > 0 && activeQuests != null && activeQuests.Length > 0;
		}
	}

	public static void Init()
	{
		LoadQuestData();
	}
	
	public static void Save()
	{
		SaveQuestData();
	}
	
	public static void LoadQuestData()
	{
		PlayfabManager.LoadUserData("dailyQuestData", LoadQuestData);
	}
	
	public static void LoadQuestData(string data)
	{
		// Saved text looks like date#id_current#id_current#id_current, so a valid save splits into
		// exactly four parts.
		string[] array = data.Split('#');
		activeQuests = new int[3];
		if (array.Length == 4)
		{
			dailyQuestDate = DateTime.Parse(array[0]);
			// A save from any earlier day falls through to picking new quests.
			if (dailyQuestDate.Date == DateTime.Now.Date)
			{
				for (int i = 0; i < activeQuests.Length; i++)
				{
					string[] array2 = array[i + 1].Split('_');
					activeQuests[i] = int.Parse(array2[0]);
					dailyQuests[activeQuests[i]].current = int.Parse(array2[1]);
				}
				dailyQuests.CheckAll();
				return;
			}
		}
		for (int j = 0; j < activeQuests.Length; j++)
		{
			// Slot j draws from a fresh copy that keeps only quests of type j+1 at or below the
			// player's level. Random.Range with ints excludes Count, so every index is reachable.
			Dictionary<int, DailyQuestData> dictionary = new Dictionary<int, DailyQuestData>(dailyQuests);
			List<int> list = new List<int>();
			foreach (KeyValuePair<int, DailyQuestData> item in dictionary)
			{
				if (item.Value.lvl > PlayerData.Level || item.Value.type != j + 1)
				{
					list.Add(item.Key);
				}
			}
			foreach (int item2 in list)
			{
				dictionary.Remove(item2);
			}
			int indexKey = dictionary.GetIndexKey(UnityEngine.Random.Range(0, dictionary.Count));
			activeQuests[j] = indexKey;
			dictionary.Remove(indexKey);
			// Resetting to 0 also clears a -1 left from collecting that quest earlier.
			dailyQuests[activeQuests[j]].current = 0;
		}
		dailyQuestDate = DateTime.Now;
		SaveQuestData();
		dailyQuests.CheckAll();
	}
	
	public static void SaveQuestData()
	{
		if (activeQuests != null)
		{
			// The date is written and later parsed with the current culture's default format.
			string text = dailyQuestDate.ToString();
			for (int i = 0; i < activeQuests.Length; i++)
			{
				text = text + "#" + activeQuests[i] + "_" + dailyQuests[activeQuests[i]].current;
			}
			PlayfabManager.SavePlayerdata("dailyQuestData", text);
		}
	}
	
	public static DailyQuestData[] GetDailyQuests()
	{
		// activeQuests must be set, so callers check Initialized before calling this.
		DailyQuestData[] array = new DailyQuestData[activeQuests.Length];
		for (int i = 0; i < activeQuests.Length; i++)
		{
			array[i] = dailyQuests[activeQuests[i]];
		}
		return array;
	}

	public static void Example(int id, int value)
	{
		// Sets progress directly and refreshes state, with no save and no badge.
		dailyQuests[id].current = value;
		dailyQuests.Check(id);
	}
}

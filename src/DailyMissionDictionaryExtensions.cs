/*
 * Extension methods on the quest dictionary that advance progress counters and refresh each
 * quest's state. Increment and Check ignore ids the dictionary lacks. Increment queues a badge the
 * moment an active quest first reaches its objective. GetIndexKey maps a position in enumeration
 * order to a key, which lets a caller pick a quest by random index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DailyMissionDictionaryExtensions
{
	public static void Check(this Dictionary<int, DailyQuestData> data, int id)
	{
		if (data.ContainsKey(id))
		{
			data[id].Check();
		}
	}
	
	public static void CheckAll(this Dictionary<int, DailyQuestData> data)
	{
		// Check only recomputes state on an existing entry and adds or removes no keys, so
		// enumerating Keys here stays valid.
		foreach (int key in data.Keys)
		{
			data.Check(key);
		}
	}
	
	/// <summary>
	/// Advances the quests not yet complete whose val_y is the given one, then saves.
	/// </summary>
	public static void IncrementRace(this Dictionary<int, DailyQuestData> data, string bike, int step = 1)
	{
		foreach (KeyValuePair<int, DailyQuestData> item in data)
		{
			// This skips collected quests (-1) and ones already at their objective, so finished
			// quests never count higher.
			if (item.Value.current >= 0 && item.Value.current < item.Value.objective)
			{
				data.IncrementByValY(item.Key, bike, step);
			}
		}
		DailyQuestRewardChecker.Save();
	}
	
	private static void IncrementByValY(this Dictionary<int, DailyQuestData> data, int key, string val_yMatch, int step)
	{
		if (data[key].val_y == val_yMatch)
		{
			data.Increment(key, step);
		}
	}
	
	public static void Increment(this Dictionary<int, DailyQuestData> data, int id, int step = 1)
	{
		// Collected quests (current -1) are skipped, so they cannot become active again.
		if (!data.ContainsKey(id) || data[id].current < 0)
		{
			return;
		}
		// The badge fires only on the crossing step. With objective 5, current 4 and step 1, 4 < 5
		// and 5 >= 5 queue it; from current 5, no second badge is queued.
		if (new List<int>(DailyQuestRewardChecker.ActiveQuests).Contains(id) && data[id].current < data[id].objective && data[id].current + step >= data[id].objective)
		{
			BadgeEffectHandler.badgesToPlay.Enqueue(new BadgeEffectHandler.BadgeData(data[id].lbl_title, BadgeEffectHandler.DailyQuestIcon));
		}
		data[id].current += step;
		data.Check(id);
	}
	
	public static int GetIndexKey(this Dictionary<int, DailyQuestData> data, int index)
	{
		int num = 0;
		foreach (KeyValuePair<int, DailyQuestData> item in data)
		{
			if (index == num)
			{
				return item.Key;
			}
			num++;
		}
		// -1 means the index lies outside the dictionary, which is always the case for an empty
		// one.
		return -1;
	}
}

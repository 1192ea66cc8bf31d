/*
 * One daily quest's definition and progress, where current holds the count and -1 marks a
 * collected quest. Load builds the quest text from the category name. Check derives state from
 * current against objective. Collect asks a CloudScript function to grant the reward, and on
 * success marks the quest collected, saves, and clears the reward from its row.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class DailyQuestData
{
	public int id;
	public string val_y;
	public string lbl_title;
	public string lbl_desc;
	public CurrencyType rew_type;
	public int rew;
	public int type;
	public int lvl;
	public string quest;
	public DailyQuestCategory category;
	public int objective;
	public int current;
	public DailyQuestState state;
	public PrefabDailyQuest prefab;

	public void Load()
	{
		quest = string.Empty;
		// Each underscore-separated word becomes a word of the text, and a Y in a word becomes a
		// space plus val_y. Then every X becomes the objective. For example, parts Win, X, RacesY
		// with val_y Red and objective 3 give "Win 3 Races Red " with a trailing space.
		string[] array = category.ToString().Split('_');
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Contains("Y"))
			{
				array[i] = array[i].Replace("Y", " " + val_y);
			}
			quest = quest + array[i] + " ";
		}
		quest = quest.Replace("X", objective.ToString());
		Check();
	}

	public void Check()
	{
		// The collected test must come first, because -1 is below any positive objective and would
		// otherwise read as active.
		if (current < 0)
		{
			state = DailyQuestState.collected;
		}
		else if (current >= objective)
		{
			state = DailyQuestState.complete;
		}
		else
		{
			state = DailyQuestState.active;
		}
	}

	public void Collect(GameObject button, string questTitle = "")
	{
		LoadingManager.Set(true);
		ExecuteCloudScriptRequest executeCloudScriptRequest = new ExecuteCloudScriptRequest();
		executeCloudScriptRequest.FunctionName = "CollectDaily";
		executeCloudScriptRequest.FunctionParameter = new
		{
			questId = id.ToString()
		};
		executeCloudScriptRequest.RevisionSelection = CloudScriptRevisionOption.Latest;
		ExecuteCloudScriptRequest request = executeCloudScriptRequest;
		PlayFabClientAPI.ExecuteCloudScript(request, delegate (ExecuteCloudScriptResult result)
		{
				// The popup title falls back to the generated quest text when none is passed, and
				// closing the popup refreshes the player's money.
				PopUpHandler.ActivatePopup(rew.ToString(), string.IsNullOrEmpty(questTitle) ? quest : questTitle, UtilClass.GetCurrencySpriteReward(rew_type, rew), "lbl_collect", delegate
				{
					PlayerData.updateMoney();
				});
				// Setting -1 before Check and SaveQuestData makes the state collected and writes
				// -1 as the saved progress.
				current = -1;
				Check();
				DailyQuestRewardChecker.SaveQuestData();
				prefab.rew.loc_Text = string.Empty;
				prefab.rew_type.sprite = DailyQuestHandler.Singleton.spriteComplete;
				prefab.score.text = string.Empty;
				UnityEngine.Object.Destroy(button);
				LoadingManager.Set(false);
		}, delegate (PlayFabError error)
		{
				Debug.LogError("Error calling CollectDaily in Cloud Script:");
				Debug.Log(error.ErrorMessage);
				// On failure nothing on the quest or its button changes, so the quest stays
				// complete and can be collected again.
				LoadingManager.Set(false);
		});
	}
}

/*
 * One quest row's UI references. Its collect handler looks up the quest by questId and collects
 * it, passing the row's shown title for the popup.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class PrefabDailyQuest : MonoBehaviour
{
	public int questId;
	public UITextLocalized title;
	public UITextLocalized description;
	public UITextLocalized rew;
	public Image rew_type;
	public Text score;
	public Button btn_collect;
	
	public void BtnCollect()
	{
		DailyQuestRewardChecker.dailyQuests[questId].Collect(btn_collect.gameObject, title.text);
	}
}

/*
 * Drives a race clock text; each instance registers as the static player or opp handler by its
 * name, so the static calls reach it. While RaceHub.RaceStart holds, the timer grows by the fixed
 * timestep and is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimerHandler : MonoBehaviour {

	public static UITimerHandler player;
	public static UITimerHandler opp;

	private Text text;
	private float timer;

	private void Awake(){
		text = GetComponentInChildren<Text>();

		// A name matching both checks registers for both; a later instance with a matching name
		// replaces the earlier one.
		if(name.Contains("Player") || name.Contains("player"))
			player = this;
		if(name.Contains("Opp") || name.Contains("opp"))
			opp = this;
	}

	private void FixedUpdate(){
		if(RaceHub.RaceStart)
			SetTimer(timer += Time.fixedDeltaTime);
	}

	public static void LogTimePlayer(){
		if(player)
			player.LogTime();
	}

	public static void LogTimeOpp(){
		if(opp)
			opp.LogTime();
	}

	public void LogTime(){
		GameObject go = Instantiate(text.gameObject) as GameObject;
		go.transform.SetParent(text.transform.parent);
		go.transform.localScale = Vector3.one;
		// The copy goes first, then the live text is moved ahead of it, so the live clock stays on
		// top with logged times below, newest first.
		go.transform.SetAsFirstSibling();
		text.transform.SetAsFirstSibling();
		Text goText = go.GetComponent<Text>();
		goText.text = text.text;
		goText.color = Color.white;
	}

	public static void ResetTimerPlayer(){
		if(player)
			player.ResetTimer();
	}

	public static void ResetTimerOpp(){
		if(opp)
			opp.ResetTimer();
	}

	public void ResetTimer(){
		SetTimer(timer = 0);
	}

	private void SetTimer(float timer){
		// Minutes, then seconds with four decimals: 75.5 s gives 1 and 15.5, shown as 1:15.5000.
		text.text = Mathf.Floor(timer/60) + ":" + (timer - Mathf.Floor(timer/60) * 60).ToString("00.0000");
	}

}

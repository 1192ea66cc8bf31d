/*
 * Labels a debug track button. A click runs the optional callback, then loads the track as a
 * Single race prefixed DEBUGTRACK:.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrackButtonDebug : MonoBehaviour
{
	public Text text;

	private string track;

	private Action onClick;

	public void SetBtn(string track, Action onClick = null)
	{
		text.text = track;
		this.track = track;
		this.onClick = onClick;
	}

	public void BtnClick()
	{
		if (onClick != null)
		{
			onClick();
		}
		RaceHub.LoadRace("DEBUGTRACK:" + track, GameType.Single);
	}
}

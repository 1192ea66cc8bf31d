/*
 * Debug track list. Each time the object is enabled, a coroutine loads track prefabs Tracks/T_00,
 * T_01 and so on asynchronously. It stops at the first missing one or after 100, and updates the
 * button list after each load. The stop button halts loading, and so does clicking any track
 * button, since each one calls StopLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceMenuHandler : MonoBehaviour
{
	public static RaceMenuHandler Instance;

	public GameObject raceBtnPrefab;

	public RectTransform contentHolder;

	public Text loadingText;

	public Button btnStop;

	public Text textEnv;

	public float raceBtnHeight = 80f;

	private IEnumerator loadTracksEnum;

	private void OnEnable()
	{
		Instance = this;
		loadTracksEnum = LoadTracks();
		StartCoroutine(loadTracksEnum);
	}

	public void StopLoad()
	{
		// Stops the coroutine started by the most recent OnEnable.
		StopCoroutine(loadTracksEnum);
		btnStop.gameObject.SetActive(value: false);
	}

	private IEnumerator LoadTracks()
	{
		SetEnv(0);
		List<GameObject> tracks = new List<GameObject>();
		loadingText.text = "Loading...";
		btnStop.gameObject.SetActive(value: true);
		int num = 0;
		while (num < 100)
		{
			// The number is padded to two digits, so 7 loads Tracks/T_07.
			ResourceRequest req = Resources.LoadAsync<GameObject>("Tracks/T_" + num.ToString("00"));
			while (!req.isDone)
			{
				yield return null;
			}
			if (req.asset == null)
			{
				break;
			}
			num++;
			tracks.Add((GameObject)req.asset);
			// Asks for tracks.Count buttons on every pass and labels button j with the name of
			// track j's prefab.
			UtilClass.InstantiateGuiList(raceBtnPrefab, contentHolder.gameObject, tracks.Count, delegate(TrackButtonDebug btn, int j)
			{
				btn.SetBtn(tracks[j].name, StopLoad);
			});
			loadingText.text = "Loaded " + req.asset.name + " track...";
		}
		loadingText.text = "Loaded all " + num + " tracks";
		btnStop.gameObject.SetActive(value: false);
	}

	public void SetEnv(int i)
	{
		RaceHub.raceSetOverride = i;
		textEnv.text = ((EnvData.ENV)i).ToString();
	}
}

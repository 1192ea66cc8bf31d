/*
 * Handles opponent matchmaking. A scene instance registers itself in Awake, and the static
 * accessors then read opponent details from a shared replay dictionary that must first be assigned
 * through SerializedSequence. RequestRace picks a random track, asks a PlayFab cloud script for a
 * stored replay on that arena and track, and passes on the JSON "response" object; otherwise it
 * shows a no-match popup and fires the failure callback. Matchmaking runs a coroutine on the
 * singleton that waits for both an opponents request and a race request, then loads the
 * Matchmaking scene, and stops early if the race request fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SA.Facebook;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerManager : MonoBehaviour
{
	private static MultiplayerManager singleton;

	public static Sprite opponentImg;

	public static string raceId;

	public static GameType currentGameType;

	private Dictionary<string, object> serializedSequence;

	private int opponentBikeLvl;

	public static MultiplayerManager Singleton => singleton;

	public static Dictionary<string, object> SerializedSequence
	{
		get
		{
			return singleton.serializedSequence;
		}
		set
		{
			singleton.serializedSequence = value;
		}
	}

	/// <summary>
	/// Throws if no replay dictionary is set or it has no "id" key.
	/// </summary>
	public static string OpponentBikeId => SerializedSequence["id"].ToString();

	public static string OpponentBikeIdSkin
	{
		get
		{
			// The skin suffix is added only when "sk" converts to a value above -1. For example,
			// id b3 with sk 2 gives "b3-2", and with sk -1 it gives just "b3".
			if (SerializedSequence.ContainsKey("sk") && SerializedSequence["sk"].ToInt() > -1)
			{
				return SerializedSequence["id"].ToString() + "-" + SerializedSequence["sk"].ToString();
			}
			return SerializedSequence["id"].ToString();
		}
	}

	public static int OpponentBikeLvl
	{
		get
		{
			// A level stored in the replay takes precedence over the one set through
			// SetOppBikeLvl.
			if (SerializedSequence.ContainsKey("b_lvl"))
			{
				return int.Parse(SerializedSequence["b_lvl"].ToString());
			}
			return singleton.opponentBikeLvl;
		}
	}

	public static string OpponentName => SerializedSequence["nm"].ToString();

	public static string OpponentImgURL => SerializedSequence["im"].ToString();

	public static Dictionary<string, object> Replay => SerializedSequence;

	public static string ReplayTrophies
	{
		get
		{
			if (SerializedSequence.ContainsKey("tr"))
			{
				return SerializedSequence["tr"].ToString();
			}
			return string.Empty;
		}
	}

	private void Awake()
	{
		singleton = this;
	}

	public static void RequestRace(string[] trackIdPool, Action<Dictionary<string, object>> callbackSuccess, Action<Dictionary<string, object>> callbackFailed = null)
	{
		// With int bounds, Random.Range excludes the upper bound, so each index of the pool can be
		// picked with equal chance.
		raceId = trackIdPool[UnityEngine.Random.Range(0, trackIdPool.Length)];
		Debug.Log("[MULTIPLAYER MANAGER] Calling ReadReplayGG for arena '" + PlayerData.Arena.id + "' on track id '" + raceId + "'...");
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "ReadReplayGG",
			FunctionParameter = new
			{
				arenaId = PlayerData.Arena.id,
				circuitId = raceId
			},
			RevisionSelection = CloudScriptRevisionOption.Latest
		}, delegate(ExecuteCloudScriptResult result)
		{
			if (result == null || result.FunctionResult == null)
			{
				Debug.LogError("[MULTIPLAYER MANAGER] Calling ReadReplayGG: result was NULL.");
				PopUpHandler.ActivatePopup("lbl_multi_nomatch_title", "lbl_multi_nomatch_text");
				callbackFailed?.Invoke(null);
			}
			else
			{
				result.LogResultLogs("[MULTIPLAYER MANAGER]");
				// Trimming removes leading and trailing square brackets, so a one-element array is
				// parsed as its single object.
				Dictionary<string, object> dictionary = Json.Deserialize(result.FunctionResult.ToString().Trim('[', ']')) as Dictionary<string, object>;
				if (!dictionary.ContainsKey("response"))
				{
					Debug.LogError("[MULTIPLAYER MANAGER] Calling ReadReplayGG: no 'response' in json.");
					PopUpHandler.ActivatePopup("lbl_multi_nomatch_title", "lbl_multi_nomatch_text");
					callbackFailed?.Invoke(null);
				}
				else
				{
					// The success callback receives null if "response" is not a JSON object.
					callbackSuccess(dictionary["response"] as Dictionary<string, object>);
				}
			}
		}, delegate(PlayFabError error)
		{
			Debug.LogError("Error calling ReadReplayGG in could script:\n" + error.ErrorMessage);
			PopUpHandler.ActivatePopup("lbl_multi_nomatch_title", "lbl_multi_nomatch_text");
			callbackFailed?.Invoke(null);
		});
	}

	public static void SetOppBikeLvl(int lvl)
	{
		singleton.opponentBikeLvl = lvl;
	}

	public static void Matchmaking(GameType gameType, Action callbackFailed = null)
	{
		singleton.StartCoroutine(singleton.ToMatchmaking(gameType, callbackFailed));
	}

	private IEnumerator ToMatchmaking(GameType gameType, Action callbackFailed)
	{
		LoadingManager.Set(true);
		// r marks the race request as done, o marks the opponents request as done, and f marks a
		// race failure. The loop below checks them once per frame.
		bool r = false;
		bool o = false;
		bool f = false;
		MatchmakingMenuHandler.RequestOpponents(delegate
		{
			o = true;
		});
		MatchmakingMenuHandler.RequestRace(gameType, delegate
		{
			r = true;
		}, delegate
		{
			f = true;
			currentGameType = GameType.NONE;
			raceId = string.Empty;
		});
		// A race failure clears the loading overlay and ends the coroutine without loading the
		// scene.
		while (!r || !o)
		{
			if (f)
			{
				callbackFailed?.Invoke();
				LoadingManager.Set(false);
				yield break;
			}
			yield return null;
		}
		LoadingManager.Set(false);
		SceneManager.LoadScene("Matchmaking");
	}
}

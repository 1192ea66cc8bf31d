/*
 * Signs the player in through UM_GameService and unlocks achievements or shows the achievements
 * UI. Calls made before authentication start a sign-in and a coroutine that polls isAutenticated
 * every frame, then perform the action. isAutenticated is per instance and set only on a
 * successful sign-in, so after a failed sign-in those coroutines keep waiting.
 */
using System.Collections;
using UnityEngine;
using SA.CrossPlatform.GameServices;
using SA.Foundation.Templates;

public class GlobalGooglePlayManager : MonoBehaviour
{
	public static GlobalGooglePlayManager instance = null;
	private bool isAutenticated = false;
	/// <summary>
	/// Only written by Awake, so it is true once any instance has awakened.
	/// </summary>
	public static bool eseguito = false;

	void Awake ()
	{
		instance = this;
		eseguito = true;
	}

	public void Connect ()
	{
		Debug.Log ("[GP] connect");

		UM_GameService.SignInClient.SingIn (ActionConnectionResultReceived);
	}

	private void ActionConnectionResultReceived (SA.Foundation.Templates.SA_Result result)
	{
		Debug.Log ("[GP] ActionConnectionResultReceived " + result);
		if (result.IsSucceeded) {
			Debug.Log ("[GP] Connected!");

			// Never reset to false in this class, so later calls go straight to the service.
			isAutenticated = true;
		} else {
			Debug.Log ("[GP]  Cnnection failed with code: " + result.Error.FullMessage);
		}
	}

	private void ActionOAuthTokenLoaded (string token)
	{
	}

	public void unlockAchivement (string id)
	{
		Debug.Log ("[GP] unlockAchivement");

		if (isAutenticated) {
			Debug.Log ("[GP] isAutenticated " + isAutenticated);

			UM_GameService.AchievementsClient.Unlock (id, OnAchievementUpdated);
		} else {
			// Each unauthenticated call starts its own sign-in and coroutine. For example, three
			// unlocks made before sign-in produce three SingIn calls and three Unlock calls once
			// authenticated.
			Connect ();
			StartCoroutine (unlockAchivementRutnine (id));
		}
	}

	private IEnumerator unlockAchivementRutnine (string id)
	{
		Debug.Log ("[GP] unlockAchivementRutnine 1");
		while (!isAutenticated) {
			yield return null;
		}
		Debug.Log ("[GP] unlockAchivementRutnine 2");
		UM_GameService.AchievementsClient.Unlock (id, OnAchievementUpdated);
	}

	private void OnAchievementUpdated (SA.Foundation.Templates.SA_Result result)
	{
		Debug.Log ("[GP]OnAchievementUpdated " + result.IsSucceeded);
	}

	public void ShowAchievementsUI ()
	{
		if (isAutenticated) {
			Debug.Log ("[GP] ShowAchievementsUI " + isAutenticated);

			UM_GameService.AchievementsClient.ShowUI ();
		} else {
			// Same deferral as unlockAchivement: every call made while unauthenticated queues its
			// own ShowUI.
			Connect ();
			StartCoroutine (ShowAchievementsUIRutnine ());
		}
	}

	private IEnumerator ShowAchievementsUIRutnine ()
	{
		Debug.Log ("[GP] ShowAchievementsUIRutnine 1");
		while (!isAutenticated) {
			yield return null;
		}
		Debug.Log ("[GP] ShowAchievementsUIRutnine 2");
		UM_GameService.AchievementsClient.ShowUI ();
	}
}

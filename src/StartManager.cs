/*
 * Runs the login screen. A guest or Facebook login starts a coroutine that checks reachability,
 * logs in through PlayfabManager and polls every WaitSeconds4 until LoadingDONE, then loads the
 * MainMenu scene. The Facebook path also stores the token in PlayerPrefs and waits for
 * FacebookManager's user info. RestartApplication sets the restart flag, destroys objects kept
 * across scenes and loads the Start scene. Start clears the flag one frame after it runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using SA.Facebook;
using Firebase.Analytics;

using System.Collections.Generic;

public class StartManager : Singleton<StartManager>
{
	public static bool justStarted = true;
	public static bool LoadingDONE
	{
		get {

			// Needs a completed login, loaded data and a full main loading bar;
			// StartLoading.Loaded is true when no loading screen exists.
			return PlayfabManager.Instance.isLoggedIn && DataManager.Instance.IsDataLoaded && StartLoading.Loaded;
		}
	}

	[SerializeField]
	GameObject btnLoginGuest;
	[SerializeField]
	GameObject btnLoginFacebook;

	void Start(){
		StartCoroutine (ResetRestart ());
	}

	public static void StartLoadingScene()
	{
		SceneManager.LoadScene("StartLoading");

		if (AudioManager.musicOn)
			AudioManager.playMusic ("Menu", false);
	}

	public static void ActivateLogins(){

		if (Singleton<StartManager>.Instance.btnLoginGuest)			
			Singleton<StartManager>.Instance.btnLoginGuest.SetActive (true);

		if (Singleton<StartManager>.Instance.btnLoginFacebook)
			Singleton<StartManager>.Instance.btnLoginFacebook.SetActive (true);
	}

	public void OnLoginGuestClick(){
		AudioManager.playEffect("Click_race");
		StartCoroutine (LoginAsGuestCoroutine ());
	}

	public void OnLoginFacebookClick(){
		FacebookManager.Connect ();
	}

	public static void LoginWithFacebook()
	{
		Singleton<StartManager>.Instance.StartCoroutine (Singleton<StartManager>.Instance.LoginWithFacebookCoroutine ());
	}

	IEnumerator LoginAsGuestCoroutine(){

		// The callback only prints the result, and the login goes ahead whether or not the network
		// is reachable.
		yield return StartCoroutine (CheckInternetConnection (delegate(bool isConnected) {
			print (string.Concat ("[START MANAGER] Internet connected: ", isConnected));
		}));
	
		PlayfabManager.Instance.LoginAsGuest ();

		print ("[START MANAGER] Loading Playfab..");

		Parameter[] TempParameters = new Parameter[1] {
			new Parameter(FirebaseAnalytics.EventLogin, "guest"),
		};

		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin, TempParameters);

		while (!LoadingDONE) {
			yield return CoroutineOptimization.WaitSeconds4;
		}

		SceneManager.LoadScene ("MainMenu");
	}

	IEnumerator LoginWithFacebookCoroutine(){

		// The token is saved before the reachability wait.
		PlayerPrefs.SetString("FacebookToken", SA_FB.AccessToken.TokenString); 
		yield return StartCoroutine (CheckInternetConnection (delegate(bool isConnected) {
			print (string.Concat ("[START MANAGER] Internet connected: ", isConnected));
		}));
		PlayfabManager.Instance.LoginWithFacebook(SA_FB.AccessToken.TokenString);

		while(!LoadingDONE)
		{
			yield return CoroutineOptimization.WaitSeconds4;
		}

		while(!FacebookManager.IsUserInfoLoaded)
		{
			yield return CoroutineOptimization.WaitSeconds4;
		}

		SceneManager.LoadScene("MainMenu");
	}

	IEnumerator CheckInternetConnection(System.Action<bool> action){
		// Waits up to five seconds of frame time for reachability, then reports the state at that
		// moment.
		float timer = 5.0f;
		while (timer > 0 && Application.internetReachability == NetworkReachability.NotReachable)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			action(false);
		}
		else
		{
			action(true);
		}
	}

	public static void RestartApplication()
	{
		print("[START MANAGER] COMMENCE APPLICATION RESTART...");
		UtilPlugins.applicationIsRestarting = true;
		UtilPlugins.DestroyDontDestroyOnLoads();

		SceneManager.LoadScene("Start");
	}

	IEnumerator ResetRestart()
	{
		// Waits one frame before clearing the restart flag.
		yield return null;
		UtilPlugins.applicationIsRestarting = false;
	}
}

/*
 * Connects Facebook sign-in to the game's startup and profile. Awake points the SDK at the app id
 * from KeyMaster, shows the loading indicator and initializes SA_FB, or reuses an SDK that is
 * already initialized. OnInit then either continues the game's Facebook login through StartManager
 * or turns on the login buttons. LinkWithFacebook hands the Facebook access token to
 * PlayfabManager. LoadLinkedUserData fetches name, email, profile URL and image into static
 * fields, and SetPlayerData copies them into PlayerData once PlayFab is ready. Static members
 * reach the component through Instance, which Awake sets, so they need Awake to have run first.
 */
using SA.Facebook;
using SA.Foundation.Templates;
using SA.CrossPlatform.Social;
using System;
using System.Collections;
using UnityEngine;

public class FacebookManager : Singleton<FacebookManager>
{
	public static string userName = string.Empty;
	public static string userEmail = string.Empty;
	public static string userImageUrl = string.Empty;
	
	public static bool IsAuntificated {
		get {
			return SA_FB.IsLoggedIn;
		}
	} 
	/// <summary>
	/// Set true only at the end of SetPlayerData, after the profile has been copied into
	/// PlayerData; ResetUserData clears it.
	/// </summary>
	public static bool IsUserInfoLoaded;
	/// <summary>
	/// Set true once the profile image callback returns, even when no texture arrived.
	/// </summary>
	public static bool IsUserimage;
	public static Sprite userImage = null;
	/// <summary>
	/// Raised once each time SetPlayerData finishes, after IsUserInfoLoaded is already true.
	/// </summary>
	public static Action OnUserDataChanged;
	
	public Texture2D shareImg,shareImgJpg;
	
	public static FacebookManager Instance;

	/// <summary>
	/// A localization key, not display text: Share resolves it through LocalizedString.GetText.
	/// </summary>
	public string shareLocText = "lbl_share_text";
	public string shareLinkIOS = "https://store.example/app/id0000000000";
	public string shareLinkAND = "https://store.example/apps/com.example.game"; 
	
	private void Awake()
	{
		// Assigned first so the static entry points and the SDK callbacks below can reach this
		// component.
		Instance = this;
		
		IsUserInfoLoaded = false;
		IsUserimage = false;
		StopAllCoroutines();
		
		var id = KeyMaster.getFacebookID;
		var fbIdList = new System.Collections.Generic.List<string>();

		fbIdList.Add(id);
		// The app id list is replaced by a single entry before any Init call, so the SDK always
		// starts with the KeyMaster id.
		Facebook.Unity.Settings.FacebookSettings.AppIds = fbIdList;
		
		// OnInit hides this indicator on both of its branches.
		LoadingManager.Set(true);
		
		// An SDK that is already initialized skips Init and goes straight to OnInit, so the login
		// check still runs.
		if (SA_FB.IsInitialized){
			Debug.Log("[FACEBOOK MANAGER] Awake after restart, checking if facebook is already logged in.");
			OnInit();
		}else{
			Debug.Log("[FACEBOOK MANAGER] Awake, initializing facebook SDK.");
			SA_FB.Init(OnInit, OnFocusChanged);
		}
	}
	
	public static void Connect ()
	{
		// Needs Instance, because the coroutine has to run on a live component.
		Instance.StartCoroutine(Instance.ConnectCoroutine());
	}
	
	private IEnumerator ConnectCoroutine ()
	{
		// Polls once per frame with no timeout, so Login is only called after initialization
		// finishes.
		while (!SA_FB.IsInitialized) {
			yield return null;	
		}
		
		Debug.Log("[FACEBOOK MANAGER] Facebook initiated, logging in.");
		SA_FB.Login(OnAuthCompleteLogin);
	}
	
	private static void LoginWithFacebook ()
	{
		StartManager.LoginWithFacebook();
	}
	
	public static void LinkWithFacebook ()
	{
		// Unlike Connect, there is no wait for initialization here.
		SA_FB.Login(OnAuthCompleteLink);
	}
	
	public static void LoadLinkedUserData (Action<SA_FB_Result> callback = null)
	{
		SA_FB.GetLoggedInUserInfo((SA_FB_GetUserResult result) => {
			Debug.Log("[FACEBOOK MANAGER] "+result.RawResult);
			// OnUserDataLoaded returns before its nested image callbacks run, so callback can fire
			// before the image or PlayerData is set, and it fires on failure too.
			Instance.OnUserDataLoaded(result);
			if (callback != null)
				callback(result);
		});
	}
	
	/// <summary>
	/// Clears only the cached Facebook fields; it neither logs out nor changes PlayerData.
	/// </summary>
	public static  void ResetUserData()
	{
		userName = string.Empty;
		userEmail = string.Empty;
		userImageUrl = string.Empty;
		userImage = null;
		IsUserInfoLoaded = false;
		IsUserimage = false;
	}
	
	private void OnInit()
	{
		if (SA_FB.IsLoggedIn) {
			Debug.Log("[FACEBOOK MANAGER] Facebook logged in on initialization, automatic login...");
			LoginWithFacebook();
		}else{
			Debug.Log("[FACEBOOK MANAGER] Facebook not logged in on initialization, login buttons activated.");
		 	StartManager.ActivateLogins();
		}
		// Hidden even when LoginWithFacebook is still in progress.
		LoadingManager.Set(false);
	}
	
	private void OnFocusChanged(bool focus)
	{
		Debug.Log("[FACEBOOK MANAGER] On Focus Changed");
		if (!focus) {
			// A time scale of 0 freezes time-scaled gameplay while the app is out of focus; 1
			// restores normal speed.
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = 1f;
		}
	}
	
	public void  OnAuthCompleteLogin(SA_FB_LoginResult result)
	{
		// A cancelled or failed login leaves the login buttons as they are; only a failure other
		// than a cancel (code 1) gets the error popup, as in OnAuthCompleteLink.
		if (!result.IsSucceeded) {
			Debug.Log("[FACEBOOK MANAGER] Facebook not logged in: "+result.Error);
			if (result.Error.Code != 1)
				PopUpHandler.ActivatePopup("lbl_facebookconnectionerror_title","lbl_facebookconnectionerror_text",null,"lbl_facebookconnectionerror_btn",OnFacebookError);
			return;
		}
		Debug.Log("[FACEBOOK MANAGER] Facebook logged in.");
		// Success takes the same StartManager path as an automatic login in OnInit.
		LoginWithFacebook();
	}
	
	private static void OnAuthCompleteLink(SA_FB_LoginResult result)
	{
		// Success is judged by the SDK session state rather than by result.IsSucceeded. Error code
		// 1 counts as a cancel, which logs out with no popup.
		if (SA_FB.IsLoggedIn) {
			Debug.Log("[FBM] Facebook logged in as '"+result.UserId+"' now linking to playfab.");
			// The loading indicator stays on here; only the failure branches hide it.
			PlayfabManager.LinkFacebook(result.AccessToken.TokenString, false);
		} else {
			LoadingManager.Set(false);
			if (result.Error.Code == 1) {
				Debug.Log("[FBM] Facebook not logged in, cancelled.");
				SA_FB.LogOut();
			} else {
				Debug.LogError("[FBM] Facebook logging in error: "+result.Error);
				PopUpHandler.ActivatePopup("lbl_facebookconnectionerror_title","lbl_facebookconnectionerror_text",null,"lbl_facebookconnectionerror_btn",OnFacebookError);
			}
		}
	}
	
	/// <summary>
	/// Used as the popup button callback. It ends the Facebook session and hides the loading
	/// indicator.
	/// </summary>
	public static void OnFacebookError()
	{
		SA_FB.LogOut();
		LoadingManager.Set(false);
	}
	
	public void OnUserDataLoaded(SA_FB_GetUserResult result)
	{
		Debug.Log("[FACEBOOK MANAGER] User data loaded.");
		if(result.IsSucceeded)                                                        
		{
			userName = result.User.Name;
			userEmail = result.User.Email;
			
			Debug.Log("[FACEBOOK MANAGER] Loading profile image...");
			// The profile URL is fetched first, then the image, so userImageUrl is set before the
			// image callback starts SetPlayerData.
			result.User.GetProfileURL(SA_FB_ProfileImageSize.large, (string url) => {
				userImageUrl = url;
				Debug.Log("[FACEBOOK MANAGER] Image URL is: "+userImageUrl);
				
				result.User.GetProfileImage(SA_FB_ProfileImageSize.large, (Texture2D img) => {
					Debug.Log("[FACEBOOK MANAGER] Profile image GOT.");
					// When no texture arrives, userImage keeps its previous value, which is null
					// after ResetUserData.
					if (img) {
						Debug.Log("[FACEBOOK MANAGER] Profile image GOT with size "+img.width+" h = "+img.height);
						userImage = img.ToSprite();
					}
					
					// Started whether or not an image was received.
					StartCoroutine(SetPlayerData());
					
					IsUserimage = true;
				});
			});
		} else {
			Debug.LogError("Opps, user data load failed, something was wrong "+result.Error.FullMessage+" "+result.RawResult.ToString());
			// On failure only the indicator is hidden; the flags and cached fields stay unchanged.
			LoadingManager.Set(false);
		}
	}
	
	
	private IEnumerator SetPlayerData ()
	{
		Debug.Log("[FACEBOOK MANAGER] Waiting to set player data...");
		
		// Waits, with no timeout, until PlayFab is logged in, the catalog has loaded and at least
		// one statistic is present.
		while (!PlayfabManager.Instance.isLoggedIn || !DataManager.Instance.isCatagolLoaded || PlayerData.StatsPlayfab.Count == 0){
			yield return null;
		}
		
		AdvManager.Instance.SetUserInformation(SA_FB.CurrentUser);
		 
		PlayerData.Instance.Name = userName;
		PlayerData.Instance.email = userEmail;
		PlayerData.Instance.profileImage = userImage;
		PlayerData.Instance.ProfileImageUrl = userImageUrl;
		
		// Persists the Facebook image URL to PlayFab player data under the key "profileImageUrl".
		PlayfabManager.SavePlayerdata("profileImageUrl",PlayerData.Instance.ProfileImageUrl);
		
		PlayfabManager.SetNameFromFacebook();
		PlayfabManager.SetAvatarFromFacebook();
		IsUserInfoLoaded = true;
		if (OnUserDataChanged != null)
			OnUserDataChanged();
		
		LoadingManager.Set(false);
	
		Debug.Log("[FACEBOOK MANAGER] Player data set!");
	}

	public static void Share()
	{
		UM_ShareDialogBuilder build = new UM_ShareDialogBuilder();
		
		build.SetText( LocalizedString.GetText(Instance.shareLocText));
		
		// Only shareImgJpg is attached, and only when it is assigned; otherwise the post is text
		// only.
		if(Instance.shareImgJpg != null)
		{
			build.AddImage(Instance.shareImgJpg);
		}
		// The share result is ignored.
		UM_SocialService.SharingClient.ShareToFacebook( build, (result) => {
		});
	}

}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using SA.Facebook;


/// <summary>
/// Singleton that loads and shows rewarded and interstitial ads and hands their outcome back to the
/// game on the main thread.
/// </summary>
public class AdvManager : MonoBehaviour {


    public static AdvManager Instance;

    /// <summary>
    /// Ad SDK events can arrive off Unity's main thread, so handlers only enqueue work here and the
    /// coroutine runs it during a frame; both take the queue's lock.
    /// </summary>
    static Queue<Action> androidCallbackQueue = new Queue<Action>();
    static Action androidAdvCallback;

    public bool isInizialized = false;


    Gender UserGender = Gender.Male;
    DateTime BithsDay = new DateTime(1985, 11, 9);

    public AdvManager() { }

    /// <summary>
    /// The drain coroutine starts in Awake so callbacks queued before Start are still run.
    /// </summary>
    private void Awake()
    {
        StartCoroutine(AndroidCallbackCoroutine());
    }

    private void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// Each frame, takes only the actions queued at the start of the drain, so anything enqueued
    /// while they run waits for the next frame.
    /// </summary>
    IEnumerator AndroidCallbackCoroutine()
    {
        while (true)
        {
            if (androidCallbackQueue.Count > 0)
            {
                var count = androidCallbackQueue.Count;
                for (int i = 0; i < count; i++)
                {
                    // Actions are chained into one multicast delegate and invoked together; a null
                    // queued action leaves the index used by the log below out of step with the
                    // invocation list.
                    lock (androidCallbackQueue)
                        androidAdvCallback += androidCallbackQueue.Dequeue();
                    Debug.Log("[ADV MANAGER] Android callback action added: '" +
                        androidAdvCallback.GetInvocationList()[i].GetDelegateName() + "'.");
                }
                androidAdvCallback();

                // Cleared after invoking so the same actions never run twice.
                androidAdvCallback = null;
                Debug.Log("[ADV MANAGER] Android callback RESET");
            }
            yield return null;
        }

    }

    /// <summary>
    /// Queues an action to run on the main thread within the next frame; order of enqueueing is
    /// kept.
    /// </summary>
    public static void ADVCallback(Action callback)
    {
        lock (androidCallbackQueue)
            androidCallbackQueue.Enqueue(callback);
    }


    /// <summary>
    /// Runs once: later calls return straight away because the flag is set before any SDK work.
    /// </summary>
    public void Init()
    {
        if (isInizialized)
            return;
        isInizialized = true;
        string appId = KeyMaster.getAdmob;
        string adUnitIdInter = KeyMaster.getAdmobInterstitial;
        MobileAds.Initialize(appId);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        
        Debug.Log("[ADV MANAGER] HO INIZIALIZATO GOOGLE ADS."); //GOOGLE ADS
        RewardedVideo();
        RequestInterstitial();
    }

    /// <summary>
    /// Loads the next rewarded video; call again after each show, since a shown video is no longer
    /// loaded.
    /// </summary>
    public void RewardedVideo()
    {
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        RequestRewardedVideo();
    }

    private void RequestRewardedVideo()
    {
        string adUnitId = KeyMaster.getAdmobRewardVideo;
       
        AdRequest request;

        // Targeting data goes into the request only when the user is signed in with Facebook;
        // otherwise the request is built empty.
        if (FacebookManager.IsAuntificated)
        {
            request = new AdRequest.Builder()
                .AddKeyword("game")
                .SetGender(UserGender)
                .SetBirthday(BithsDay)
                .TagForChildDirectedTreatment(false)
                .Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }

        

        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }


    /// <summary>
    /// Each call replaces both callbacks, so only the latest caller is notified and an earlier
    /// show's outcome never runs again with a later one.
    /// </summary>
    public void ShowADV(Action onADVWatched, Action onADVNotWatched)
    {
        callbackVideoWatched = () =>
        {
            ADVCallback(onADVWatched);
        };
        callbackVideoNotWatched = () =>
        {
            ADVCallback(onADVNotWatched);
        };

        Debug.Log("[GOOGLE ADS] Btn Click");
        // Audio is paused and effects stopped before showing so game sound does not play over the
        // video.
        if (this.rewardBasedVideo.IsLoaded() )
        {
            if ( MenuNavigationManager.Instance )
                MenuNavigationManager.Instance.addLoading();

            AudioManager.instance.pausaAudio();
            AudioManager.instance.StopAllEffect();
            Debug.Log("[GOOGLE ADS] Video Start");
            this.rewardBasedVideo.Show();
        }
        else
        {
            Debug.Log("[GOOGLE ADS] Video Not Loaded");
            // With no video ready, the popup button runs the not-watched callback, which queues
            // the caller's failure action.
            PopUpHandler.ActivatePopup("lbl_errcrate_title", "lbl_no_video",null,
                        "lbl_no_video_btn", callbackVideoNotWatched);
        }

    }

    #region Google Video ADS

    // Callback function triggered when reward loading is completed.
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Video Loaded");
    }

    // Callback function that is called when a reward based video has failed to load.
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Load Failed "+ args.Message);
        ADVCallback(HandleRewardBasedVideoFailedToLoadFunc);
    }

    /// <summary>
    /// Clears the loading overlay and fires the not-watched callback once, then drops it.
    /// </summary>
    void HandleRewardBasedVideoFailedToLoadFunc()
    {
        Debug.Log("[ADV MANAGER] HandleRewardBasedVideoFailedToLoadFunc call.");
        if (LoadingManager.Instance)
            LoadingManager.Set(false);
        if (callbackVideoNotWatched != null)
        {
            callbackVideoNotWatched();
            callbackVideoNotWatched = null;

        }

    }

    // Callback function called by the plugin when a reward based video has opened.
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Video Opened");
    }

    // Callback function called by the plugin when a reward based video has started.
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Video Started");
    }

    // Callback function called by the plugin when a reward based video has closed.
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Video Closed");
        ADVCallback(HandleRewardBasedVideoClosedFunc);
        
    }
    /// <summary>
    /// A close before the reward resumes the audio paused for the video and runs the not-watched
    /// action; a rewarded video has already resumed the audio and dropped that action.
    /// </summary>
    void HandleRewardBasedVideoClosedFunc()
    {
        Debug.Log("[ADV MANAGER] HandleRewardBasedVideoClosedFunc call.");
        LoadingManager.Set(false);
        if (callbackVideoNotWatched != null)
        {
            if (AudioManager.instance)
                AudioManager.instance.unPausaAudio();
            callbackVideoNotWatched();
            callbackVideoNotWatched = null;
        }
    }

    // Callback function called by the plugin when the user has been awarded with the reward for watching the video.
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("[GOOGLE ADS] Video Rewarded");
        ADVCallback(HandleRewardBasedVideoRewardedFunc);
    }

    /// <summary>
    /// Audio resumes here for a watched video, and on close for one closed before its reward; with
    /// no watched callback only the loading overlay is cleared.
    /// </summary>
    void HandleRewardBasedVideoRewardedFunc()
    {
        Debug.Log("[ADV MANAGER] HandleRewardBasedVideoRewardedFunc call.");
        if (AudioManager.instance)
            AudioManager.instance.unPausaAudio();

        if (callbackVideoWatched != null)
        {
            callbackVideoWatched();
            callbackVideoWatched = null;
            callbackVideoNotWatched = null;
        }
        else
            LoadingManager.Set(false);
    }

    // Callback function that is called when the user has left the application.
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("[GOOGLE ADS] Video Left Application");
        ADVCallback(HandleRewardBasedVideoLeftApplicationFunc);
    }

    void HandleRewardBasedVideoLeftApplicationFunc()
    {
        Debug.Log("[ADV MANAGER] HandleRewardBasedVideoLeftApplicationFunc call.");
        LoadingManager.Set(false);
    }

    #endregion

    Action callbackVideoWatched;
    Action callbackVideoNotWatched;
    Action CallBackInterstitial;
    Action FailedCallBackInterstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    #region INTERSTITIAL


    private InterstitialAd interstitialAds;

    /// <summary>
    /// Stores Facebook gender and birthday for later rewarded-video requests; only the date part of
    /// the birthday is kept.
    /// </summary>
    public void SetUserInformation(SA_FB_User userInfo)
    {
        UserGender = SetGenderFronFb(userInfo);
        BithsDay = new DateTime(userInfo.Birthday.Year, userInfo.Birthday.Month, userInfo.Birthday.Day);
    }

    /// <summary>
    /// Any Facebook gender other than female or male maps to Unknown.
    /// </summary>
    private Gender SetGenderFronFb(SA_FB_User userInfo)
    {
        Gender genderAds;
        switch (userInfo.Gender)
        {
            case SA_FB_Gender.FEMALE:
                genderAds = Gender.Female;
                break;
            case SA_FB_Gender.MALE:
                genderAds = Gender.Male;
                break;
            default:
                genderAds = Gender.Unknown;
                break;
        }
        return genderAds;
    }

    /// <summary>
    /// Returns false before Init, when no rewarded-video reference exists yet.
    /// </summary>
    public bool GetVideoLoaded()
    {
        if (rewardBasedVideo != null)
        {
            return rewardBasedVideo.IsLoaded();
        }
        else
        {
            return false;
        }
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("[ADV inter] controllo se lo stampo due volte di seguito");
        ADVCallback(HandleOnAdClosedFunc);
    }

    /// <summary>
    /// Resumes audio, destroys the shown interstitial and runs the success callback; a new one must
    /// be requested before the next show.
    /// </summary>
    private void HandleOnAdClosedFunc()
    {
        Debug.Log("[ADV MANAGER] HandleOnAdClosedFunc call.");
        if (AudioManager.instance)
            AudioManager.instance.unPausaAudio();

        if (this.interstitialAds != null)
            this.interstitialAds.Destroy();

        if (CallBackInterstitial != null)
            CallBackInterstitial();
    }



    /// <summary>
    /// Replaces the current interstitial with a new one and starts loading it; event handlers are
    /// attached to the new object only.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "unexpected_platform";
        #region Interstitial SetUp
        adUnitId = KeyMaster.getAdmobInterstitial;
        #endregion
        // Create an interstitial.
        this.interstitialAds = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitialAds.OnAdLoaded += HandleOnAdLoaded;
        this.interstitialAds.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        this.interstitialAds.OnAdOpening += HandleOnAdOpened;
        this.interstitialAds.OnAdClosed += HandleOnAdClosed;
        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitialAds.LoadAd(request);
    }

    /// <summary>
    /// Both callbacks are overwritten on each call, so only the latest caller is notified.
    /// </summary>
    public void showInterstitial( Action _Callback, Action _FailedCallBack)
    {
        this.CallBackInterstitial = _Callback;
        this.FailedCallBackInterstitial = _FailedCallBack;
        if (this.interstitialAds.IsLoaded())
        {
            Debug.Log("[ADV INTER] show ad");
            if (AudioManager.instance)
                AudioManager.instance.pausaAudio();
            this.interstitialAds.Show();
        }
        else
        {
            Debug.Log("[ADV INTER]  ad not loaded");
            // If nothing is loaded the interstitial is destroyed and the failure callback runs at
            // once, on the caller's thread rather than through the queue.
            if (this.interstitialAds != null)
                this.interstitialAds.Destroy();

            FailedCallBackInterstitial();
        }
    }

    #endregion
}

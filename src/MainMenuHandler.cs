/*
 * Drives the main menu screen. Start does one-time setup: ads and lootbox init, a stat save,
 * building the equipped bike, three retention notifications, starting the tutorial when due, and
 * bundle init. OnEnable runs on every return to the menu. It resets the race override, poses the
 * bike, refreshes the upgrade badge half a second later and shows the spin-and-win button only
 * when a spin is available. Update jumps to spin-and-win once, after
 * MenuNavigationManager.Instance exists. Most public methods are button handlers that forward a
 * panel key and nav position to MenuNavigationManager.Goto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;

public class MainMenuHandler : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake is the one other code
    /// reaches.
    /// </summary>
    public static MainMenuHandler instance;

    public BikeBuilder mainMenuBike;

    public GameObject badgeUpgrade;
    public Text badgeText;

    public GameObject spinAndWinBtn;

    public GameObject careerCamera; 

    public BundlePackHandler bundlePackHandler;
    /// <summary>
    /// Set after the first spin-and-win check and never reset, so re-enabling the menu doesn't
    /// repeat the automatic jump.
    /// </summary>
    private bool spinChecked = false; 

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        AdvManager.Instance.Init();

        //update player values
        PlayfabManager.SavePlayerStats();

        LootboxHandler.Init();

        mainMenuBike.Init(PlayerData.Instance.cardsEquip);
        badgeUpgrade.SetActive(false);

        // Delays are in seconds: 24*60*60 = 86400 for one day, 259200 for three days, and 604800
        // for seven days, computed in long.
        LocalNotificationManager.SetLocalNotification("lbl_one_day_retention_notification", 24 * 60 * 60);
        LocalNotificationManager.SetLocalNotification("lbl_three_day_retention_notification", 3 * 24 * 60 * 60);
        LocalNotificationManager.SetLocalNotification("lbl_seven_day_retention_notification", (long)7 * (long)24 * (long)60 * (long)60);

        if (TutorialManager.Tutorial && !TutorialManager.TutorialActive)
        {
            TutorialManager.StartTutorial();
        }

        StartCoroutine(UtilClass.InitGameObject(careerCamera));

        BundlePackHandler.Init(bundlePackHandler);

        PlayfabManager.LogAccountInfo(); 
    }

    private void OnEnable()
    {
        RaceHub.raceSetOverride = -1;
        mainMenuBike.SetAnimPose(BikeBuilder.Anim.Menu);
        // Invoked by method name, so a rename of CheckUpgrade isn't caught by the compiler; the
        // 0.5 s delay runs before the badge refresh.
        Invoke("CheckUpgrade", 0.5f);

        // The normal spin needs at least one SW currency as well as being active; the premium spin
        // only needs to be active.
        if ((PlayfabManager.SpinNormalActive == 1 && PlayerData.OwnedMoney(CurrencyType.SW) > 0) || PlayfabManager.SpinPremiumActive == 1)
        {
            spinAndWinBtn.SetActive(true);
        }
        else
        {
            spinAndWinBtn.SetActive(false); 
        }
    }

    private void Update()
    {
        // Waits until MenuNavigationManager has assigned Instance in its own Start, since the
        // spin-and-win jump navigates through it.
        if(MenuNavigationManager.Instance != null)
        {
            if (!spinChecked)
            {
                SpinAndWinNotification();
            }
        }
        
    }

    void SpinAndWinNotification()
    {
        if (PlayerData.OwnedMoney(CurrencyType.SW) > 0 && PlayfabManager.SpinNormalActive == 1)
        {
            GotoSpinAndWin();
        }

        // Marked done even when no jump happened, so the check runs at most once.
        spinChecked = true;
    }

    private int upgradeReady;
    void CheckUpgrade()
    {
        // Hosted on NavigationController's instance, so the count-up keeps running if this menu
        // object is deactivated, as long as that host stays active.
        NavigationController.Instance.StartCoroutine(CheckUpgradeCo());
    }

    IEnumerator CheckUpgradeCo()
    {
        upgradeReady = Card.UpgradablesNum();

        int current;
        // Starts from the number currently shown; empty or non-numeric text parses to 0, so the
        // first refresh counts up from 0.
        int.TryParse(badgeText.text, out current);

        // Counting up steps once per wait: shown 2 and ready 5 gives 3, 4, 5. Counting down jumps
        // straight to the new value, or hides the badge when nothing is upgradable. Equal values
        // change nothing.
        if (upgradeReady > 0 && current < upgradeReady)
        {
            badgeUpgrade.SetActive(true);
            while (current < upgradeReady)
            {
                badgeText.text = (++current).ToString();
                yield return CoroutineOptimization.WaitSeconds001;
            }
        }
        else if (current > upgradeReady)
        {
            if (upgradeReady <= 0)
            {
                badgeUpgrade.SetActive(false);
            }
            else
            {
                badgeText.text = upgradeReady.ToString();
            }
        }
    }

    public void OnRaceClick()
    {
        MenuNavigationManager.Instance.Goto("race", navPosition.race);
    }

    public void GotoShop()
    {
        ShopHandler.openPosition = "top";
        MenuNavigationManager.Instance.Goto("shop", navPosition.shop);
    }

    public void GotoBundles()
    {
        MenuNavigationManager.Instance.Goto("bundlepack", navPosition.bundlepack);
    }

    public void GotoPersonallizzazione()
    {
        MenuNavigationManager.Instance.Goto("personalizzazione", navPosition.personalizzazione);
    }

    public void GotoMultiplayer()
    {
        MenuNavigationManager.Instance.Goto("multiplayer", navPosition.multiplayer);
    }

    public void GotoUpgrade()
    {
        MenuNavigationManager.Instance.Goto("upgrade", navPosition.upgrade);
    }

    public void GotoSpinAndWin()
    {
        MenuNavigationManager.Instance.Goto("spinandwin", navPosition.spinandwin);
    }

    public void GoToTrackTest()
    {
        MenuNavigationManager.Instance.Goto("testrace", navPosition.testrace);
    }

    public void GoToShowroom()
    {
        // Leaves the menu entirely by loading another scene instead of switching a panel.
        SceneManager.LoadScene("Showroom");
    }

    public void TestAds()
    {
        // The overlay covers the interstitial; both the success and error callbacks only take it
        // down.
        LoadingManager.Set(true);
        AdvManager.Instance.showInterstitial(Good, Error);
    }

    public void Good()
    {
        LoadingManager.Set(false);
    }

    public void Error()
    {
        LoadingManager.Set(false);
    }


    public void TestAchievemets()
    {
        GlobalGooglePlayManager.instance.unlockAchivement("YOUR_ACHIEVEMENT_ID");
    }

    /// <summary>
    /// Chains three CloudScript calls, each started only after the previous one succeeds; local
    /// PlayerPrefs are wiped and the app quits only after all three finish. A failure at any step
    /// ends the chain and takes the loading overlay down.
    /// </summary>
    public void ResetUser()
    {
        LoadingManager.Set(true); 
        Debug.LogError("Reset step 1/3"); 
        // Reset Player Data 
        ExecuteCloudScriptRequest ResetPlayerData = new ExecuteCloudScriptRequest()
        {
            FunctionName = "ResetPlayerData",
            FunctionParameter = new { },
            RevisionSelection = CloudScriptRevisionOption.Latest
        };
        PlayFabClientAPI.ExecuteCloudScript(ResetPlayerData, r =>
        {
            Debug.LogError("Reset step 2/3");
            // Reset Player Currency 
            ExecuteCloudScriptRequest ResetPlayerCurr = new ExecuteCloudScriptRequest()
            {
                FunctionName = "ResetPlayerCurr",
                FunctionParameter = new { },
                RevisionSelection = CloudScriptRevisionOption.Latest
            };
            PlayFabClientAPI.ExecuteCloudScript(ResetPlayerCurr, r2 =>
            {
                Debug.LogError("Reset step 3/3");
                // Initialize user 
                ExecuteCloudScriptRequest InitializeNewUser = new ExecuteCloudScriptRequest()
                {
                    FunctionName = "InitializeNewUser",
                    FunctionParameter = new { },
                    RevisionSelection = CloudScriptRevisionOption.Latest
                };
                PlayFabClientAPI.ExecuteCloudScript(InitializeNewUser, r3 =>
                {
                    // Local prefs are cleared only after the server-side chain has finished, and
                    // the app quits so the next launch starts with no local prefs.
                    PlayerPrefs.DeleteAll();
                    Debug.LogError("Reset DONE");
                    Application.Quit();
                }, e3 =>
                {
                    LoadingManager.Set(false);
                });
            }, e2 =>
            {
                LoadingManager.Set(false);
            });
        }, e =>
        {
            LoadingManager.Set(false);
        });
    }
}

/*
 * Runs the level-up popup and its loot reward. LvlUp fills the texts and the reward icon for the
 * lootbox tied to the player's level, opens the panel and adds the caller's close callback.
 * Dragging the sticker hides the animation, and 1.5 s later ShowCrate logs a level-up analytics
 * event and shows the reward. One second after that, RequestCards calls the DropCards cloud
 * script. On success the inventory is refreshed and the lootbox opens, and its callback hides this
 * panel and opens the crate stage with Close as its finish callback, so the stored callbacks run
 * when the crate closes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Firebase.Analytics;

using AssetBundles;

public class LvlUpHandler : MonoBehaviour {

    /// <summary>
    /// Set in Awake. The static LvlUp goes through it, so a scene instance must have woken first.
    /// </summary>
    public static LvlUpHandler Instance;

    public CurlEf sticker;
    public RectTransform baseUi;

    public Text txtLvlNew, txtLvlOldFront, txtLvlOldBack;

    public Action callbackClose = null;

    public GameObject lootRewardObject;
    public Image lootRewardIcon;
    public GameObject animation;

    public List<GameObject> objectToActive;

    LootboxData rewardData;

    /// <summary>
    /// Reads the first child's active state, so the panel counts as shown only while that child is
    /// on.
    /// </summary>
    public static bool Active { get { return Instance && Instance.transform.GetChild(0).gameObject.activeSelf; } }

    private void Awake() {
        Instance = this;
        // Closing in Awake hides the panel at start and runs no callback, since none has been
        // added yet.
        Close();
    }

    public static void LvlUp(string txtOld, string txtNew, Action callbackClose) {
        Instance.m_LvlUp(txtOld, txtNew, callbackClose);
    }

    void m_LvlUp(string txtOld, string txtNew, Action callbackClose) {
        // PlayerData.Level is used as 1-based here. Level 3 reads entry 2 of the level table and
        // takes its reward lootbox id.
        rewardData = LootboxData.objectList[PlayerLevelData.objectList[PlayerData.Level - 1].rewloot];
        sticker.InitRects();

        // Assigned, not added, so one drag runs ShowCrate once however many level-ups came before.
        sticker.endDrag = delegate {
            animation.SetActive(false);
            Invoke("ShowCrate", 1.5f);


        };

        // Copying size, position and rotation from the sticker's back rect lines the panel up with
        // the sticker.
        baseUi.sizeDelta = sticker.back.sizeDelta;
        baseUi.position = sticker.back.position;
        baseUi.eulerAngles = sticker.back.eulerAngles;

        txtLvlNew.text = txtNew;
        txtLvlOldFront.text = txtLvlOldBack.text = txtOld;
        lootRewardIcon.sprite = AssetBundleManager.GetAsset<Sprite>(
            AssetBundleManager.BundleShopSprite,
            rewardData.sprite,
            true
        );
        Open();
        // Added with +=, so callbacks from several LvlUp calls before a Close all run, and Close
        // clears them after calling.
        this.callbackClose += callbackClose;
    }

    public void Open() {
        foreach (GameObject o in objectToActive) o.SetActive(true);
    }

    public void Close() {
        foreach (GameObject o in objectToActive) o.SetActive(false);
        lootRewardObject.SetActive(false);
        transform.localScale = Vector3.one;

        // Callbacks run after the objects are hidden and the scale is reset. The field is then
        // cleared, so each callback runs once.
        if (callbackClose != null) {
            callbackClose();
        }
        callbackClose = null;
    }

    public void ShowCrate() {
        Parameter[] parameter = new Parameter[] {
            new Parameter(FirebaseAnalytics.ParameterLevel,PlayerData.Level)
        };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, parameter);

        lootRewardObject.SetActive(true);
        // Invoke finds the method by name, so renaming RequestCards or ShowCrate breaks these
        // delayed calls without a compile error.
        Invoke("RequestCards", 1f);
    }

    public void RequestCards() {

        // The loading overlay stays on until the cloud script answers, and both the success and
        // error paths turn it off.
        LoadingManager.Set(true);

        ExecuteCloudScriptRequest dropCards = new ExecuteCloudScriptRequest() {
            FunctionName = "DropCards",
            FunctionParameter = new {
                lootId = rewardData.id
            },
            RevisionSelection = CloudScriptRevisionOption.Latest
        };

        PlayFabClientAPI.ExecuteCloudScript(dropCards,
            result => {
                result.LogResultLogs("[BUY CRATES]");
                var liReceiveInfo =
                JsonWrapper.DeserializeObject<string[]>(result.FunctionResult.ToString());


                PlayerData.updateInventory();
                
                LoadingManager.Set(false);

                // SetLoading receives the looted cards and the maxed-card info once the lootbox
                // opening finishes.
                LootboxHandler.OpenLootbox(rewardData.id, LootboxHandler.Loot(rewardData.id), SetLoading);
            },
            error => {
                LoadingManager.Set(false);

                Debug.Log("Error calling BuyCrate in Cloud Script:\n" + error.ErrorMessage);
            }
        );
    }

    void SetLoading(Dictionary<string, int> cardsLooted, int[] cardsMax) {
        // Zero scale hides the panel while the crate stage plays, and Close restores it to one.
        transform.localScale = Vector3.zero;
        CrateStageHandler.SetCrateOpen(rewardData.sprite, cardsLooted, cardsMax, Close);
    }

}

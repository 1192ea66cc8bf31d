/*
 * Runs the spin-and-win panel. It picks the free or premium wheel, asks a PlayFab CloudScript for
 * the prize, spins the wheel to it and hands the prize out. ResetSpinAndWin chooses the wheel from
 * the SW balance, restyles it and fills SpinWheel from the matching static prize list in
 * SpinAndWinPrize. BtnSpin spends a spin locally and calls Grant; OnCloudScriptResult maps the
 * server's item id to a prize index, ExecuteSpinAndWin spins to it, and BtnWin then shows a
 * collect pop-up that refreshes money or opens a crate. spinResult carries the prize from the spin
 * to BtnWin, and a failed call refunds the spin through OnCloudScriptError.
 */
using AssetBundles;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SpinAndWinPrize
{
    /// <summary>
    /// Shared prize tables, one per wheel type, read through SpinAndWinManager.SpinAndWinPrizes;
    /// list order is wheel order, so a prize's index is also its slot on the wheel.
    /// </summary>
    public static List<SpinAndWinPrize> spinNormal = new List<SpinAndWinPrize>();
    public static List<SpinAndWinPrize> spinPremium = new List<SpinAndWinPrize>();

    #region Variables
    public string id;
    public string icon;
    public string text;

    public CurrencyType currency;
    public int quantity;
    public string crateId;
    public string bikeId;
    public string type;
    public List<string> cards;

    [HideInInspector]
    public GameObject go;
    [HideInInspector]
    public Image imageGraphic;
    [HideInInspector]
    public Text textGraphic;
    #endregion

    /// <summary>
    /// Crate prize: keeps crateId and leaves currency at its default value.
    /// </summary>
    public SpinAndWinPrize(string id, string icon, string text, int quantity, string crateId, string type, List<string> cards = null)
    {
        this.id = id;
        this.icon = icon;
        this.text = text;
        this.quantity = quantity;
        this.crateId = crateId;
        this.type = type;
        this.cards = cards;
    }

    /// <summary>
    /// Currency prize: keeps currency and leaves crateId null.
    /// </summary>
    public SpinAndWinPrize(string id, string icon, string text, CurrencyType currency, int quantity, string type, List<string> cards = null)
    {
        this.id = id;
        this.icon = icon;
        this.text = text;
        this.currency = currency;
        this.quantity = quantity;
        this.type = type;
        this.cards = cards;
    }

    /// <summary>
    /// Binds the prize to a wheel slot and keeps the first Image and Text found under the object.
    /// When type contains "crate", the sprite comes from the shop asset bundle by icon; otherwise
    /// it comes from currency and quantity. The label is the localized text key.
    /// </summary>
    public void SetGraphic(GameObject prizeObject)
    {
        go = prizeObject;
        imageGraphic = go.GetComponentInChildren<Image>();
        textGraphic = go.GetComponentInChildren<Text>();
        if (type.Contains("crate")) {
            imageGraphic.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, icon);
        }
        else { 
            imageGraphic.sprite = UtilClass.GetCurrencySpriteReward(currency, quantity);
        }
        textGraphic.text = LocalizedString.GetText(text);     
    }

    /// <summary>
    /// Copies the sprite and text set by SetGraphic into the info row's first two children, so
    /// SetGraphic must already have run on this prize.
    /// </summary>
    public void SetGraphicInfo(GameObject infoObject)
    {
        infoObject.transform.GetChild(0).GetComponent<Image>().sprite = imageGraphic.sprite;
        infoObject.transform.GetChild(1).GetComponent<Text>().text = textGraphic.text;
    }
}

public class SpinAndWinManager : Singleton<SpinAndWinManager>
{
    /// <summary>
    /// The names double as CloudScript table ids, since Grant sends wheelType.ToString().
    /// </summary>
    private enum WheelType : int { spin_normal, spin_premium};

    #region Variables
    [Header("UI reference")]
    [SerializeField]
    private UITextLocalized lblTitle;
    public SpinWheel spinWheel;
    public Button btnClose;
    public Button btnSpin;
    public Button btnWin;
    [SerializeField]
    private Button btnInfo;
    [SerializeField]
    private UITextLocalized btnInfoText;
    [SerializeField]
    private GameObject pnlInfo;
    [SerializeField]
    private Transform holderPrizesInfo;
    [SerializeField]
    private UITextLocalized pnlInfoTitle;
    [SerializeField]
    private UITextLocalized pnlInfoText;
    public UITextLocalized btnSpinText;

    [Header("Wheel reference")]

    [SerializeField]
    private Image wheelBorder;
    [SerializeField]
    private Image wheelColor;
    [SerializeField]
    private Image wheelLight;
    [SerializeField]
    private Image wheelLightCenter;
    [SerializeField]
    private Image wheelPointer;

    [SerializeField]
    private Sprite wheelBorderNormal;
    [SerializeField]
    private Sprite wheelColorNormal;
    [SerializeField]
    private Sprite wheelLightNormal;
    [SerializeField]
    private Sprite wheelLightCenterNormal;
    [SerializeField]
    private Sprite wheelPointerNormal;

    [SerializeField]
    public UITextLocalized btnWinText;

    [SerializeField]
    private Sprite wheelBorderPremium;
    [SerializeField]
    private Sprite wheelColorPremium;
    [SerializeField]
    private Sprite wheelLightPremium;
    [SerializeField]
    private Sprite wheelLightCenterPremium;
    [SerializeField]
    private Sprite wheelPointerPremium;

    /// <summary>
    /// The prize won by the current spin: ExecuteSpinAndWin sets it, BtnWin reads it and
    /// ResetSpinAndWin clears it.
    /// </summary>
    private SpinAndWinPrize spinResult;

    private WheelType wheelType;

    [Header("Localized texts")]
    [SerializeField]
    private string lbl_spinandwin_spin = "lbl_spinandwin_spin";
    [SerializeField]
    private string lbl_spinandwin_spin2 = "lbl_spinandwin_spin2";
    [SerializeField]
    private string lbl_spinandwin_win = "lbl_spinandwin_win";

    [SerializeField]
    private string lbl_spinandwin_title = "lbl_spinandwin_title";
    [SerializeField]
    private string lbl_spinandwinpremium_title = "lbl_spinandwinpremium_title";
    [SerializeField]
    private string lbl_spinandwin_info_title = "lbl_spinandwin_info_title";
    [SerializeField]
    private string lbl_spinandwinpremium_info_title = "lbl_spinandwinpremium_info_title";
    [SerializeField]
    private string lbl_spinandwin_info_text = "lbl_spinandwin_info_text";
    [SerializeField]
    private string lbl_spinandwinpremium_info_text = "lbl_spinandwinpremium_info_text"; 
    #endregion

    /// <summary>
    /// Returns the static list itself for the current wheel, so indexes match the wheel slots built
    /// from it; any other enum value logs an error and yields a new empty list.
    /// </summary>
    private List<SpinAndWinPrize> SpinAndWinPrizes
    {
        get
        {
            switch (wheelType)
            {
                case WheelType.spin_normal: return SpinAndWinPrize.spinNormal;
                case WheelType.spin_premium:
                    return SpinAndWinPrize.spinPremium;                 
            }

            Debug.LogError("[SPIN AND WIN MANAGER] ERROR spin and win prize wheel '" + wheelType + "' does not exist, returning an empty list.");
            return new List<SpinAndWinPrize>();
        }
    }

    private void Start()
    {
        ResetSpinAndWin();
    }

    private void PopulateWheel()
    {
        spinWheel.SetPrizes(SpinAndWinPrizes);
    }

    /// <summary>
    /// Spends a spin and requests the prize. A free spin needs sw above 0. A premium spin needs SP
    /// money; without it, the premium spin product is bought instead. The loading overlay stays on
    /// until a later callback turns it off.
    /// </summary>
    public void BtnSpin()
    {
        LoadingManager.Set(true);

        switch (wheelType)
        {
            case WheelType.spin_normal:
                if (PlayerData.Instance.sw > 0)
                {
                    btnClose.interactable = false;
                    btnSpin.gameObject.SetActive(false);
                    Grant(PlayerData.Instance.PlayerId, wheelType.ToString());
                    PlayerData.Instance.sw -= 1;
                }
                else
                {
                    // With no free spin left, the reset re-reads the balances and may switch to
                    // the premium wheel.
                    ResetSpinAndWin();
                    LoadingManager.Set(false);
                }

                break;
            case WheelType.spin_premium:
                // As with free spins, the premium spin is spent locally after the request is sent.
                if (PlayerData.OwnedMoney(CurrencyType.SP) > 0)
                {
                    PremiumSpin();
                    PlayerData.Instance.sp -= 1;
                }
                else
                {
                    // InappCallback refreshes money before the panel resets, so a bought spin is
                    // counted when the wheel is set up again.
                    GlobalStoreManager.Purchase("com.examplegames.mx18.inapp.007", InappCallback);
                }
                break;
        }
    }

    /// <summary>
    /// Checks the sp field itself before granting; with none left, it resets instead of calling the
    /// server.
    /// </summary>
    private void PremiumSpin(){
        if (PlayerData.Instance.sp > 0)
        {
            btnClose.interactable = false;
            btnSpin.gameObject.SetActive(false);
            Grant(PlayerData.Instance.PlayerId, wheelType.ToString());
        }
        else
        {
            ResetSpinAndWin();
            LoadingManager.Set(false);
        }
    }

    /// <summary>
    /// Subscribes first so that the money refresh started on the next line reaches OnUpdateMoney.
    /// </summary>
    private void InappCallback(){
        PlayerData.onUpdateMoney += OnUpdateMoney;
        PlayerData.updateMoney(); 
    }
    private void OnUpdateMoney(){
        // Unsubscribes at once so later money updates do not reset the panel again.
        PlayerData.onUpdateMoney -= OnUpdateMoney;
        ResetSpinAndWin();
        LoadingManager.Set(false);
    }

    /// <summary>
    /// Asks the RewardSpinAndWin CloudScript for a prize from the table named tableId, e.g.
    /// "spin_normal"; the outcome arrives in OnCloudScriptResult or OnCloudScriptError.
    /// </summary>
    public void Grant(string playFabId, string tableId)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "RewardSpinAndWin",
            FunctionParameter = new { tableId }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result => { OnCloudScriptResult(result); }, error => { OnCloudScriptError(error); });
    }

    private void OnCloudScriptResult(ExecuteCloudScriptResult result)
    {
        // A script that threw answers with no FunctionResult; that is handled as a failed call.
        if (result.FunctionResult == null)
        {
            OnCloudScriptError(new PlayFabError { ErrorMessage = "no result" });
            return;
        }
        Debug.Log("[SPIN AND WIN MANAGER] RewardSpinAndWin result:\n" + result.FunctionResult.ToString());

        // The result is read as a JSON array, and only its first object is used, with the keys
        // response, ResultItemId and loot.
        JsonArray jsonCloud = JsonWrapper.DeserializeObject<JsonArray>(result.FunctionResult.ToString());
        JsonObject jsonResult = jsonCloud[0] as JsonObject;

        // The comparison is case-sensitive, so a response of "true" counts as a failure.
        bool hasLimit = (jsonResult.KeyToString("response") == "True" ? true : false);

        // A response other than "True" (e.g. a limit reached) spent no spin on the server, so it is
        // handled as a failed call.
        if (hasLimit)
        {
            ExecuteSpinAndWin(jsonResult.KeyToString("ResultItemId"), jsonResult.KeyToStringArray("loot").ToList());
        }
        else
            OnCloudScriptError(new PlayFabError { ErrorMessage = "response " + jsonResult.KeyToString("response") });
    }

    /// <summary>
    /// The spin taken locally in BtnSpin is given back and the wheel is reset, which shows the spin
    /// button again.
    /// </summary>
    private void OnCloudScriptError(PlayFabError error)
    {
        Debug.LogError("[SPIN AND WIN MANAGER] Error calling cloudscript RewardSpinAndWin:\n" + error.ErrorMessage);
        // The refund goes to sw or sp according to the wheel still selected, matching the
        // decrement made in BtnSpin.
        if (wheelType == WheelType.spin_normal) PlayerData.Instance.sw += 1; else PlayerData.Instance.sp += 1;
        ResetSpinAndWin();
        btnClose.interactable = true;
        LoadingManager.Set(false);
    }

    /// <summary>
    /// Spins the wheel to the prize whose id matches the server's item id and keeps that prize in
    /// spinResult.
    /// </summary>
    private void ExecuteSpinAndWin(string resultItemId, List<string> cards)
    {
        int prizeIndex = GetPrizeIndex(resultItemId);

        // The server's item id must match a local prize id; if none matches, the spin button
        // returns and the panel is freed, with the spin spent.
        if (prizeIndex < 0)
        {
            Debug.LogError("[SPIN AND WIN MANAGER] ERROR: prizeIndex was " + prizeIndex + ", no '" + resultItemId + "' found.");
            btnSpin.gameObject.SetActive(true);
            btnClose.interactable = true;
            LoadingManager.Set(false);
            return;
        }

        spinResult = SpinAndWinPrizes[prizeIndex];
        // Only a prize whose type is exactly "crate" takes the server's loot as its card list, and
        // the list is stored on the shared prize object.
        if (spinResult.type == "crate")
        {
            spinResult.cards = cards;
        }
        LoadingManager.Set(false);
        // When the wheel animation ends, the spin button text becomes the win label and the win
        // button is shown.
        spinWheel.SpinAndWin(prizeIndex, () => {
            btnSpinText.RefreshText("lbl_spinandwin_win");
            btnWin.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Linear search for the first prize with this id; returns -1 when none matches, which
    /// ExecuteSpinAndWin treats as a failure.
    /// </summary>
    private int GetPrizeIndex(string resultItemId)
    {
        int index = -1;
        for (int i=0;i < SpinAndWinPrizes.Count;i++)
        {
            if(SpinAndWinPrizes[i].id == resultItemId)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Shows the collect pop-up for spinResult; the panel resets only when the player collects.
    /// </summary>
    public void BtnWin()
    {
        LoadingManager.Set(true);

        btnWin.gameObject.SetActive(false);
        // "curr" prizes show the quantity and refresh money; anything else opens the crate with the
        // cards the server drew for it.
        if (spinResult.type == "curr") {           
            PopUpHandler.ActivatePopup("lbl_spinandwin_win_popup_title", spinResult.quantity.ToString(), UtilClass.GetCurrencySpriteReward(spinResult.currency, spinResult.quantity), "lbl_collect", () => {
                AudioManager.playEffect("Click_collect");
                PlayerData.updateMoney();
                ResetSpinAndWin();
            });
            LoadingManager.Set(false);
        }
        else
        {
            PopUpHandler.ActivatePopup("lbl_spinandwin_win_popup_title", spinResult.text, spinResult.imageGraphic.sprite, "lbl_collect", () => {
                AudioManager.playEffect("Click_collect");      
                // Cards are counted per id before the crate opens, e.g. a loot list a, b, a
                // becomes {a: 2, b: 1}.
                LootboxHandler.OpenLootbox(spinResult.crateId,spinResult.cards.GroupBy(c => c).ToDictionary(g => g.Key, g => g.Count()));
                ResetSpinAndWin();
            });                 
            LoadingManager.Set(false);
        }
    }

    /// <summary>
    /// Returns the panel to its idle state: clears the prize, picks the wheel, restyles it and
    /// rebuilds the slots. SW money above 0 selects the free wheel, otherwise the premium one; e.g.
    /// sw 0 and sp 2 gives the premium wheel with the plain spin label.
    /// </summary>
    private void ResetSpinAndWin()
    {
        spinResult = null;
        wheelType = PlayerData.OwnedMoney(CurrencyType.SW) > 0 ? WheelType.spin_normal : WheelType.spin_premium;
        btnWinText.RefreshText(lbl_spinandwin_win);
        if (wheelType == WheelType.spin_normal)
        {
            // When the matching PlayfabManager flag is 0, the panel navigates back, but the wheel
            // is still set up below.
            if(PlayfabManager.SpinNormalActive == 0){
                BtnPanelClose();
            }
            lblTitle.RefreshText(lbl_spinandwin_title);
            wheelBorder.sprite = wheelBorderNormal;
            wheelColor.sprite = wheelColorNormal;
            wheelLight.sprite = wheelLightNormal;
            wheelLightCenter.sprite = wheelLightCenterNormal;
            wheelPointer.sprite = wheelPointerNormal;

            btnSpinText.RefreshText(lbl_spinandwin_spin);
        }
        else if (wheelType == WheelType.spin_premium)
        {
            if(PlayfabManager.SpinPremiumActive == 0){
                BtnPanelClose();
            }
            lblTitle.RefreshText(lbl_spinandwinpremium_title);
            wheelBorder.sprite = wheelBorderPremium;
            wheelColor.sprite = wheelColorPremium;
            wheelLight.sprite = wheelLightPremium;
            wheelLightCenter.sprite = wheelLightCenterPremium;
            wheelPointer.sprite = wheelPointerPremium;
            if (PlayerData.OwnedMoney(CurrencyType.SP) <= 0)
            {
                // With no premium spins, the button shows the spin2 label followed by the store
                // price of the spin product, so that SKU must be present in storePriceList.
                btnSpinText.RefreshText(LocalizedString.GetText(lbl_spinandwin_spin2) + " " + GlobalStoreManager.storePriceList["com.examplegames.mx18.inapp.007"]);
            }
            else {
                btnSpinText.RefreshText(lbl_spinandwin_spin);
            }
        }

        // A wheel style with no centre light sprite hides that image by making it transparent.
        wheelLightCenter.color = wheelLightCenter.sprite == null ? Color.clear : Color.white;
        PopulateWheel();
        btnSpin.gameObject.SetActive(true);
        btnClose.interactable = true;
    }

    /// <summary>
    /// Fills the info panel with the current wheel's title, text and prize rows, then shows it.
    /// </summary>
    public void BtnInfoOpen()
    {
        if(wheelType == WheelType.spin_normal)
        {
            pnlInfoTitle.RefreshText("lbl_spinandwin_info_title");
            pnlInfoText.RefreshText("lbl_spinandwin_info_text");
        }
        else if(wheelType == WheelType.spin_premium)
        {
            pnlInfoTitle.RefreshText("lbl_spinandwinpremium_info_title");
            pnlInfoText.RefreshText("lbl_spinandwinpremium_info_text");
        }

        PopulateInfo(SpinAndWinPrizes);

        pnlInfo.gameObject.SetActive(true);
    }

    public void BtnInfoClose()
    {
        pnlInfo.gameObject.SetActive(false);
    }

    public void BtnPanelClose()
    {
        MenuNavigationManager.Instance.Back();
    }

    /// <summary>
    /// Keeps child 0 of the holder as the row template and destroys every other row. It fills the
    /// template with the first prize and clones it once for each further prize, so the list needs
    /// at least one prize.
    /// </summary>
    private void PopulateInfo(List<SpinAndWinPrize> prizeList)
    {
        for (int i = holderPrizesInfo.childCount - 1; i >= 1; i--)
        {
            Destroy(holderPrizesInfo.GetChild(i).gameObject);
        }

        GameObject prizePrefab = holderPrizesInfo.GetChild(0).gameObject;
        prizeList[0].SetGraphicInfo(prizePrefab);

        for (int i = 1; i < prizeList.Count; i++)
        {
            GameObject cloneAv = UtilClass.InstantiateAsChild(prizePrefab, holderPrizesInfo, Vector3.zero, default(Quaternion));
            prizeList[i].SetGraphicInfo(cloneAv);
        }
    }
}

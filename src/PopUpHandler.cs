/*
 * Shows modal popups of several layouts (plain with icon, text-only, level-up, priced, crate, card
 * and in-app offer) through one static queue, so only one popup is visible at a time. Each public
 * static Activate method stores a closure in the queue and calls NextPopup, which runs the front
 * closure only when no popup object is active. The private underscore methods fill the reused UI
 * objects, rewire their button listeners and activate the popup. Every button routes through
 * _CloseBtn, which hides the popup and calls NextPopup again. All static entry points go through
 * Instance, so they need Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using AssetBundles;

public class PopUpHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by every static method and by PopupActive, so queued closures act on
    /// whichever instance last ran Awake; before that, a dequeued popup throws a
    /// NullReferenceException.
    /// </summary>
    public static PopUpHandler Instance;

    [Header("Popup Type 1")]
    [SerializeField] private GameObject popupObject;
    [SerializeField] private UITextLocalized title;
    [SerializeField] private UITextLocalized text;
    [SerializeField] private Image icon;

    [SerializeField] private Button btn1;
    [SerializeField] private UITextLocalized btnText;

    [SerializeField] private Button btn2;
    [SerializeField] private UITextLocalized btn2Text;

    [SerializeField] private Button btnClose;

    [Header("Popup Text")]
    [SerializeField] private GameObject tPopupObject;
    [SerializeField] private UITextLocalized tTitle;
    [SerializeField] private UITextLocalized tText;

    [SerializeField] private Button tBtn1;
    [SerializeField] private UITextLocalized tBtnText;

    [SerializeField] private Button tBtn2;
    [SerializeField] private UITextLocalized tBtn2Text;

    [SerializeField] private Button tBtnClose;

    [Header("Popup Lvl UP")]
    [SerializeField] private GameObject lvpopupObject;
    [SerializeField] private Text lvtext;
    [SerializeField] private Button lvbtn;
    [SerializeField] private Text lvtextNum;

    [Header("Popup Priced")]
    [SerializeField] private GameObject pricedPopupObject;
    [SerializeField] private UITextLocalized pricedTitle;
    [SerializeField] private UITextLocalized pricedText;
    [SerializeField] private Image pricedIcon;

    [SerializeField] private Button pricedBtn;
    [SerializeField] private UITextLocalized pricedBtnCurrText;
    [SerializeField] private Image pricedBtnCurr1;

    [SerializeField] private Button pricedBtnClose;

    [Header("Popup Crate")]
    [SerializeField] private GameObject cratePopupObject;
    [SerializeField] private Text crateTitle;
    [SerializeField] private UITextLocalized crateText;
    [SerializeField] private Image crateImage;
    [SerializeField] private Text crateCoinText;
    [SerializeField] private Text crateCommomText;
    [SerializeField] private Text crateRareText;
    [SerializeField] private Text crateEpicText;
    [SerializeField] private Text crateLeggendariText;
    [SerializeField] private Image crateBtnCurr1;
    [SerializeField] private Text crateBtnCurrText;

    [SerializeField] private Button crateBtnClose;
    [SerializeField] private Button crateBtnBuy;

    [Header("Popup Card")]
    [SerializeField] private GameObject cardPopupObject;
    [SerializeField] private Text cardTitle;
    [SerializeField] private Text cardText;
    [SerializeField] private Image cardImage;
    [SerializeField] private Image cardTypeImage;
    [SerializeField] private Text cardQuantityText;
    [SerializeField] private Image cardBarraFiller;
    [SerializeField] private Text cardRarityText;
    [SerializeField] private Text cardLevelNumberText;
    [SerializeField] private Text cardUpgradableText;
    [SerializeField] private Image cardBtnCurr1;
    [SerializeField] private UITextLocalized cardBtnCurrText;

    [SerializeField] private Button cardBtnClose;
    [SerializeField] private Button cardBtnBuy;

    [Header("Popup Inapp")]
    [SerializeField] private GameObject inappPopupObject;
    [SerializeField] private UITextLocalized inappTitle;
    [SerializeField] private UITextLocalized inappText;
    [SerializeField] private Button inappBtn;
    [SerializeField] private UITextLocalized inappBtnText;
    [SerializeField] private UITextLocalized inappBtnCurrText;
    [SerializeField] private GameObject inappBtnCurr1;
    [SerializeField] private GameObject inappBtnCurr2;
    [SerializeField] private Button inappBtnClose;
    [SerializeField] private Image inappBuyIcon;
    [SerializeField] private Text inappBuyQuanity;

    #region Propriedades
    /// <summary>
    /// Any open popup counts as active, so NextPopup waits for it to close before opening the next.
    /// </summary>
    public static bool PopupActive { get { return Instance.popupObject.activeSelf || Instance.lvpopupObject.activeSelf || Instance.pricedPopupObject.activeSelf
            || Instance.tPopupObject.activeSelf || Instance.inappPopupObject.activeSelf || Instance.cratePopupObject.activeSelf || Instance.cardPopupObject.activeSelf; } }
    public static bool PopupEnqued { get { return popupsQueue.Count > 0; } }
    #endregion

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shared by all popup types; each entry is a closure holding the caller's arguments, and
    /// Instance is looked up only when the entry is dequeued, not when it is queued.
    /// </summary>
    private static Queue<Action> popupsQueue = new Queue<Action>();

    private static void NextPopup()
    {
        // A queued popup is shown only when no popup is open. Each close
        // calls NextPopup again, so the queue drains one popup per close.
        if (!PopupActive && popupsQueue.Count > 0)
        {
            popupsQueue.Dequeue().Invoke();
        }
    }

    #region ActivatePopup
    /// <summary>
    /// Queues the popup and tries to show it at once: with nothing open, the closure runs inside
    /// this call; otherwise it waits for the current popup to close.
    /// </summary>
    public static void ActivatePopup(string title, string text, Sprite icon = null, string btnText = "", Action btnCallback = null, string btn2Text = "", Action btn2Callback = null, bool closeBtn = false)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopoup(title, text, icon, btnText, btnCallback, btn2Text, btn2Callback, closeBtn); });

        NextPopup();
    }
    private void _ActivatePopoup(string title, string text, Sprite icon, string btnText, Action btnCallback, string btn2Text, Action btn2Callback, bool closeBtn)
    {
        this.title.RefreshText(title);
        this.text.RefreshText(text);

        if (icon == null)
        {
            this.icon.gameObject.SetActive(false);
        }
        else
        {
            this.icon.gameObject.SetActive(true);
            this.icon.sprite = icon;
        }


        // The X button is switched on and rewired on every show because the same objects are
        // reused; without RemoveAllListeners, listeners from earlier shows would fire too.
        btnClose.gameObject.SetActive(true);
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() => { _CloseBtn(popupObject); });

        if (string.IsNullOrEmpty(btnText))
        {
            btn1.gameObject.SetActive(false);
        }
        else
        {
            btn1.gameObject.SetActive(true);
            this.btnText.RefreshText(btnText);
            btn1.onClick.RemoveAllListeners();
            // The close listener is added before the callback, and UnityEvent invokes runtime
            // listeners in the order they were added, so the popup hides and the next queued popup
            // may open before btnCallback runs; a popup queued by the callback lands behind any
            // that were already waiting.
            btn1.onClick.AddListener(() => { _CloseBtn(popupObject); });

            if (btnCallback != null)
            {
                btn1.onClick.AddListener(() => { btnCallback(); });
            }

            // closeBtn matters only when the first button is shown: with no btnText the X stays
            // visible, so the popup can always be dismissed. For example, btnText "lbl_ok" with
            // closeBtn false leaves only the OK button.
            if (closeBtn == false)
            {
                btnClose.gameObject.SetActive(false);
            }
        }

        if (string.IsNullOrEmpty(btn2Text))
        {
            btn2.gameObject.SetActive(false);
        }
        else
        {
            btn2.gameObject.SetActive(true);
            this.btn2Text.RefreshText(btn2Text);
            btn2.onClick.RemoveAllListeners();
            btn2.onClick.AddListener(() => { _CloseBtn(popupObject); });

            if (btn2Callback != null)
            {
                btn2.onClick.AddListener(() => { btn2Callback(); });
            }
        }

        popupObject.SetActive(true);
    }
    /// <summary>
    /// Closes the plain popup from outside, with the same sound, free-coin handling and queue
    /// advance as its own buttons.
    /// </summary>
    public static void CloseBtn()
    {
        Instance._CloseBtn(Instance.popupObject);
    }
    /// <summary>
    /// Shared close path for every layout. It plays the back sound, hides the given popup and
    /// advances the queue even if that popup was already hidden.
    /// </summary>
    public void _CloseBtn(GameObject popup)
    {
        // Only the plain popup checks the free-coin flag; the flag is cleared before
        // showPushMessage runs and freeForPush is incremented after it.
        if(popup == popupObject && PushPopUpManager.wasFreecoin)
        {
            PushPopUpManager.wasFreecoin = false;
            GameObject.FindObjectOfType<PushPopUpManager>().showPushMessage();
            PushPopUpManager.freeForPush++;
        }

        AudioManager.playEffect("Click_back");
        popup.SetActive(false);
        NextPopup();
    }
    #endregion

    #region ActivatePopupText
    /// <summary>
    /// Same queueing as ActivatePopup, for the layout without an icon.
    /// </summary>
    public static void ActivatePopupText(string title, string text, string btnText = "", Action btnCallback = null, string btn2Text = "", Action btn2Callback = null, bool closeBtn = false)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopoupText(title, text, btnText, btnCallback, btn2Text, btn2Callback, closeBtn); });

        NextPopup();
    }
    /// <summary>
    /// Mirrors _ActivatePopoup on the text-only objects, including the rule that closeBtn only
    /// hides the X when a first button exists; its closes pass tPopupObject, so the free-coin
    /// branch in _CloseBtn does not run for it.
    /// </summary>
    private void _ActivatePopoupText(string title, string text, string btnText, Action btnCallback, string btn2Text, Action btn2Callback, bool closeBtn)
    {
        tTitle.RefreshText(title);
        tText.RefreshText(text);

        tBtnClose.gameObject.SetActive(true);
        tBtnClose.onClick.RemoveAllListeners();
        tBtnClose.onClick.AddListener(() => { _CloseBtn(tPopupObject); });

        if (string.IsNullOrEmpty(btnText))
        {
            tBtn1.gameObject.SetActive(false);
        }
        else
        {
            tBtn1.gameObject.SetActive(true);
            tBtnText.RefreshText(btnText);
            tBtn1.onClick.RemoveAllListeners();
            tBtn1.onClick.AddListener(() => { _CloseBtn(tPopupObject); });

            if (btnCallback != null)
            {
                tBtn1.onClick.AddListener(() => { btnCallback(); });
            }

            if (closeBtn == false)
            {
                tBtnClose.gameObject.SetActive(false);
            }
        }

        if (string.IsNullOrEmpty(btn2Text))
        {
            tBtn2.gameObject.SetActive(false);
        }
        else
        {
            tBtn2.gameObject.SetActive(true);
            tBtn2Text.RefreshText(btn2Text);
            tBtn2.onClick.RemoveAllListeners();
            tBtn2.onClick.AddListener(() => { _CloseBtn(tPopupObject); });

            if (btn2Callback != null)
            {
                tBtn2.onClick.AddListener(() => { btn2Callback(); });
            }
        }

        tPopupObject.SetActive(true);
    }
    #endregion

    #region NotEnoughMoney
    /// <summary>
    /// The missing amount is worked out inside the closure, so PlayerData.MissingMoney runs when
    /// the entry is dequeued, using the balance at that moment rather than at the time of the call.
    /// </summary>
    public static void NotEnoughMoney(CurrencyType currencyType, int price = 0)
    {
        popupsQueue.Enqueue(() => { Instance._NotEnoughMoney(currencyType, PlayerData.MissingMoney(currencyType, price)); });

        NextPopup();
    }
    /// <summary>
    /// Picks one of three popups: an in-game coin pack offer for a C1 shortfall, a store purchase
    /// offer for a C2 shortfall, or a plain popup linking to the shop when quantity is zero or less
    /// or the currency is another type.
    /// </summary>
    private void _NotEnoughMoney(CurrencyType currencyType, int quantity)
    {
        if (quantity > 0 && currencyType == CurrencyType.C1)
        {
            // This method itself runs as a dequeued entry and then queues the offer at the back,
            // so any popups already waiting are shown before the offer.
            CoinShopData toBuy = CoinToBuy(quantity);

            ActivatePopupInapp(
                "lbl_no_" + currencyType + "_title",
                "lbl_no_" + currencyType + "_text",
                toBuy.rew_quantity,
                toBuy.cost.ToString(),
                UtilClass.GetCurrencySprite(currencyType),
                () => { BuyCurrency(toBuy); },
                toBuy.currency_type_cost,
                true);
        }
        else if (quantity > 0 && currencyType == CurrencyType.C2)
        {
            // The C2 offer needs a non-empty store_google id whose entry in storePriceList is a
            // non-empty price string; otherwise it logs and returns without opening anything, and
            // the rest of the queue waits until another Activate call or close calls NextPopup.
            CreditShopData toBuy = CreditToBuy(quantity);
            string buyPrice = string.Empty;
            if (toBuy.store_google != string.Empty && GlobalStoreManager.storePriceList.ContainsKey(toBuy.store_google))
            {
                buyPrice = GlobalStoreManager.storePriceList[toBuy.store_google];
                if (string.IsNullOrEmpty(buyPrice))
                {
                    Debug.LogError("ERROR: data for ANDROID store purchase: '" + toBuy.store_google + "' was NULL.");
                    return;
                }
            }
            else
            {
                Debug.LogError("ERROR: NO data for ANDROID store purchase: '" + toBuy.store_google + "'.");
                return;
            }

            // Passing false selects the plain text label on the buy button, which shows the
            // store's price string instead of a currency icon and number.
            ActivatePopupInapp(
                "lbl_no_" + currencyType + "_title",
                "lbl_no_" + currencyType + "_text",
                toBuy.quantity,
                buyPrice,
                UtilClass.GetCurrencySprite(currencyType),
                () => { BuyCurrency(toBuy); },
                CurrencyType.C2,
                false);
        }
        else
        {
            // Without a price to cover, the popup just offers a button that opens the shop section
            // for that currency.
            ActivatePopup("lbl_no_" + currencyType + "_title", "lbl_no_" + currencyType + "_text", UtilClass.GetCurrencySprite(currencyType), "lbl_get", () => { GotoShop(currencyType); });
        }
    }
    /// <summary>
    /// Returns the smallest coin pack that covers the shortfall, or the largest pack if none does.
    /// For example, with packs of 100, 500 and 1000, a need of 300 gives 500 and a need of 2000
    /// gives 1000. An empty table throws on the final index.
    /// </summary>
    private CoinShopData CoinToBuy(int quantity)
    {
        List<CoinShopData> dataList = CoinShopData.objectList.Values.ToList();
        dataList.Sort((o1, o2) => o1.rew_quantity.CompareTo(o2.rew_quantity));

        for (int i = 0; i < dataList.Count; i++)
            if (dataList[i].rew_quantity >= quantity)
                return dataList[i];

        return dataList[dataList.Count - 1];
    }
    /// <summary>
    /// Same selection as CoinToBuy, ordered by quantity over the credit packs.
    /// </summary>
    private CreditShopData CreditToBuy(int quantity)
    {
        List<CreditShopData> dataList = CreditShopData.objectList.Values.ToList();
        dataList.Sort((o1, o2) => o1.quantity.CompareTo(o2.quantity));

        for (int i = 0; i < dataList.Count; i++)
            if (dataList[i].quantity >= quantity)
                return dataList[i];

        return dataList[dataList.Count - 1];
    }
    /// <summary>
    /// Checks the balance in the pack's cost currency before the purchase call; when short, it
    /// queues another NotEnoughMoney for that currency and the full cost, so a missing-credits
    /// offer can follow a coin offer.
    /// </summary>
    private void BuyCurrency(CoinShopData toBuy)
    {
        if (toBuy.currency_type_cost == CurrencyType.C2)
        {
            if (toBuy.cost <= PlayerData.Instance.curr2)
            {
                CoinShopButtonHandler.CloudeScript(toBuy);
            }
            else
            {
                NotEnoughMoney(CurrencyType.C2, toBuy.cost);
            }
        }
        else if (toBuy.currency_type_cost == CurrencyType.C1)
        {
            if (toBuy.cost <= PlayerData.Instance.curr1)
            {
                CoinShopButtonHandler.CloudeScript(toBuy);
            }
            else
            {
                NotEnoughMoney(CurrencyType.C1, toBuy.cost);
            }
        }
        else
        {
            Debug.LogError("FATAL ERROR: Currency not supported.");
        }
    }
    /// <summary>
    /// The popup shown after purchase is passed as the success callback of
    /// GlobalStoreManager.Purchase; this method does not open it directly.
    /// </summary>
    private void BuyCurrency(CreditShopData toBuy)
    {
        GlobalStoreManager.Purchase(toBuy.store_google, () => { CurrencyButtonHandler.ActivePopUpStoreInApp(toBuy); });
    }
    #endregion

    #region GotoShop
    /// <summary>
    /// Sets ShopHandler.openPosition first and then navigates, mapping C1 to "soft", C2 to "hard"
    /// and any other currency to "top".
    /// </summary>
    public static void GotoShop(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.C1:
                ShopHandler.openPosition = "soft";
                break;
            case CurrencyType.C2:
                ShopHandler.openPosition = "hard";
                break;
            default:
                ShopHandler.openPosition = "top";
                break;
        }

        MenuNavigationManager.Instance.Goto("shop", navPosition.shop);
    }
    #endregion

    #region ActivatePopupInapp
    /// <summary>
    /// Queued like the other layouts, so an offer raised from _NotEnoughMoney waits behind any
    /// popups already queued.
    /// </summary>
    public static void ActivatePopupInapp(string title, string text, int quantity, string btnText, Sprite sprite, Action btnCallback, CurrencyType currency, bool btnWithSprite)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopupInapp(title, text, quantity, btnText, sprite, btnCallback, currency, btnWithSprite); });

        NextPopup();
    }
    private void _ActivatePopupInapp(string title, string text, int quantity, string btnText, Sprite sprite, Action btnCallback, CurrencyType currency, bool btnWithSprite)
    {
        // Title and body are set through loc_Text, unlike the other layouts, which call
        // RefreshText.
        inappTitle.loc_Text = title;
        inappText.loc_Text = text;
        inappBuyQuanity.text = "+ " + quantity;
        inappBuyIcon.sprite = sprite;

        // btnWithSprite picks which label receives btnText and which one is visible; a currency
        // icon shows only in sprite mode and only for C1 or C2, so another currency with sprite
        // mode shows the number with no icon.
        if (btnWithSprite)
        {
            inappBtnCurrText.RefreshText(btnText);
        }
        else
        {
            inappBtnText.RefreshText(btnText);
        }

        inappBtnCurr1.SetActive(btnWithSprite && currency == CurrencyType.C1);
        inappBtnCurr2.SetActive(btnWithSprite && currency == CurrencyType.C2);

        inappBtnCurrText.gameObject.SetActive(btnWithSprite);
        inappBtnText.gameObject.SetActive(!btnWithSprite);

        inappBtn.onClick.RemoveAllListeners();
        // Close is added before the callback, so the offer hides and the queue advances before the
        // purchase starts.
        inappBtn.onClick.AddListener(() => { _CloseBtn(inappPopupObject); });
        inappBtn.onClick.AddListener(() => { btnCallback(); });

        inappBtnClose.onClick.RemoveAllListeners();
        inappBtnClose.onClick.AddListener(() => { CloseInappBtn(); });

        inappPopupObject.SetActive(true);
    }
    /// <summary>
    /// The X button of the offer uses this static wrapper, which closes only the offer popup.
    /// </summary>
    public static void CloseInappBtn()
    {
        Instance._CloseBtn(Instance.inappPopupObject);
    }
    #endregion

    #region ActivatePopupLvlup
    /// <summary>
    /// Queues the level-up popup; only lvl and btnCallback reach the shown UI.
    /// </summary>
    public static void ActivatePopupLvlup(int lvl, string bikeId, Action btnCallback = null)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopupLvlup(lvl, bikeId, btnCallback); });

        NextPopup();
    }
    private void _ActivatePopupLvlup(int lvl, string bikeId, Action btnCallback)
    {
        lvtextNum.text = lvl.ToString();

        // The single button always closes the popup first and then runs the optional callback.
        lvbtn.gameObject.SetActive(true);
        lvbtn.onClick.RemoveAllListeners();
        lvbtn.onClick.AddListener(() => { _CloseBtn(lvpopupObject); });

        if (btnCallback != null)
        {
            lvbtn.onClick.AddListener(() => { btnCallback(); });
        }

        lvpopupObject.SetActive(true);
    }
    #endregion

    #region ActivatePopupPriced
    /// <summary>
    /// Converts the currency to its sprite and the amount to text now, then queues through the
    /// sprite-and-string overload.
    /// </summary>
    public static void ActivatePopupPriced(string title, string text, CurrencyType currency, int quantity, Sprite icon = null, Action btnCallback = null, bool closeBtn = true)
    {
        ActivatePopupPriced(title, text, UtilClass.GetCurrencySprite(currency), quantity.ToString(), icon, btnCallback, closeBtn);
    }
    public static void ActivatePopupPriced(string title, string text, Sprite currencySprite, string quantity, Sprite icon = null, Action btnCallback = null, bool closeBtn = true)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopupPriced(title, text, currencySprite, quantity, icon, btnCallback, closeBtn); });

        NextPopup();
    }
    private void _ActivatePopupPriced(string title, string text, Sprite currencySprite, string quantity, Sprite icon, Action btnCallback, bool closeBtn)
    {
        pricedTitle.RefreshText(title);

        // Only the exact empty string hides the body; any other value is shown through
        // RefreshText.
        if (text == string.Empty)
        {
            pricedText.gameObject.SetActive(false);
        }
        else
        {
            pricedText.gameObject.SetActive(true);
            pricedText.RefreshText(text);
        }

        if (icon == null)
        {
            pricedIcon.gameObject.SetActive(false);
        }
        else
        {
            pricedIcon.gameObject.SetActive(true);
            pricedIcon.sprite = icon;
        }

        pricedBtn.gameObject.SetActive(true);
        // The buy button shows the price string next to currencySprite; the same button both
        // closes the popup and runs the callback.
        pricedBtnCurrText.RefreshText(quantity);
        pricedBtn.onClick.RemoveAllListeners();
        pricedBtn.onClick.AddListener(() => { _CloseBtn(pricedPopupObject); });

        if (btnCallback != null)
        {
            pricedBtn.onClick.AddListener(() => { btnCallback(); });
        }

        pricedBtnCurr1.sprite = currencySprite;

        pricedBtnClose.onClick.RemoveAllListeners();
        pricedBtnClose.onClick.AddListener(() => { _CloseBtn(pricedPopupObject); });
        // closeBtn defaults to true here, unlike the plain and text layouts, so the X shows unless
        // the caller hides it.
        pricedBtnClose.gameObject.SetActive(closeBtn);

        pricedPopupObject.SetActive(true);
    }

    #endregion

    #region ActivatePopupCratePriced
    /// <summary>
    /// Converts the amount to text and queues through the string overload; the currency is passed
    /// on as the value used for the affordability check.
    /// </summary>
    public static void ActivatePopupCratePriced(string title, CurrencyType currency, int quantity, CrateShopData data, Action btnCallback = null, bool closeBtn = true)
    {
        ActivatePopupCratePriced(title, currency, quantity.ToString(), data, btnCallback, closeBtn);
    }
    public static void ActivatePopupCratePriced(string title, CurrencyType currencySprite, string quantity, CrateShopData data, Action btnCallback = null, bool closeBtn = true)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopupCratePriced(title, currencySprite, quantity, data, btnCallback, closeBtn); });

        NextPopup();
    }
    private void _ActivatePopupCratePriced(string title, CurrencyType currencySprite, string quantity, CrateShopData data, Action btnCallback, bool closeBtn)
    {
        // The crate contents come from the drop table entry for data.lootBox, indexed by the
        // player's arena number.
        LootboxDrop lootboxDrop = LootboxDrop.objectList[data.lootBox];
        // The arena number is the text after the first '0' in the arena id; for example "x03"
        // splits into "x" and "3", giving 3, which then indexes lootboxDrop.ld.
        int arenaLevel = int.Parse(PlayerData.Arena.id.Split('0')[1]);


        //objetos e moedas
        crateTitle.text = title;
        crateImage.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, data.icon, true);
        crateCoinText.text = lootboxDrop.ld[arenaLevel].m.ToString();

        // All four rarity rows are switched back on first because an earlier crate may have hidden
        // some of them on this reused object; each row is then hidden again when its count is zero
        // or less.
        crateCommomText.transform.parent.gameObject.SetActive(true);
        crateRareText.transform.parent.gameObject.SetActive(true);
        crateEpicText.transform.parent.gameObject.SetActive(true);
        crateLeggendariText.transform.parent.gameObject.SetActive(true);

        if (lootboxDrop.ld[arenaLevel].c > 0)
        {
            crateCommomText.text = lootboxDrop.ld[arenaLevel].c.ToString();
        }
        else
        {
            crateCommomText.transform.parent.gameObject.SetActive(false);
        }

        if (lootboxDrop.ld[arenaLevel].r > 0)
        {
            crateRareText.text = lootboxDrop.ld[arenaLevel].r.ToString();
        }
        else
        {
            crateRareText.transform.parent.gameObject.SetActive(false);
        }

        if (lootboxDrop.ld[arenaLevel].e > 0)
        {
            crateEpicText.text = lootboxDrop.ld[arenaLevel].e.ToString();
        }
        else
        {
            crateEpicText.transform.parent.gameObject.SetActive(false);
        }

        if (lootboxDrop.ld[arenaLevel].g > 0)
        {
            crateLeggendariText.text = lootboxDrop.ld[arenaLevel].g.ToString();
        }

        else
        {
            crateLeggendariText.transform.parent.gameObject.SetActive(false);
        }


        //preco compra
        crateBtnCurr1.sprite = UtilClass.GetCurrencySprite(data.currencyTypeCost);
        crateBtnCurrText.text = data.cost.ToString();
        if (!PlayerData.HasMoney(currencySprite, int.Parse(quantity)))
        {
            crateBtnCurrText.color = Color.red;
        }
        else
        {
            crateBtnCurrText.color = Color.white;
        }

        //comportamento dos botoes
        crateBtnBuy.gameObject.SetActive(true);
        crateBtnBuy.onClick.RemoveAllListeners();
        // Buy closes the crate popup and then runs the callback; the X closes only, and is hidden
        // when closeBtn is false.
        crateBtnBuy.onClick.AddListener(() => { _CloseBtn(cratePopupObject); });

        if (btnCallback != null)
        {
            crateBtnBuy.onClick.AddListener(() => { btnCallback(); });
        }
        crateBtnClose.onClick.RemoveAllListeners();
        crateBtnClose.onClick.AddListener(() => { _CloseBtn(cratePopupObject); });
        crateBtnClose.gameObject.SetActive(closeBtn);

        cratePopupObject.SetActive(true);
    }

    #endregion

    #region ActivatePopupCardPriced
    /// <summary>
    /// Converts the amount to text and queues through the string overload; cost is shown on the
    /// button, and quantity is shown as the number of cards received.
    /// </summary>
    public static void ActivatePopupCardPriced(string title, CurrencyType currency, string cost, int quantity, Card.BaseData data, Action btnCallback = null, bool closeBtn = true)
    {
        ActivatePopupCardPriced(title, currency, cost, quantity.ToString(), data, btnCallback, closeBtn);
    }
    public static void ActivatePopupCardPriced(string title, CurrencyType currencySprite, string cost, string quantity, Card.BaseData data, Action btnCallback = null, bool closeBtn = true)
    {
        popupsQueue.Enqueue(() => { Instance._ActivatePopupCardPriced(title, currencySprite, cost, quantity, data, btnCallback, closeBtn); });

        NextPopup();
    }

    private void _ActivatePopupCardPriced(string title, CurrencyType currencySprite, string cost, string quantity, Card.BaseData data, Action btnCallback, bool closeBtn)
    {
        // Uses the player's card entry when one exists; otherwise a new Card built from the id
        // supplies the progress figures shown.
        Card card;

        if (Card.objectList.ContainsKey(data.id))
        {
            card = Card.objectList[data.id];
        }
        else
        {
            card = new Card(data.id);
        }

        string cardUpgradableString = string.Empty;
        // Progress is the owned count clamped to the next-level requirement, divided by that
        // requirement. For example, 7 of 10 gives 0.7 and 12 of 10 gives 1; a requirement of zero
        // counts as full.
        float percent = card.QntLvlNext() > 0 ? (float)Mathf.Clamp(card.Qnt(), 0, card.QntLvlNext()) / (float)card.QntLvlNext() : 1;

        // A full bar shows the upgradable label; otherwise owning exactly one card shows the
        // new-card label, and any other count leaves the label empty.
        if (percent >= 1)
        {
            cardUpgradableString = LocalizedString.GetText("lbl_upgradable");
        }
        else if (card.Qnt() == 1)
        {
            cardUpgradableString = LocalizedString.GetText("lbl_new_card");
        }


        //informações da carta
        cardTitle.text = LocalizedString.GetText(card.CardData().lb);
        cardText.text = string.Empty;
        cardImage.sprite = data.Icon() != null ? data.Icon() : null;
        // The type icon is loaded from Resources using the part of the card id before the first
        // underscore.
        cardTypeImage.sprite = Resources.Load<Sprite>("Img/Cards/TypeIcon/" + data.id.Split('_')[0]);
        cardQuantityText.text = "x" + quantity;
        cardBarraFiller.fillAmount = percent;
        cardRarityText.text = UtilClass.GetCardRarity(card.RarityData().id);
        // Shows the same clamped count as the bar, for example "7 / 10", so the numbers never go
        // past the requirement.
        cardLevelNumberText.text = Mathf.Clamp(card.Qnt(), 0, card.QntLvlNext()) + " / " + card.QntLvlNext();
        cardUpgradableText.text = cardUpgradableString;

        //preco compra
        cardBtnCurr1.sprite = UtilClass.GetCurrencySprite(currencySprite);
        cardBtnCurrText.RefreshText(cost);

        //comportamento dos botoes
        cardBtnBuy.gameObject.SetActive(true);
        cardBtnBuy.onClick.RemoveAllListeners();
        // Buy closes the card popup before running the callback; the X only closes it and is shown
        // according to closeBtn.
        cardBtnBuy.onClick.AddListener(() => { _CloseBtn(cardPopupObject); });

        if (btnCallback != null)
        {
            cardBtnBuy.onClick.AddListener(() => { btnCallback(); });
        }

        cardBtnClose.onClick.RemoveAllListeners();
        cardBtnClose.onClick.AddListener(() => { _CloseBtn(cardPopupObject); });
        cardBtnClose.gameObject.SetActive(closeBtn);

        cardPopupObject.SetActive(true);
    }

    #endregion
}

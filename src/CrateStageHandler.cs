/*
 * Plays the crate-opening sequence. SetCrate, or the static SetCrateOpen, turns each reward into a
 * queued action, hides the listed UI and schedules the first NextCard. Each later NextCard comes
 * from a mouse click in Update once the crate is open; it dequeues one action, which shows a card
 * through ShowCard and fills the info panel in SetInfo, where a coroutine counts the owned number
 * up. When the queue is empty, NextCard restores the UI, refreshes money, runs the caller's
 * callback and raises OnEventPanelClose. Opening a crate also stores a counter in PlayerPrefs that
 * unlocks achievements at set thresholds.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using System;
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;

public class CrateStageHandler : MonoBehaviour
{
    public static CrateStageHandler instance;
    
    // actions queue
    private static Queue<System.Action> actionQueue = new Queue<System.Action>();
    public static bool ActionEnqued
    {
        get { return (actionQueue.Count > 0); }
    }

    [Header("TO HIDE")]
    public List<GameObject> toHideList;

    [Header("References")]
    public Transform crateHolder;
    public CardBuilder card;           
    public Animation cardAnimation;
    public GameObject backGround;
    public GameObject cardInfoCanvas;
    public GameObject crate;
    public Image crateMaterial_01;
    public Image crateMaterial_02;

    [Header("Info")]
    public Text title;
    public Text rarity;
    public Text type;
    public Text info;
    public Text footer;
    public Image barFiller;
    
    public Image iconSx;
    public Text cardLeft;
    public LootBoxController lootBoxController;

    public UITextLocalized infoText;
    public Animation infoTextAnim;

    private string id;
    /// <summary>
    /// The first NextCard sets this to true, and it goes back to false when the queue runs out;
    /// Update only lets clicks advance cards while it is true.
    /// </summary>
    private bool crateOpen = false;
    private Dictionary<string, int> rewardsList = new Dictionary<string, int> ();
    
    private string lblTitle = "";
    private string lblType = "";
    private string lblLevel = "";
    private string lblInfo = "";
    private string lblfooter = "";
    /// <summary>
    /// Holds the localization key of the banner for the card shown last; NextCard checks it to
    /// slide that banner out before showing the next card.
    /// </summary>
    private string lblCardInfo = "";

    private float fillAmmount = 0;
    private Sprite sprIconSX;

    /// <summary>
    /// Starting from a logging delegate lets NextCard raise the event with no subscribers without a
    /// null check.
    /// </summary>
    public static event Action OnEventPanelClose = delegate {
        Debug.Log("[CRATE STAGE HANDLER] OnPanelClose event.");
    };

    private Action CallBack;


    /// <summary>
    /// SetCrateOpen goes through the most recently enabled instance, so one must be enabled before
    /// it is called.
    /// </summary>
    void OnEnable()
    {
        instance = this;
    }

    void Update()
    {
        // Clicks before the timed first NextCard are ignored, because crateOpen is still false
        // then.
        if (Input.GetMouseButtonDown(0) && crateOpen == true)
        {
            NextCard();

        }

        cardLeft.text = actionQueue.Count.ToString();
    }

    /// <summary>
    /// Static entry point that forwards to SetCrate on the enabled instance.
    /// </summary>
    public static void SetCrateOpen(string _id, Dictionary<string, int> rewardsCards, int[] cardsMax, System.Action callBack)
    {
        instance.SetCrate(_id, rewardsCards, cardsMax, callBack);
    }

    public void SetCrate(string _id, Dictionary<string, int> rewardsCards, int[] cardsMax, System.Action callBack)
    {
        CallBack = callBack;

        backGround.SetActive(true);
        id = _id;
        rewardsList = new Dictionary<string, int>(rewardsCards);

        crateMaterial_01.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, _id);
        crateMaterial_02.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, _id + "_Open");

        crate.SetActive(true);
        cardAnimation.Stop();
        card.transform.localScale = new Vector3(0f, 0f, 0f);

        // Add Contents to Queue
        int it = 0;

        // cardsMax is indexed by each pair's position in the dictionary's enumeration, so it needs
        // at least one entry per reward, in that order; a value above zero shows that card as
        // maxed.
        foreach (var kv in rewardsCards)
        {
            // Copying the counter gives each lambda its own index; capturing it directly would
            // leave every action reading the final count, one past the last index.
            int iterator = it;
            actionQueue.Enqueue(() => {
                ShowCard(kv.Key, kv.Value, cardsMax[iterator] > 0 ? true : false);
            });
            it++;
        }

        Hide(false);
        
        // The first card appears 1.5 seconds later, through the timed NextCard.
        OpenCarte();

        // stats
        UpdateStats("openCrates", PlayerData.openCrates + 1);

    }

    private void ShowCard(string iDCArd, int quantity, bool maxed)
    {
        Debug.Log("[CRATE STAGE HANDLER] Show card " + iDCArd + " x" + quantity + (maxed ? " is maxed." : "."));
        card.Init(iDCArd, quantity, maxed);
        cardAnimation.Play();
        
        SetInfo(iDCArd, quantity, maxed);
    }

    IEnumerator incrementNumber;

    private void SetInfo(string iDCArd,int quantity, bool maxed)
    {
        
        // There are three cases. A maxed card is shown as coins, with the coin balance and no
        // count-up. The ids C1, C2 and BO are currency rewards, counted up from the current
        // balance. Any other id is a regular card with level progress.
        if (maxed)
        {
            lblTitle = LocalizedString.GetText("lbl_coins");
            lblType = LocalizedString.GetText("lbl_resource_card");
            lblLevel = LocalizedString.GetText("lbl_your_coins");
            lblInfo = PlayerData.Instance.curr1.ToString();
            lblfooter = string.Empty;
            lblCardInfo = "lbl_card_maxed";
            fillAmmount = 0;
            sprIconSX = null;

            // A count-up still running from the previous card would overwrite this card's info.
            if (incrementNumber != null)
            {
                StopCoroutine(incrementNumber);
            }
        }
        else if (iDCArd == "C1" || iDCArd == "C2" || iDCArd == "BO")
        {
            lblCardInfo = string.Empty;
            lblTitle = LocalizedString.GetText(iDCArd);
            lblType = LocalizedString.GetText("lbl_resource_card");
            lblLevel = string.Empty;
            lblfooter = LocalizedString.GetText(iDCArd + "_your");

            if (iDCArd == "C1")
            {
                lblInfo = PlayerData.Instance.curr1.ToString();
            }
            else if (iDCArd == "C2")
            {
                lblInfo = PlayerData.Instance.curr2.ToString();
            }
            else if (iDCArd == "BO")
            {
                lblInfo = PlayerData.Instance.bo.ToString ();
            }

            sprIconSX = UtilClass.GetCurrencySprite(UtilClass.GetCurrencyTypeFromString(iDCArd));
            
            if (incrementNumber != null)
            {
                StopCoroutine(incrementNumber);
            }
            // A nextLevel of 0 makes the count-up show plain numbers over a full bar; a balance of
            // 100 with quantity 3 shows 101, 102 and then 103.
            incrementNumber = IncremetNumber(int.Parse(lblInfo), quantity, 0, true);
            StartCoroutine(incrementNumber);
            
        }
        else // standard card
        {
            //basedata of the card
            var canvasBaseData = Card.Data.objectList[iDCArd];

            // card
            Card canvasCard;
            if (Card.objectList.ContainsKey(iDCArd))
            {
                canvasCard = Card.objectList[iDCArd];
            }
            else
            {
                canvasCard = new Card(iDCArd);
            }
            
            // The owned count already includes the received copies, so exactly 1 means this is the
            // only copy, which triggers the new-card banner.
            lblCardInfo = canvasCard.Qnt() == 1 ? "lbl_new_card" : string.Empty;
            lblTitle = LocalizedString.GetText(canvasCard.CardData().lb);
            // The type key is "lbl_" plus the card id up to its first underscore, so an id "he_05"
            // gives "lbl_he".
            lblType = LocalizedString.GetText("lbl_" + canvasCard.CardData().id.Split('_')[0]);
            lblLevel = string.Empty;
            lblInfo = string.Empty;
            // The info text and fill below clamp the owned count to the next-level requirement: 12
            // owned with 10 needed gives "10 / 10" and a full bar, while a requirement of 0 leaves
            // the text empty and the bar full. The footer prefers complete, then upgradable, then
            // new card.
            lblfooter = string.Empty;

            //information
            if(canvasCard.QntLvlNext() > 0)
                lblInfo = Mathf.Clamp(canvasCard.Qnt(), 0, canvasCard.QntLvlNext()) + " / " + canvasCard.QntLvlNext();

            // filling
            fillAmmount = canvasCard.QntLvlNext() > 0 ? (float)Mathf.Clamp(canvasCard.Qnt(), 0, canvasCard.QntLvlNext()) / (float)canvasCard.QntLvlNext() : 1 ;

            // description
            if (canvasCard.LvlCur() >= canvasCard.LvlMax()) lblfooter = LocalizedString.GetText("lbl_card_complete");
            else if (canvasCard.Qnt() >= canvasCard.QntLvlNext()) lblfooter = LocalizedString.GetText("lbl_upgradable");
            else if (canvasCard.Qnt() == 1) lblfooter = LocalizedString.GetText("lbl_new_card");

            //icon
            sprIconSX = Resources.Load<Sprite>("Img/Cards/TypeIcon/" + canvasBaseData.i.Split('_')[0]);

            //START INCREMENT ANIMAZION

            if (incrementNumber != null)
            {
                StopCoroutine(incrementNumber);
            }
            // The owned count already includes these copies, so the count-up starts at the first of them.
            incrementNumber = IncremetNumber(canvasCard.Qnt() - quantity + 1, quantity, canvasCard.QntLvlNext(), false);
            // With 5 owned after receiving 3, toward a requirement of 10, the count-up starts at 3
            // and shows 3 / 10, 4 / 10, then 5 / 10.
            StartCoroutine(incrementNumber);
            
        }
        
        // write info to canvas
        title.text = lblType.ToUpper();
        type.text = lblTitle.ToLowerInvariant();
        rarity.text = lblLevel;
        
        info.text = lblInfo;       
        footer.text = lblfooter;

        //Image Axis Filling

        barFiller.gameObject.SetActive(true);
        // Both are switched on for every card; the icon is switched off again below when no sprite
        // was chosen, as happens for maxed cards.
        iconSx.gameObject.SetActive(true);

        barFiller.fillAmount = fillAmmount;
        if(sprIconSX != null) { 
            iconSx.sprite = sprIconSX;
        }else
        {
            iconSx.gameObject.SetActive(false);
        }

        cardInfoCanvas.SetActive(true);

        // A non-empty key slides the banner in; NextCard slides it out again before the next card
        // is shown.
        if(lblCardInfo != string.Empty)
        {
            //Play Animation
            infoText.loc_Text = lblCardInfo;
            infoText.RefreshText();
            infoTextAnim.Play("FullRighIn");
        }
    }

    /// <summary>
    /// Passing false deactivates every object in the list, and passing true reactivates them all.
    /// </summary>
    private void Hide(bool hide)
    {
        for (int i = 0; i < toHideList.Count; i++)
        {
            toHideList[i].SetActive(hide);
        }
    }

    public void OpenCarte()
    {
        // Invoke looks the method up by its string name, so the name must match NextCard.
        Invoke("NextCard", 1.5f);
    }

    public void NextCard()
    {
        // Only the first call plays the open sound and marks the crate open.
        if (!crateOpen)
        {
            AudioManager.playEffect("Open_crate");
            crateOpen = true;
        }

        //Play Animation
        if (lblCardInfo != string.Empty)
        {
            infoTextAnim.Play("FullLeftOut");
        }
        
        // Rewinding resets the card animation before the next dequeued card plays it.
        cardAnimation.Rewind();
        
        // particle visual effect activation
        lootBoxController.CrateClick();

        if (actionQueue.Count > 0)
        {
            AudioManager.playEffect("Flip_card");
            
            // The dequeued action calls ShowCard for the next reward.
            actionQueue.Dequeue().Invoke();
        }
        else
        {
            // With the queue empty the sequence ends: the hidden UI comes back and crateOpen is
            // cleared, so clicks stop advancing.
            lootBoxController.ClearVfxAgain();
            lootBoxController.SetupVfx();
            backGround.SetActive(false);
            cardInfoCanvas.SetActive(false);
            Hide(true);
            crateOpen = false;
            
            // Money is refreshed only when no other lootbox GUI is still open.
            if (LootboxHandler.openLootboxesGUI.Count == 0)
            {
                // Wake up
                PlayerData.updateMoney(); 
            }

            // Setup Panel CallBack
            
            if(CallBack != null)
            {
                // CallBack holds the value passed to the last SetCrate call.
                CallBack();
            }

            // Wake up to refresh any panel dependant
            OnEventPanelClose();
        }

    }

    /// <summary>
    /// Runs Quantity steps, one wait each, updating the info text on every step. With nextLevel
    /// above zero, the bar shows current / nextLevel before each increment; with nextLevel 0, the
    /// value is incremented before it is shown and the bar stays full.
    /// </summary>
    IEnumerator IncremetNumber(int current, int Quantity, int nextLevel = 0, bool isCurrency = false)
    {
        int TempInt = current;
        while (Quantity > 0)
        {
            barFiller.fillAmount = nextLevel > 0 ? (float)current / (float)nextLevel : 1;

            if (!isCurrency && fillAmmount >= 1f)
            {
                lblfooter = LocalizedString.GetText("lbl_upgradable");
            }

            // Clamp level and set label
            if (nextLevel != 0)
            {
                lblInfo = current + " / " + nextLevel;
                current += 1;
            }
            else
            {
                current += 1;
                lblInfo = current.ToString();
            }

            Quantity -= 1;
            info.text = lblInfo;

            yield return CoroutineOptimization.WaitSeconds01;
        }

        // Clearing the handle marks that no count-up is running when SetInfo next checks it.
        incrementNumber = null;
    }

    /// <summary>
    /// Stores value under the stat key, then unlocks each achievement once, using an achi_
    /// PlayerPrefs flag to skip it on later calls. The crate thresholds only apply to openCrates.
    /// </summary>
    void UpdateStats(string stats, int value)
    {
        PlayerPrefs.SetInt(stats, value);

        // OPEN CRATE

        if (stats == "openCrates" 
            && value > 0 
            && PlayerPrefs.GetInt("achi_0", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_0");
            PlayerPrefs.SetInt("achi_0", 1);
        }

        // For example, a value of 25 unlocks achi_0 and achi_1 if neither is flagged yet, while
        // achi_2 waits until the value reaches 100.
        if (stats == "openCrates"
            && value > 24
            && PlayerPrefs.GetInt("achi_1", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_1");
            PlayerPrefs.SetInt("achi_1", 1);
        }

        if (stats == "openCrates"
            && value > 99
            && PlayerPrefs.GetInt("achi_2", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_2");
            PlayerPrefs.SetInt("achi_2", 1);
        }

        // UNLOCK CARDS

        if (PlayerData.TotalCardsUnlocked > 9
            && PlayerPrefs.GetInt("achi_9", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_9");
            PlayerPrefs.SetInt("achi_9", 1);
        }

        // These card-count checks read PlayerData.TotalCardsUnlocked rather than value, so any
        // stat update can award them once the total passes 9, 49 or 149.
        if (PlayerData.TotalCardsUnlocked > 49
            && PlayerPrefs.GetInt("achi_10", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_10");
            PlayerPrefs.SetInt("achi_10", 1);
        }

        if (PlayerData.TotalCardsUnlocked > 149
            && PlayerPrefs.GetInt("achi_11", 0) == 0)
        {
            GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_11");
            PlayerPrefs.SetInt("achi_11", 1);
        }
    }

}

using AssetBundles;
using SA.iOS.StoreKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads bought bundles from PlayFab, lists the eligible ones and pages through them in the bundle
/// panel.
/// </summary>
public class BundlePackHandler : MonoBehaviour
{
    static TimeSpan bundlePopups;

    #region Enums
    #endregion

    #region Variables
    public static BundlePackHandler Instance;

    // Persistent data
    public static Dictionary<int, BundlePack> packs;
    public List<int> packIds = new List<int>(); // ID's of packs that are eligible to show
    public List<int> packsBought = new List<int>(); // ID's of packs that got already bought

    [Header("PREFABS")]
    [SerializeField]
    GameObject background; // Background image that darkens out the currently opened section
    [SerializeField]
    GameObject itemPrefab;

    [Header("GUI")]
    [SerializeField]
    GameObject panel;

    [SerializeField]
    Button btnPrev;
    [SerializeField]
    Button btnNext;

    [SerializeField]
    BundlePackContainer bundlePackGUI;

    [Header("SPRITES")]
    [SerializeField]
    Sprite buttonNormal;
    [SerializeField]
    Sprite buttonHighlited;

    public int curPackIdIndex = 0;
    static Action<string> jh;
    #endregion


    #region Properties
    /// <summary>
    /// Throws if Init has not set Instance yet.
    /// </summary>
    public static bool BundlesAvailable { get { return Instance.packIds.Count > 0; } }
    public BundlePack CurrentPack { get { return BundlesAvailable ? packs[packIds[curPackIdIndex]] : null; } }
    #endregion

    #region Operations
    /// <summary>
    /// Entries in the saved data are split by '#'; an entry with '!' marks an opened bundle, any
    /// other is the ID of a bought one.
    /// </summary>
    public static void Init( BundlePackHandler starterPackHandler)
    {
        Instance = starterPackHandler;
        PlayfabManager.LoadUserData("bundlepacks_bought", (string data) =>
        {
            Debug.Log("[BUNLE PACK HANDLER] Got user data 'bundlepacks_bought':\n" + data);
            if (!string.IsNullOrEmpty(data))
            {
                string[] packDataAsArray = data.Split('#');

                for (int i = 0; i < packDataAsArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(packDataAsArray[i]))
                    {
                        if (packDataAsArray[i].Contains("!"))
                        {
                            // Day this bundle was opened
                            PlayfabManager.BundleOpen(packs[int.Parse(packDataAsArray[i].Replace("!", ""))], data);
                        }
                        else
                        {
                            // ID of bundle that was fully unlocked
                            Instance.packsBought.Add(int.Parse(packDataAsArray[i]));
                        }
                    }
                }
            }
            Instance.Init_();

            // The popup opens on its own at most once every two hours, outside the tutorial, and
            // only when a pack is eligible.
            if ( !TutorialManager.Tutorial &&
                    Instance.packIds.Count > 0 &&
                    (DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString("bundles_popup", DateTime.MinValue.ToString()))).TotalHours > 2 )
            {      
                PlayerPrefs.SetString("bundles_popup",  DateTime.UtcNow.ToString());                  
                MainMenuHandler.instance.GotoBundles( );
            }    
        });
    }

    public static void BundlePackRequest()
    {
      
    }

    /// <summary>
    /// Any listed pack that is no longer eligible reloads everything from PlayFab and redraws the
    /// panel.
    /// </summary>
    public static void CheckBundlesAvailability()
    {
        for (int i = 0; i < Instance.packIds.Count; i++)
        {
            if (!BundlePackHandler.packs[Instance.packIds[i]].Eligible)
            {
                BundlePackHandler.Init(BundlePackHandler.Instance);
                BundlePackHandler.SetBundleGUI(BundlePackHandler.Instance.bundlePackGUI, BundlePackHandler.Instance.CurrentPack);
            }
        }
    }

    void Awake()
    {
        if (!panel)
            panel = gameObject;
    }

    void OnEnable()
    {
        SetPNButtons();
        SetBundleGUI(bundlePackGUI, CurrentPack);
    }

    /// <summary>
    /// Rebuilds the visible list: a pack shows if eligible and either repeatable or not bought yet.
    /// </summary>
    void Init_()
    {
        packIds = new List<int>();
        curPackIdIndex = 0;
        foreach (KeyValuePair<int, BundlePack> pack in packs)
        {
            Debug.Log("[BUNDLE PACK HANDLER] Bundle '" + pack.Key + "' is " + (pack.Value.Eligible && !packIds.Contains(pack.Key) &&
                        (pack.Value.repeatable || !packsBought.Contains(pack.Key)) ? "available" : "not available") + 
                        " because:\nEligible = " + pack.Value.Eligible + 
                        "\nIs not already listed = " + (!packIds.Contains(pack.Key)) + 
                        "\nIs repeatable or not bought = " + (pack.Value.repeatable || !packsBought.Contains(pack.Key)) + "\n");

            // Add to visible IDs if not already bought and in time frame
            if ( pack.Value.Eligible && !packIds.Contains(pack.Key) &&
                    (pack.Value.repeatable || !packsBought.Contains(pack.Key)) )
            {
                packIds.Add(pack.Key);
            }
        }
        Debug.Log("[BUNDLE PACK HANDLER] Found " + packIds.Count + " eligible packs.");

        // Subscribe events
        btnPrev.onClick.RemoveListener(BtnPrev);
        btnNext.onClick.RemoveListener(BtnNext);
        btnPrev.onClick.AddListener(BtnPrev);
        btnNext.onClick.AddListener(BtnNext);
    }

    public static void SetBundleGUI(BundlePackContainer bundlePackContainer, BundlePack bundle)
    {
        bundlePackContainer.itemContainer.transform.DestroyChilds();
        bundlePackContainer.title.text = LocalizedString.GetText(bundle.lbl_name).ToUpper();
        string bundleprice = LocalizedString.GetText(bundle.lbl_name);
        // Without a store price for the Google ID, the button shows the bundle's localized name.
        if ( bundle.storegoogle != string.Empty && GlobalStoreManager.storePriceList.ContainsKey(bundle.storegoogle))
        {
            bundleprice = GlobalStoreManager.storePriceList[bundle.storegoogle];
        }
        bundlePackContainer.btnBuyText.text = bundleprice;

        bundle.itemsGui = new List<BundlePackItem>();
        string test = "[BUNDLE PACK HANDER] Setting rewards panel for bundle " + bundle.id;
        for (int i = 0; i < bundle.itemsReward.Count; i++)
        {
            test += "\nreward '" + bundle.itemsReward[i].c + "' with data '" + bundle.itemsReward[i].d + "'";
            if (LootboxData.objectList.ContainsKey(bundle.itemsReward[i].c))
            {
                GameObject item = Instance.itemPrefab.InstantiateAsChild(bundlePackContainer.itemContainer.transform);
                BundlePackItem bundlePackItem = item.GetComponent<BundlePackItem>();
                bundlePackItem.Set (AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, bundle.itemsReward[i].i, true),
                                 false, bundle.itemsReward[i].d);

                bundle.itemsGui.Add(bundlePackItem);
            }
            else
            {
                // Non-lootbox rewards with quantity zero are not shown; d must parse as an integer
                // or this throws.
                if (int.Parse(bundle.itemsReward[i].d) != 0)
                {
                    GameObject item = Instance.itemPrefab.InstantiateAsChild(bundlePackContainer.itemContainer.transform);
                    BundlePackItem bundlePackItem = item.GetComponent<BundlePackItem>();
                    bundlePackItem.Set(AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, bundle.itemsReward[i].i, true),
                                 true, "+" + bundle.itemsReward[i].d);
                    bundle.itemsGui.Add(bundlePackItem);
                }
            }
        }

        Debug.Log(test);
        bundle.checkd = true;
        // Old listeners are cleared so the button buys only the bundle shown now.
        bundlePackContainer.btnBuy.onClick.RemoveAllListeners();
        bundlePackContainer.btnBuy.onClick.AddListener(() => Buy (bundle));
    }
    #endregion


    #region Events
    void SetPNButtons()
    {
        background.SetActive(true);
        btnPrev.gameObject.SetActive(curPackIdIndex > 0);
        btnNext.gameObject.SetActive(curPackIdIndex < packIds.Count - 1);
    }

    // Button functions
    public void BtnPrev()
    {
        // Change index
        curPackIdIndex = Mathf.Clamp(curPackIdIndex - 1, 0, packIds.Count - 1);

        SetPNButtons();
        SetBundleGUI(bundlePackGUI, CurrentPack);
    }

    public void BtnNext()
    {
        // Change index
        curPackIdIndex = Mathf.Clamp(curPackIdIndex + 1, 0, packIds.Count - 1);

        SetPNButtons();
        SetBundleGUI(bundlePackGUI, CurrentPack);
    }

    public void Close()
    {
        MenuNavigationManager.Instance.BackToMainMenu();
    }

    /// <summary>
    /// The PlayFab grant runs only from the store's success callback.
    /// </summary>
    public static void Buy(BundlePack bundle)
    {
        GlobalStoreManager.Purchase(bundle.storegoogle, () =>
        {
            PlayfabManager.BundleBuy(bundle);
        });
    }

#endregion

}

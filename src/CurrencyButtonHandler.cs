/*
 * Fills one credit-shop button from a CreditShopData and wires it to a store purchase. After a
 * successful purchase it logs a Firebase purchase event and shows a reward popup; the popup's
 * collect action ends the loading state and refreshes money.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;


using Firebase.Analytics;

public class CurrencyButtonHandler : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Text numberItem;
    public Image numberItemIcon;
    public Text costItem;
    public Image costItemIcon;
    public Button button;

    private CreditShopData data;

    public void SetPrefab(CreditShopData _data)
    {
        data = _data;
        float realPrice = 0;
        string stringPrice = string.Empty;

        // google bought
        if (data.store_google != string.Empty && AndroidStoreManager.storePriceList.ContainsKey(data.store_google))
        {
            // The price string comes from the Android store price list only when the entry has a
            // Google store id that the list contains; otherwise the cost label stays empty.
            stringPrice = AndroidStoreManager.storePriceList[data.store_google];
            realPrice = AndroidStoreManager.storePriceOnlyList[data.store_google];
        }

        icon.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, _data.icon);
        costItem.text = stringPrice;
        numberItem.text = _data.quantity.ToString();

        numberItemIcon.sprite = UtilClass.GetCurrencySprite(_data.currency_type);

        SetBuyButton();
    }

    public void SetBuyButton()
    {
        // Clearing the listeners first keeps a single purchase listener when the same button is
        // set up again.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate ()
        {
            
            GlobalStoreManager.Purchase(data.store_google, () => {
                ActivePopUpStoreInApp(data);
            });

        });
    }

    public static void ActivePopUpStoreInApp(CreditShopData csd)
    {
        Parameter[] story_open = {
          new Parameter(FirebaseAnalytics.ParameterItemId, csd.id)
        };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, story_open);

        PopUpHandler.ActivatePopup("lbl_congratulation", "+" + csd.quantity, AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, csd.icon), "lbl_collect", () => CollectResult());
    }

    /// <summary>
    /// Runs from the popup's collect button once the purchase is done.
    /// </summary>
    public static void CollectResult()
    {
        LoadingManager.Set(false);
        PlayerData.updateMoney();
    }

}

/*
 * Shows one coin-shop offer and buys it through a PlayFab virtual-currency purchase. SetPrefab
 * fills the icon, cost and reward from the offer and keeps the offer for BuyClick. BuyClick checks
 * the local balance of the cost currency before calling CloudeScript. The result goes to
 * PurchaseOK or PurchaseFailed; both hide the loading overlay and show a popup whose button
 * refreshes the player's money through closePopUp.
 */
using AssetBundles;
using Firebase.Analytics;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
public class CoinShopButtonHandler : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Text numberItem;
    public Image numberItemIcon;
    public Text costItem;
    public Image costItemIcon;
    private CoinShopData data;
    public void SetPrefab(CoinShopData _data)
    {
        data = _data;
        icon.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, _data.icon, true);
        costItem.text = _data.cost.ToString();
        costItemIcon.sprite = UtilClass.GetCurrencySprite(_data.currency_type_cost);
        numberItem.text = _data.rew_quantity.ToString();
        numberItemIcon.sprite = UtilClass.GetCurrencySprite(_data.currency_type_rew);
    }

    public static void CloudeScript(CoinShopData data)
    {
        LoadingManager.Set(true);
        var request = new PurchaseItemRequest
        {
            ItemId = "coin_shop_bundle_" + data.id,
            Price = data.cost,
            VirtualCurrency = data.currency_type_cost.ToString(),
        };
        // The item id is the offer id with coin_shop_bundle_ in front, e.g. offer 3 buys
        // coin_shop_bundle_3, paid in the currency named by the cost type.
        PlayFabClientAPI.PurchaseItem(request, res => PurchaseOK(res, data), PurchaseFailed);
    }
    public static void closePopUp()
    {
        PlayerData.updateMoney();
    }
    public void BuyClick()
    {
        // Only C1 and C2 costs are handled; an offer priced in any other currency does nothing on
        // click.
        if (data.currency_type_cost == CurrencyType.C2)
        {
            if (data.cost <= PlayerData.Instance.curr2)
            {
                CloudeScript(data);
            }
            else
            {
                PopUpHandler.NotEnoughMoney(CurrencyType.C2, data.cost);
            }
        }
        else if (data.currency_type_cost == CurrencyType.C1)
        {
            if (data.cost <= PlayerData.Instance.curr1)
            {
                CloudeScript(data);
            }
            else
            {
                PopUpHandler.NotEnoughMoney(CurrencyType.C1, data.cost);
            }
        }
    }

    public static void PurchaseOK(PurchaseItemResult res, CoinShopData data)
    {
        Parameter[] param = {
            new Parameter(FirebaseAnalytics.ParameterItemId, data.id)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, param);
        LoadingManager.Set(false);
        PopUpHandler.ActivatePopup("lbl_congratulation", "+ " + data.rew_quantity.ToString(), AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, data.icon, true), "lbl_ok", closePopUp, string.Empty);
    }
    public static void PurchaseFailed(PlayFabError err)
    {
        LoadingManager.Set(false);
        // The message key is built from the HTTP status, e.g. err_400.
        PopUpHandler.ActivatePopup("lbl_errcrate_text", "err_" + err.HttpCode, null, "lbl_ok", closePopUp, string.Empty);
    }
}

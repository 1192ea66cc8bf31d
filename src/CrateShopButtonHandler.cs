/*
 * Shows one crate offer and buys it through the PlayFab cloud script BuyCrate. SetPrefab fills the
 * name, price and current arena from the offer. BuyClick opens a priced confirmation popup whose
 * confirm action runs CloudeScript. CloudeScript checks the balance again and calls the server. It
 * then refreshes the inventory and offers to open the bought crate's lootbox through OpenCrate.
 */
using AssetBundles;
using Firebase.Analytics;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class CrateShopButtonHandler : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Text numberItemName;
    public Text costItem;
    public Image costItemIcon;
    public Text arenaText;

    private CrateShopData data;

    public void SetPrefab(CrateShopData _data)
    {
        data = _data;
        icon.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, _data.icon, true);
        costItem.text = _data.cost.ToString();
        costItemIcon.sprite = UtilClass.GetCurrencySprite(_data.currencyTypeCost);
        numberItemName.text = LocalizedString.GetText(_data.name);
        arenaText.text = LocalizedString.GetText(PlayerData.Arena.name);
    }

    void CloudeScript()
    {
        // The balance is checked when the purchase is confirmed, not when the popup opens.
        if (PlayerData.HasMoney(data.currencyTypeCost, data.cost))
        {
            LoadingManager.Set(true);
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "BuyCrate",
                FunctionParameter = new { crateId = data.id },
                RevisionSelection = CloudScriptRevisionOption.Latest
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result => {
                result.LogResultLogs("[BUY CRATES]");
                // The function result is read as a JSON array whose first element is an object
                // with a response field; only the exact text True counts as success.
                var jsonObj = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonArray>(result.FunctionResult.ToString());
                var jsonResult = jsonObj[0] as PlayFab.Json.JsonObject;
                bool IsSuccess = jsonResult.KeyToString("response") == "True" ? true : false;
                string[] items = jsonResult.KeyToStringArray("loot");
                Debug.Log("LOL: " + IsSuccess);
                // The inventory is refreshed for every returned result, successful or not, before
                // the loading overlay is hidden.
                PlayerData.updateInventory();
                LoadingManager.Set(false);
                if (IsSuccess)
                {
                    PopUpHandler.ActivatePopup("lbl_congratulation", LocalizedString.GetText(data.name), icon.sprite, LocalizedString.GetText("lbl_open_crate_new"),
                        () =>
                        {
                            // Opening waits for the player to press the popup button and uses the
                            // crate's lootbox id, not the crate id.
                            OpenCrate(data.lootBox);
                        }, string.Empty);
                    Parameter[] param = {
                        new Parameter(FirebaseAnalytics.ParameterItemId, data.id)
                    };
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, param);
                }
                else
                {
                    PopUpHandler.ActivatePopup("lbl_errcrate_title ", "lbl_errcrate_text", null, "lbl_errcrate_btn", null, "");
                }
            }, error =>
            {
                // A failed call only hides the overlay and logs; no popup is shown.
                LoadingManager.Set(false);
                Debug.Log("Error calling BuyCrate in Cloud Script:\n" + error.ErrorMessage);
            });
        }
        else
        {
            PopUpHandler.NotEnoughMoney(data.currencyTypeCost, data.cost);
        }
    }

    public void BuyClick()
    {
        PopUpHandler.ActivatePopupCratePriced(LocalizedString.GetText(data.name), data.currencyTypeCost, data.cost, data, () => CloudeScript(), true);
    }

    public void OpenCrate(string lootboxId)
    {
        LootboxHandler.OpenLootbox(lootboxId, LootboxHandler.Loot(lootboxId));
    }
}

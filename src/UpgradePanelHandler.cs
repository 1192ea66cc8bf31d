using UnityEngine;
using UnityEngine.UI;
using System;

public class UpgradePanelHandler : MonoBehaviour {

    [Serializable]
    class BtnInfo {
        public Button button;
        public UITextLocalized title;
        public Image icon;
        public Text lvl;
        public Image bar;
        public Text quantity;

        public void Set(UpgradePanelHandler pnl, Card card) {
            // Old listeners are removed so that repeated Set calls do not stack upgrade handlers
            // on one button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                pnl.UpgradeCard(card);
            });
            button.interactable = card.Qnt() >= card.QntLvlNext();
            title.RefreshText(card.Lbl());
            lvl.text = card.LvlCurDisplay().ToString();
            icon.sprite = card.Icon();
            // The fill is owned over needed, so 3 of 6 cards gives 0.5; values above 1 are clamped
            // by the Image.
            bar.fillAmount = (float)card.Qnt() / card.QntLvlNext();
            quantity.text = card.Qnt() + " / " + card.QntLvlNext();
        }
    }

    [SerializeField]
    BtnInfo btnSpd,btnAcc,btnHnd,btnGrp;

    void Start() {
        GuiRefresh();
    }

    void GuiRefresh() {
    }

    void UpgradeCard(Card card) {
        // Coins are checked against the card's first value, but nothing here deducts them; only
        // v[1] is incremented and saved.
        if (PlayerData.OwnedMoney(CurrencyType.C1) >= card.ValueFloat(0)) {
            LoadingManager.Set(true);
            Debug.LogError("UPGRADE BIKE STAT");
            card.v[1]++;
            PlayfabManager.SavePlayerdataCards(() => {
                LoadingManager.Set(false);
                GuiRefresh();
            });
        } else {
            Debug.LogError("NO MONEY UPGRADE BIKE STAT");
        }
    }


}

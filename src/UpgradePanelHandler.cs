/*
 * Shows upgrade buttons for the four equipped bike cards and levels them up. GuiRefresh fills each
 * button from the card equipped in its slot. A press checks that the player can pay the next
 * level's cost, spends it, raises the card level, saves the cards to PlayFab and refreshes the
 * buttons.
 */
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
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                pnl.UpgradeCard(card);
            });
            // The button turns on only once the card count reaches what the next level needs. The
            // bar shows the same ratio, so 6 of 10 gives 0.6.
            button.interactable = card.Qnt() >= card.QntLvlNext();
            title.RefreshText(card.Lbl());
            lvl.text = card.LvlCurDisplay().ToString();
            icon.sprite = card.Icon();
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
        btnSpd.Set(this, Card.GetCard(PlayerData.Instance.cardsEquip[Card.Data.idChas]));
        btnAcc.Set(this, Card.GetCard(PlayerData.Instance.cardsEquip[Card.Data.idExau]));
        btnHnd.Set(this, Card.GetCard(PlayerData.Instance.cardsEquip[Card.Data.idHBar]));
        btnGrp.Set(this, Card.GetCard(PlayerData.Instance.cardsEquip[Card.Data.idSeat]));
    }

    void UpgradeCard(Card card) {
        // Cost and currency are read for the level after the current one, matching what
        // UseCurrency charges below.
        if (PlayerData.HasMoney(card.RarityData().LvlCostCurrency(card.Lvl() + 1), card.RarityData().LvlCost(card.Lvl() + 1))) {
            LoadingManager.Set(true);
            Debug.LogError("UPGRADE BIKE STAT");
            PlayerData.UseCurrency(card.RarityData().LvlCost(card.Lvl() + 1), card.RarityData().LvlCostCurrency(card.Lvl() + 1), "levelup_cards", () => {
                // v[1] is raised only in the success callback, after the currency is spent. The
                // failure callback only turns off the loading overlay.
                card.v[1]++;
                PlayfabManager.SavePlayerdataCards(() => {
                    LoadingManager.Set(false);
                    GuiRefresh();
                });
            }, () => LoadingManager.Set(false));
        } else {
            Debug.LogError("NO MONEY UPGRADE BIKE STAT");
        }
    }


}

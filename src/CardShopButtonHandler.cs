/*
 * Fills one shop entry for a card offer and handles its purchase. SetPrefab stores the offer and
 * must run before the click handlers, since CardData and CardName read it. It shows the icons, a
 * rarity-tinted type icon, the cost, and a progress bar toward the card's next level. BuyCardClick
 * opens a confirmation popup whose callback runs BuyCard, which checks funds, spends currency, and
 * then adds the cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardShopButtonHandler : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Image typeIcon;
    public Text itemName;
    public Text costItem;
    public Text quantityText;
    public Image costItemIcon;
    public GameObject bar;
    public Image barFiller;
    public Text barText;

    ShopHandler.ShopCard shopCard;
    /// <summary>
    /// Indexed by the offer's Rarity, which must stay within 0–4 for these five colours.
    /// </summary>
    public Color[] rarityColor = { Color.white, Color.green, Color.blue, Color.magenta, Color.yellow };
    Card.Data CardData { get { return Card.Data.objectList[shopCard.cardId]; } }
    /// <summary>
    /// The part of cardId before the first underscore is used as the type key, both for this label
    /// and for the type icon path.
    /// </summary>
    string CardName { get { return (LocalizedString.GetText(CardData.lb) + " " + LocalizedString.GetText("lbl_" + shopCard.cardId.Split('_')[0])).ToUpper(); } }

    public void SetPrefab(ShopHandler.ShopCard shopCard)
    {
        this.shopCard = shopCard;
        icon.sprite = CardData.Icon();
        typeIcon.sprite = Resources.Load<Sprite>("Img/Cards/TypeIcon/" + shopCard.cardId.Split('_')[0]);
        itemName.text = LocalizedString.GetText(CardData.lb);

        typeIcon.color = rarityColor[shopCard.Rarity];

        Card _card;
        // A card missing from the owned list is constructed here so that its level threshold can
        // still be read for the bar.
        if (Card.objectList.ContainsKey(shopCard.cardId))
            _card = Card.objectList[shopCard.cardId];
        else
            _card = new Card(shopCard.cardId);


        string _text = string.Empty;
        if (_card.QntLvlNext() > 0)
        {
            _text = Mathf.Clamp(_card.Qnt(), 0, _card.QntLvlNext()) + " / " + _card.QntLvlNext();
        }

        // With 3 owned and 10 needed the ratio is 0.3; with 12 owned, Qnt clamps to 10 and gives
        // 1. A threshold of 0 or less counts as full.
        float _ratio;
        if (_card.QntLvlNext() > 0)
            _ratio = (float)Mathf.Clamp(_card.Qnt(), 0, _card.QntLvlNext()) / (float)_card.QntLvlNext();
        else
            _ratio = 1f;

        // A full bar shows the upgradable label; with none owned, the bar is forced full and
        // labelled as a new card instead of staying empty.
        if (_ratio >= 1f)
        {
            barText.text = LocalizedString.GetText("lbl_upgradable");
        }
        else if (_card.Qnt() == 0)
        {
            _ratio = 1f;
            barText.text = LocalizedString.GetText("lbl_new_card");
        }else
        {
            barText.text = _text;
        }
        barFiller.fillAmount = _ratio;


        quantityText.text = "x" + shopCard.quantity;
        costItemIcon.sprite = UtilClass.GetCurrencySprite(shopCard.currency);
        costItem.text = shopCard.Cost.ToString();
    }

    public void BuyCardClick()
    {
        PopUpHandler.ActivatePopupCardPriced(CardName, shopCard.currency, shopCard.Cost.ToString(), shopCard.quantity, (Card.BaseData)CardData, () =>
        {
            BuyCard();
        }, true);
    }

    public void BuyCard()
    {
        // Funds are checked locally before any spend, and a shortfall only shows a popup.
        if (!PlayerData.HasMoney(shopCard.currency, shopCard.Cost))
        {
            PopUpHandler.NotEnoughMoney(shopCard.currency, shopCard.Cost);
        }
        else
        {
            // Paid on the server first; the cards then join the owned ones and are saved.
            PlayerData.UseCurrency(shopCard.Cost, shopCard.currency, "buy_card", () => {
                Card card = Card.GetCard(shopCard.cardId);
                card.v[(int)Card.INDEXES.QUANTITY] += shopCard.quantity;
                card.LvlControl();
                PlayfabManager.SavePlayerdataCards();
            });
        }
    }
}

/*
 * Drives one customization grid button for a card. SetBtn, called by CustomizationPanel, shows
 * ownership, quantity progress and level plus an upgrade or unlock button, and wires the main
 * button to Equip. Equip writes the card into the handler's preview set and notifies the preview
 * listener, onEquip and OnEventEquip. Upgrade pays the level cost through PlayerData; on success
 * it raises the card level, runs onUpgrade and saves the cards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using AssetBundles;

using Firebase.Analytics;

public class CustomizationButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Starting from a logging delegate lets Equip raise the event without a null check.
    /// </summary>
    public static event Action OnEventEquip = delegate {
        Debug.Log("[CUSTOMIZATION BUTTON HANDLER] OnCardEquip event.");
    };

    public Color barFull;
    public Color barEmpty;
    public GameObject locked;
    public Button button;
    public Text title;
    public Image Icon;
    public GameObject selected;
    public GameObject inactive;
    public Image qntBar;
    public Text qnt;
    public Text lvl;
    public GameObject lvlLabel;
    public Button lvlUp;
    public UITextLocalized lvlUpText;
    public Text lvlUpCost;
    public Image lvlUpCostCurrency;
    public GameObject upgradeReady;
    public GameObject levelInfo;
    public Text debug;

    private CustomizationPanel parent;
    private Card.Data data;
    private Card card;

    public Card.Data CardData
    {
        get
        {
            return data;
        }
    }

    [HideInInspector]
    public Action onEquip;

    [HideInInspector]
    public Action onUpgrade;

    /// <summary>
    /// Holds the id of the card being equipped only while OnEventEquip and the button refresh run
    /// inside Equip, and is set to empty afterwards.
    /// </summary>
    public static string equipId;

    public void SetBtn(CustomizationPanel parent, Card.Data data, Dictionary<string, string> equipped)
    {
        this.parent = parent;
        this.data = data;
        // A card missing from Card.objectList is read through a new Card built from its id.
        this.card = Card.objectList.ContainsKey(data.id) ? Card.objectList[data.id] : new Card(data.id);

        title.text = LocalizedString.GetText(data.lb);

        // The button is marked selected when the card is one of the equipped values and either its
        // id contains "or" or the preview's "or" slot is null or empty.
        selected.SetActive((equipped.ContainsValue(data.id))
                            && (data.id.Contains("or")
                            || string.IsNullOrEmpty(parent.handler.cardsEquipPreview["or"])));

        // Only an owned card can be equipped; unowned ones show the locked and inactive overlays
        // and hide the level.
        button.interactable = card != null && card.Owned();
        inactive.SetActive(!button.interactable);

        Icon.sprite = card.Icon();
        locked.SetActive(!button.interactable);
        
        lvlLabel.SetActive(button.interactable);
        lvl.gameObject.SetActive(button.interactable);

        // Progress shows only below max level and while the quantity is within QntLvlMax. With 7
        // owned and 10 needed it reads "7 / 10" at fill 0.7 in the barEmpty colour; otherwise the
        // bar is full.
        if (card.Qnt() <= card.QntLvlMax() && card.LvlMax() > card.Lvl())
        {
            qnt.gameObject.SetActive(true);
            qnt.text = Mathf.Clamp(card.Qnt(), 0, card.QntLvlNext()) + " / " + card.QntLvlNext();
            qntBar.fillAmount = Mathf.Clamp((float)Mathf.Clamp(card.Qnt(), 0, card.QntLvlNext()) / (float)card.QntLvlNext(), 0f, 1f);
        } else
        {
            qnt.gameObject.SetActive(false);
            qntBar.fillAmount = 1f;
        }

        qntBar.color = qntBar.fillAmount < 1f ? barEmpty : barFull;

        // level information
        lvl.text = string.Empty + (card.Lvl() + 1);

        // Listeners are cleared before rebinding because SetBtn runs again on the same button
        // after upgrades. The level label above shows Lvl() + 1, so level 0 reads 1.
        lvlUp.onClick.RemoveAllListeners();
        if (card.LvlMax() > card.Lvl())
        {

            lvlUp.interactable = true;
            // The upgrade button appears once the quantity meets the next-level requirement.
            lvlUp.gameObject.SetActive(card.Qnt() >= card.QntLvlNext());

            lvlUp.onClick.AddListener(delegate () {
                Upgrade();
            });

            if (lvlUp.gameObject.activeSelf)
            {
                // A level below 0 labels the button as an unlock; the cost and its currency come
                // from the rarity data for level Lvl() + 1.
                lvlUpText.text = LocalizedString.GetText(card.Lvl() < 0 ? "lbl_card_unlock" : "lbl_card_upgrade");
                lvlUpCost.text = card.RarityData().LvlCost(card.Lvl() + 1).ToString();
                lvlUpCostCurrency.sprite = UtilClass.GetCurrencySprite(card.RarityData().LvlCostCurrency(card.Lvl() + 1));
                lvlUpCostCurrency.enabled = true;

                upgradeReady.SetActive(true);
                levelInfo.SetActive(false);
            }
            else
            {
                lvlUpText.text = lvlUpCost.text = string.Empty;
                lvlUpCostCurrency.sprite = null;

                upgradeReady.SetActive(false);
                levelInfo.SetActive(true);
            }
          
        }
        else
        {
            // At max level the button stays visible but disabled, showing the complete label.
            lvlUp.interactable = false;
            lvlUp.gameObject.SetActive(true);
            lvlUpText.RefreshText("lbl_card_complete");

            lvlUpCost.text = string.Empty;
            lvlUpCostCurrency.enabled = false;

            upgradeReady.SetActive(false);
            levelInfo.SetActive(true);
        }

        debug.text = string.Empty;
        debug.gameObject.SetActive(false);

        button.onClick.RemoveAllListeners();

        button.onClick.AddListener(delegate () {
            Equip();
        });
    }

    public void Equip()
    {
        // Clicking a card that is already selected does nothing.
        if (selected.activeSelf == true)
            return;

        // The preview set is passed by ref, so EquipCard can change or replace the handler's
        // dictionary.
        if (Card.EquipCard(ref parent.handler.cardsEquipPreview, parent.currentCustomizationType, data.id, false))
        {
            Debug.Log("[CUSTOMIZATION BUTTON HANDLER] Equipped card: " + data.id);

            if (parent.handler.onEquipPreview != null)
            {
                parent.handler.onEquipPreview.Invoke(parent.handler.cardsEquipPreview);
            }
            
            if (onEquip != null)
                onEquip();

            equipId = card.i;
            OnEventEquip();
            parent.handler.RefreshCustomizationButtons(parent.handler.panelIndex);
            equipId = string.Empty;
        }
        else
        {
            Debug.LogError("[CUSTOMIZATION BUTTON HANDLER] Cannot equip card: " + data.id);
        }
    }

    public void Upgrade()
    {
        if(card.LvlMax() > card.Lvl())
        {
            // Both the cost and its currency are looked up for the next level, Lvl() + 1, in the
            // card's rarity data.
            if (PlayerData.HasMoney(card.RarityData().LvlCostCurrency(card.Lvl() + 1), card.RarityData().LvlCost(card.Lvl() + 1)))
            {
                LoadingManager.Set(true);
                // Loading stays on until either the success callback or the error callback runs.
                PlayerData.UseCurrency(card.RarityData().LvlCost(card.Lvl() + 1), card.RarityData().LvlCostCurrency(card.Lvl() + 1), "levelup_cards", () => {

                    // analytics

                    Parameter[] story_open =
                    {
                        new Parameter("card_id", card.i),
                        new Parameter("card_level", (long)(card.Lvl() + 1))
                    };

                    // The logged level is Lvl() + 1 read before the increment below, that is, the
                    // level being reached.
                    FirebaseAnalytics.LogEvent("card_upgrade", story_open);
                    
                    Debug.Log("[CUSTOMIZATION BUTTON HANDLER] Upgrading card " + card.i + " from lvl " + card.Lvl() + " to lvl " + (card.Lvl()+1));
                    card.v[(int)Card.INDEXES.LEVEL]++;

                    // SET CACHED VALUES ON PLAYFAB
                    if (onUpgrade != null)
                        onUpgrade();

                    // Saving happens after onUpgrade, whose panel handlers rebuild this button at
                    // its new level.
                    PlayfabManager.SavePlayerdataCards(null);
                    LoadingManager.Set(false);
                }, ()=> {
                    // Fallback on error
                    LoadingManager.Set(false);
                });
                
            }
            else
            {
                Debug.Log("[CUSTOMIZATION BUTTON] NOT ENOUGH MONEY.");
                PopUpHandler.NotEnoughMoney(card.RarityData().LvlCostCurrency(card.Lvl() + 1), card.RarityData().LvlCost(card.Lvl() + 1));
            }
        }
    }

    public void SetSelection(bool selected)
    {
        // Toggles only when the state changes.
        if (this.selected.activeSelf != selected)
        {
            this.selected.SetActive(selected);
            
        }
    }
}

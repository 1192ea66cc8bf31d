/*
 * Lists the cards of one customization category as a grid of CustomizationButtonHandler buttons.
 * TypeClick sets currentCustomizationType and repopulates the grid, reusing buttons from earlier
 * fills, hiding extras and instantiating more where needed. Each button gets equip and upgrade
 * callbacks that refresh the handler's stats, the upgradable-card badges, the rider animation or
 * the button itself. Selected opens the first tab and sets the main-menu bike pose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CustomizationPanel : MonoBehaviour
{
    [Header("References")]
    public ScrollRect gridScrollRect;
    public Transform grid;
    public GameObject customizationButton;
    public Image selection;
    public Text badge;
    
    [Header("Customization")]
    [SerializeField]
    public Category[] categories;
    
    [SerializeField]
    private List<CustomizationButtonHandler> buttonList;
    public List<CustomizationButtonHandler> Buttons
    {
        get
        {
            return buttonList;
        }
    }

    [Header("Selection")]
    public Sprite selectedTab;
    public Sprite unSelectedTab;


    [Header("Bike Builder Preview")]
    public BikeBuilder.Show bikeBuilderPreview;

    [HideInInspector]
    public string currentCustomizationType;

    [System.Serializable]
    public class Category
    {
        public string id;
        public Image selector;
        public Text badge;
    }

    [HideInInspector]
    public CustomizationPanelHandler handler;

    public void Selected()
    {
        // Opening on the first category also repopulates the grid.
        TypeClick(0);

        for (int i = 0; i < categories.Length; i++)
            RefreshCategoryBadge(i);

        //preview
        switch (bikeBuilderPreview) {

                case BikeBuilder.Show.Bike:
                        MainMenuHandler.instance.mainMenuBike.SetAnimPose(BikeBuilder.Anim.NoRider);
                    break;

                case BikeBuilder.Show.Rider:
                        MainMenuHandler.instance.mainMenuBike.SetAnimPose(BikeBuilder.Anim.MenuRider);
                        MainMenuHandler.instance.mainMenuBike.SetAnimPose(BikeBuilder.Anim.NoBike);
                    break;

                default:
                        MainMenuHandler.instance.mainMenuBike.SetAnimPose(BikeBuilder.Anim.Menu);
                    break;

        } 

        // Scrolls the grid back to the top.
        gridScrollRect.verticalNormalizedPosition = 1;

    }

    private void PopolateGrid()
    {
        // Kit cards are dropped; the loop runs from the end so that RemoveAt does not skip the
        // entry after a removed one.
        List<Card.Data> cards = Card.Data.ObjectListFromId(currentCustomizationType).Values.ToList();

        for (int i = cards.Count - 1; i >= 0; i--)
        {
            if (cards[i].id.Contains("kit"))
            {
                cards.RemoveAt(i);
            }
        }
        
        // init if not there
        if (buttonList == null)
            buttonList = new List<CustomizationButtonHandler>();

        //hide not used
        for (int i = 0; i < buttonList.Count; i++)
        {
            // Existing buttons are reused in order. With 5 buttons and 3 cards, the first 3 are
            // reset and the other 2 hidden; with 7 cards, all 5 are reset and the loop below adds
            // 2 more.
            GameObject g = buttonList[i].gameObject;

            if (i < cards.Count)
            {
                InitBtn(buttonList[i], cards[i]);
            }
            else if(g.activeSelf)
            {
                g.SetActive(false);
            }
        }

        // popolate
        for (int i = buttonList.Count; i < cards.Count; i++)
        {
            CustomizationButtonHandler h = UtilClass.InstantiateAsChild(customizationButton, grid).GetComponent<CustomizationButtonHandler>();
            InitBtn(h, cards[i]);
            buttonList.Add(h);
        }

        handler.RefreshStats();

        RefreshBadge();

    }

    private void InitBtn(CustomizationButtonHandler btn, Card.Data data)
    {
        if (!btn.gameObject.activeSelf)
        {
            btn.gameObject.SetActive(true);
        }

        btn.SetBtn(this, data, handler.cardsEquipPreview);
        
        // Plain assignment first replaces the callbacks from an earlier fill of this button, so
        // the += additions do not pile up when it is reused.
        btn.onEquip = () =>
        {

            handler.RefreshStats();
        };

        btn.onEquip += new System.Action(RiderAnim);

        btn.onUpgrade = () => {
            handler.RefreshStats();
        };

        btn.onUpgrade += new System.Action(RefreshBadge);

        btn.onUpgrade += new System.Action(() => {
            for (int i = 0; i < categories.Length; i++)
                RefreshCategoryBadge(i);
        });

        // Rebuilding the button after an upgrade shows the new level, quantity and cost.
        btn.onUpgrade += new System.Action(() => {
            btn.SetBtn(this, data, handler.cardsEquipPreview);
        });

    }

    public void ResetSelected()
    {
        foreach (var i in buttonList)
        {
            i.SetSelection(false);
        }
    }

    public void RefreshBadge()
    {
        int upgradables = 0;
        // The tab badge counts upgradable cards across every category.
        for (int i = 0; i < categories.Length; i++)
            upgradables += Card.UpgradablesNum(categories[i].id);
        
        SetBadge(badge, upgradables);
    }

    public void RefreshCategoryBadge(int i)
    {
        SetBadge(categories[i].badge, Card.UpgradablesNum(categories[i].id));
    }

    void SetBadge(Text badge, int upgradables)
    {
        badge.text = upgradables.ToString();
        // The badge's parent is hidden when the count is 0.
        badge.transform.parent.gameObject.SetActive(upgradables > 0);
    }

    void RiderAnim()
    {
        // riderAnimTimer throttles the pose: it plays only when the timer is at or below zero, and
        // then sets the timer to 10. Categories other than st, he and bt play nothing.
        if(handler.riderAnimTimer <= 0f)
        {
            handler.riderAnimTimer = 10f;
            
            switch (currentCustomizationType)
            {
                case "st":
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.EquipSuit);
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.NoBike);
                    break;

                case "he":
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.EquipHelmet);
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.NoBike);
                    break;
                case "bt":
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.EquipBoots);
                    handler.bikeBuilder.SetAnimPose(BikeBuilder.Anim.NoBike);
                    break;
            }
        }
    }

    /// <summary>
    /// quale must be a valid index into categories.
    /// </summary>
    public void TypeClick(int quale)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            categories[i].selector.sprite = unSelectedTab;
        }

        categories[quale].selector.sprite = selectedTab;

        currentCustomizationType = categories[quale].id;
        PopolateGrid();
    }
}

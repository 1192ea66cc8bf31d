/*
 * Drives a three-tab customization screen (rider, bike, official) where card choices are previewed
 * on a copy of the equipped set before they are saved. ScaleOn copies PlayerData's equipped cards
 * into cardsEquipPreview, gives each panel this handler and opens a tab. Each tab switch fires
 * onPanelChange, whose handlers update the camera, rebuild the bike preview, refresh button
 * selection and recompute stats, in that order. CustomizationReset throws the preview away, and
 * CustomizationSave copies it back to PlayerData and persists it, counting pending callbacks so
 * the loading indicator hides only after the last one returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationPanelHandler : MonoBehaviour
{
    [Header("References")]
    public CustomizationPanel riderPanel;
    public CustomizationPanel bikePanel;
    public CustomizationPanel officialPanel;
    public BikeBuilder bikeBuilder;
    public Image riderBtn;
    public Image bikeBtn;
    public Image officialBtn;
    public Sprite selectedBtn;
    public Sprite unSelectedBtn;
    [Header("Stats")]
    [SerializeField] private List<StatGUI> statGUIs;
    [Header("Badge")]
    public Text riderBadge;
    public Text bikeBadge;
    public Text officialBadge;
    /// <summary>
    /// Working copy of the equipped cards, keyed by card type. It must be filled by ScaleOn before
    /// any tab change, because the onPanelChange handlers index into it.
    /// </summary>
    [HideInInspector] public Dictionary<string, string> cardsEquipPreview;
    public Action<Dictionary<string,string>> onEquipPreview;
    /// <summary>
    /// Counts down by frame time in Update and stops once it reaches zero or below, so it can end
    /// slightly negative.
    /// </summary>
    public float riderAnimTimer;
    /// <summary>
    /// Multicast delegate: the handlers added in Start run in subscription order on every Goto
    /// call.
    /// </summary>
    private Action<int> onPanelChange;
    /// <summary>
    /// 0 is rider, 1 is bike and 2 is official. It is set by the Goto methods and read by
    /// RefreshStats and CustomizationReset.
    /// </summary>
    public int panelIndex;

    /// <summary>
    /// One stat row: its value label, arrows showing a rise or drop against the saved set, and
    /// labels highlighted when the current card type affects that stat.
    /// </summary>
    [Serializable]
    private class StatGUI
    {
        public string statId;
        public Text label;
        public Image background;
        public GameObject StatsUP;
        public GameObject StatsDOWN;
        public Text typeLabel;
        public Text levelLabel;
    }

    void Start()
    {
        onPanelChange += CameraManager.OnCustomizationChange;
        // Leaving the official tab blanks the "or" entry, so the official outfit appears in the
        // preview only while that tab is open. The bike is then rebuilt from the changed preview.
        onPanelChange += (i) => { if (i != 2) { cardsEquipPreview["or"] = string.Empty; }; BikePreviewRefresh(cardsEquipPreview); };
        onPanelChange += RefreshCustomizationButtons;
        // Stats are refreshed last, after the preview dictionary has been adjusted.
        onPanelChange += (i) => RefreshStats();
    }

    void Update()
    {
        if (riderAnimTimer>0)
        {
            riderAnimTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Opens the official tab when an "or" card is equipped and the rider tab otherwise. This
    /// assumes the equipped set contains an "or" key.
    /// </summary>
    private void ScaleOn()
    {
        cardsEquipPreview = new Dictionary<string, string>(PlayerData.Instance.cardsEquip);
        InitPanels();
        onEquipPreview = BikePreviewRefresh;
        if (string.IsNullOrEmpty(cardsEquipPreview["or"]))
        {
            GotoRider();
        }
        else
        {
            GotoOfficial();
        }
        // Rebuilds the bike from the preview even if onPanelChange has no handlers to do it.
        BikePreviewRefresh(cardsEquipPreview);
    }

    private void ScaleOff()
    {

    }

    private void InitPanels()
    {
        riderPanel.handler = this;
        bikePanel.handler = this;
        officialPanel.handler = this;
        RefreshBadge();
    }

    public void BikePreviewRefresh(Dictionary<string, string> d)
    {
        bikeBuilder.Init(d);
    }

    public void RefreshStats()
    {
        if(statGUIs == null)
        {
            return;
        }
        for (int i = 0; i < statGUIs.Count; i++)
        {
            // The shown value is level / 2 + 1. For example, level 3 shows 2.5 and level 0 shows
            // 1.
            statGUIs[i].label.text = ((Card.GetStatLvl(statGUIs[i].statId, cardsEquipPreview) / 2f) + 1f).ToString();
            float preview = Card.GetStatLvl(statGUIs[i].statId, cardsEquipPreview);
            // Compares the preview with the saved equipment. A higher value shows green with the
            // up arrow, a lower value shows red with the down arrow, and an equal value shows
            // black with neither.
            float equiped = Card.GetStatLvl(statGUIs[i].statId, PlayerData.Instance.cardsEquip);
            if (preview == equiped)
            {
                statGUIs[i].label.color = Color.black;
                statGUIs[i].StatsUP.SetActive(false);
                statGUIs[i].StatsDOWN.SetActive(false);
            }
            else
            {
                statGUIs[i].label.color = preview > equiped ? Color.green : Color.red;
                if (preview > equiped)
                {
                    statGUIs[i].StatsUP.SetActive(true);
                    statGUIs[i].StatsDOWN.SetActive(false);
                }
                else
                {
                    statGUIs[i].StatsUP.SetActive(false);
                    statGUIs[i].StatsDOWN.SetActive(true);
                }
            }
            // Clears every highlight to white, so the switch below marks only the rows the current
            // card type touches.
            statGUIs[i].typeLabel.color = Color.white;
            statGUIs[i].levelLabel.color = Color.white;
        }
        string cardType = string.Empty;
        // The official tab leaves cardType empty. That falls to the default case below, which
        // highlights every row, as any unlisted type does.
        switch (panelIndex)
        {
            case 0:
                cardType = riderPanel.currentCustomizationType;
                break;
            case 1:
                cardType = bikePanel.currentCustomizationType;
                break;
            case 2:
                cardType = string.Empty;
                break;
            default:
                break;
        }
        // Each card type maps to fixed row indices; for example, "he" highlights rows 5 and 0.
        // These cases need statGUIs to hold at least six rows.
        switch (cardType)
        {
            case "st":
                statGUIs[4].typeLabel.color = Color.yellow;
                statGUIs[4].levelLabel.color = Color.yellow;
                break;
            case "he":
                statGUIs[5].typeLabel.color = Color.yellow;
                statGUIs[0].typeLabel.color = Color.yellow;
                statGUIs[5].levelLabel.color = Color.yellow;
                statGUIs[0].levelLabel.color = Color.yellow;
                break;
            case "bt":
                statGUIs[4].typeLabel.color = Color.yellow;
                statGUIs[4].levelLabel.color = Color.yellow;
                break;
            case "go":
                statGUIs[5].typeLabel.color = Color.yellow;
                statGUIs[1].typeLabel.color = Color.yellow;
                statGUIs[5].levelLabel.color = Color.yellow;
                statGUIs[1].levelLabel.color = Color.yellow;
                break;
            case "ch":
                statGUIs[0].typeLabel.color = Color.yellow;
                statGUIs[0].levelLabel.color = Color.yellow;
                break;
            case "ex":
                statGUIs[1].typeLabel.color = Color.yellow;
                statGUIs[1].levelLabel.color = Color.yellow;
                break;
            case "hb":
                statGUIs[2].typeLabel.color = Color.yellow;
                statGUIs[2].levelLabel.color = Color.yellow;
                break;
            case "hg":
                statGUIs[2].typeLabel.color = Color.yellow;
                statGUIs[2].levelLabel.color = Color.yellow;
                break;
            case "se":
                statGUIs[3].typeLabel.color = Color.yellow;
                statGUIs[3].levelLabel.color = Color.yellow;
                break;
            case "su":
                statGUIs[3].typeLabel.color = Color.yellow;
                statGUIs[3].levelLabel.color = Color.yellow;
                break;
            default:
                for (int i = 0; i < statGUIs.Count; i++)
                {
                    statGUIs[i].typeLabel.color = Color.yellow;
                    statGUIs[i].levelLabel.color = Color.yellow;
                }
                break;
        }
    }

    public void RefreshBadge()
    {
        riderPanel.RefreshBadge();
        bikePanel.RefreshBadge();
        officialPanel.RefreshBadge();
    }

    public void RefreshCustomizationButtons(int panelIndex)
    {
        // Any index other than 0, 1 or 2 falls back to the rider panel.
        CustomizationPanel panel = panelIndex == 0 ? riderPanel : panelIndex == 1 ? bikePanel : panelIndex == 2 ? officialPanel : riderPanel;
        foreach (var item in panel.Buttons)
        {
            if(item.CardData != null)
            {
                // A button is marked selected when its card id matches the preview's card for the
                // panel's current type. Buttons without CardData are left untouched.
                item.SetSelection(cardsEquipPreview[panel.currentCustomizationType] == item.CardData.id);
            }
        }
    }

    /// <summary>
    /// Shows the rider panel and hides the other two by scaling them to zero rather than
    /// deactivating them. It then tells the panel it is selected and notifies the onPanelChange
    /// handlers.
    /// </summary>
    public void GotoRider()
    {
        AudioManager.playEffect("Click_navigation");
        panelIndex = 0;
        riderBtn.sprite = selectedBtn;
        bikeBtn.sprite = unSelectedBtn;
        officialBtn.sprite = unSelectedBtn;
        riderPanel.transform.localScale = Vector3.one;
        bikePanel.transform.localScale = Vector3.zero;
        officialPanel.transform.localScale = Vector3.zero;
        riderPanel.Selected();
        if(onPanelChange != null)
        {
            onPanelChange(0);
        }
    }

    /// <summary>
    /// Same sequence as GotoRider, with the bike panel as the visible one and index 1.
    /// </summary>
    public void GotoBike()
    {
        AudioManager.playEffect("Click_navigation");
        panelIndex = 1;
        riderBtn.sprite = unSelectedBtn;
        bikeBtn.sprite = selectedBtn;
        officialBtn.sprite = unSelectedBtn;
        riderPanel.transform.localScale = Vector3.zero;
        bikePanel.transform.localScale = Vector3.one;
        officialPanel.transform.localScale = Vector3.zero;
        bikePanel.Selected();
        if (onPanelChange != null)
        {
            onPanelChange(1);
        }
    }

    /// <summary>
    /// Same sequence with the official panel and index 2. The "or" entry is kept in the preview
    /// here, since the handler only blanks it for other indices.
    /// </summary>
    public void GotoOfficial()
    {
        AudioManager.playEffect("Click_navigation");
        panelIndex = 2;
        riderBtn.sprite = unSelectedBtn;
        bikeBtn.sprite = unSelectedBtn;
        officialBtn.sprite = selectedBtn;
        riderPanel.transform.localScale = Vector3.zero;
        bikePanel.transform.localScale = Vector3.zero;
        officialPanel.transform.localScale = Vector3.one;
        officialPanel.Selected();
        if (onPanelChange != null)
        {
            onPanelChange(2);
        }
    }

    public void CustomizationReset()
    {
        // Discards all previewed choices and restores the equipped set on the bike, the stats and
        // the button selection; off the official tab without its outfit, as the tab change leaves it.
        cardsEquipPreview = new Dictionary<string, string>(PlayerData.Instance.cardsEquip);
        if (panelIndex != 2) { cardsEquipPreview["or"] = string.Empty; }
        BikePreviewRefresh(cardsEquipPreview);
        RefreshStats();
        RefreshCustomizationButtons(panelIndex);
    }

    /// <summary>
    /// Number of save requests still waiting for their callback. The loading overlay is turned off
    /// once it drops below 1.
    /// </summary>
    private int operations;

    public void CustomizationSave()
    {
        bool thereWasChanges = false;
        bool inlcudesAvatar = false;
        // Walks the saved keys, so the preview is expected to contain every one of them.
        foreach (var item in PlayerData.Instance.cardsEquip)
        {
            if (cardsEquipPreview[item.Key] != item.Value)
            {
                thereWasChanges = true;
                if (item.Key == "he" || item.Key == "or")
                {
                    inlcudesAvatar = true;
                    // Stopping here loses nothing, because thereWasChanges is already true and the
                    // avatar flag is all that is still sought.
                    break;
                }
            }
        }
        if (thereWasChanges)
        {
            operations++;
            LoadingManager.Set(true);
            // Stores a copy, so later preview edits do not change the saved data.
            PlayerData.Instance.cardsEquip = new Dictionary<string, string>(cardsEquipPreview);
            PlayfabManager.SavePlayerdataCards(() => 
            {
                operations--;
                if(operations < 1) { LoadingManager.Set(false); }
            });
        }
        // The avatar is also updated when the helmet or official outfit changed and IsAuntificated
        // is false.
        if (inlcudesAvatar && !FacebookManager.IsAuntificated)
        {
            operations++;
            // Uses the equipped set that was just replaced above, because inlcudesAvatar can only
            // be true when thereWasChanges is.
            PlayerData.SetAvatarWithHelmet(PlayerData.Instance.cardsEquip, (s) => 
            {
                operations--;
                if (operations < 1) { LoadingManager.Set(false); }
            });
        }
    }
}

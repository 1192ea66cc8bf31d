/*
 * Switches menu panels by key. Start sets Instance and builds MenuPanelDictionary from each
 * panel's name, using the lowercased segment after the first underscore, so "Panel_Shop" becomes
 * "shop". A name without an underscore, or two names giving the same key, makes Start throw. It
 * then replays any pending navigation from NavigationDataManager. Goto, Back and BackToMainMenu
 * keep NavigationController's position and the visible panel in step by hiding one panel and
 * showing another. The panel being left is looked up by navPosition.ToString(), so position names
 * must match the keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controlla la navigazione tra i pannelli nel menu
/// </summary>

public class MenuNavigationManager : MonoBehaviour
{
    public GameObject background;

    public List<GameObject> MenuPanel = new List<GameObject>();

    public Dictionary<string, GameObject> MenuPanelDictionary = new Dictionary<string, GameObject>();

    public static MenuNavigationManager Instance;

    // Use this for initialization
    void Start()
    {
        // Assigned in Start rather than Awake, so code reading it earlier in the frame sees null
        // or a previous instance.
        Instance = this;

        foreach (var item in MenuPanel)
        {
            string[] split = item.name.Split(new[]{'_'});

            MenuPanelDictionary.Add(split[1].ToLower(), item);
        }

        if(NavigationDataManager.OverrideNavigation)
        {
            NavigationDataManager.OverrideNavigation = false; 
            Goto(NavigationDataManager.panelName, NavigationDataManager.navPos);
        }
    }

    public void Goto(string panelName, navPosition navPos)
    {
        AudioManager.playEffect("Click_avanti");

        if (MenuPanelDictionary.ContainsKey(panelName))
        {
            navPosition prevPosition = NavigationController.Instance.getPosition();
            // Going to the current position does nothing beyond the click sound.
            if (prevPosition != navPos)
            {

                NavigationController.Instance.setPosition(navPos);
                MenuPanelDictionary[panelName].SetActive(true);
                MenuPanelDictionary[prevPosition.ToString()].SetActive(false);
            }
        }
        else
        {
            Debug.LogError("[MENU NAVIGATION MANAGER] Cannot go to '" + panelName +"' panel, it wasn't in the MenuPanelDictionary.");
        }
    }

    public void Back()
    {
        AudioManager.playEffect("Click_back");

        background.SetActive(false);

        navPosition prevPosition = NavigationController.Instance.getPosition();
        MenuPanelDictionary[prevPosition.ToString()].SetActive(false);

        prevPosition = NavigationController.Instance.Back();

        MenuPanelDictionary[prevPosition.ToString()].SetActive(true);
    }

    public void BackToMainMenu()
    {
        background.SetActive(false);

        navPosition prevPosition = NavigationController.Instance.getPosition();
        MenuPanelDictionary[prevPosition.ToString()].SetActive(false);
        MenuPanelDictionary[navPosition.main.ToString()].SetActive(true);

        NavigationController.Instance.setPosition(navPosition.main);
    }

    public void addLoading()
    {
        // Checks both the key and Unity's object check, so a missing or destroyed loading panel is
        // ignored.
        if (MenuPanelDictionary.ContainsKey("loading") && MenuPanelDictionary["loading"])
        {
            MenuPanelDictionary["loading"].SetActive(true);
        }
    }

    public void removeLoading()
    {
        if (MenuPanelDictionary.ContainsKey("loading") && MenuPanelDictionary["loading"])
        {
            MenuPanelDictionary["loading"].SetActive(false);
        }
    }

    public navPosition CurrentPosition()
    {
        return NavigationController.Instance.getPosition();
    }
}

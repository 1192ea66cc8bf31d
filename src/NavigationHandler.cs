/*
 * Shows and hides menu panels in step with NavigationController's position stack. Panels are
 * indexed by the lowercased text after the first underscore in their names. Navigation looks
 * panels up by the position's enum name, so every position visited needs a panel whose key matches
 * that name exactly. Goto pushes the new position and swaps panels, Back pops and swaps, and
 * BackToMainMenu resets to main.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationHandler : MonoBehaviour
{
    public static NavigationHandler Instance;
    public List<GameObject> MenuPanel = new List<GameObject>();
    public Dictionary<string, GameObject> MenuPanelDictionary = new Dictionary<string, GameObject>();

    void Start()
    {
        Instance = this;

        foreach (var item in MenuPanel)
        {
            var aux = item.name.Split('_');
            // A panel named "Panel_Career" is stored under "career"; a name with no underscore
            // throws, and two panels with the same suffix make Add throw.
            MenuPanelDictionary.Add(aux[1].ToLower(), item);
        }
    }

    public void Goto(string panelName, navPosition navPos)
    {
        AudioManager.playEffect("Click_avanti");
        if (MenuPanelDictionary.ContainsKey(panelName))
        {
            navPosition _oldNavPos = NavigationController.Instance.getPosition();
            // Going to the current position does nothing, so the stack gets no repeated top entry.
            if (_oldNavPos != navPos)
            {
                NavigationController.Instance.setPosition(navPos);

                MenuPanelDictionary[panelName].SetActive(true);
                // The old panel is found by the enum name, which must equal a dictionary key,
                // including case.
                MenuPanelDictionary[_oldNavPos.ToString()].SetActive(false);

                // Leaving careerrace also hides the career panel.
                if (_oldNavPos.ToString() == "careerrace")
                {
                    MenuPanelDictionary["career"].SetActive(false);
                }
            }
        }
        else
        {
            Debug.LogError("[MENU NAVIGATION MANAGER] Cannot go to '" + panelName + "' panel, it wasn't in the MenuPanelDictionary.");
        }
    }

    public void Back()
    {
        AudioManager.playEffect("Click_back");
        navPosition _oldNavPos = NavigationController.Instance.getPosition();
        // Hides the current panel before popping, then shows whatever NavigationController.Back
        // returns.
        MenuPanelDictionary[_oldNavPos.ToString()].SetActive(false);

        _oldNavPos = NavigationController.Instance.Back();
        MenuPanelDictionary[_oldNavPos.ToString()].SetActive(true);
    }

    public void BackToMainMenu()
    {
        navPosition _oldNavPos = NavigationController.Instance.getPosition();
        MenuPanelDictionary[_oldNavPos.ToString()].SetActive(false);

        MenuPanelDictionary[navPosition.main.ToString()].SetActive(true);
        // Pushing main clears the stack, so a later Back keeps the stack at main.
        NavigationController.Instance.setPosition(navPosition.main);
    }

    public void addLoading()
    {
        // The second test uses Unity's object truth check, so a destroyed panel is skipped.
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
}

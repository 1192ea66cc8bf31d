/*
 * Static fields only: a position, an override flag, a position list and a panel name, shared by
 * every instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationDataManager : MonoBehaviour
{
    public static navPosition navPos;
    public static bool OverrideNavigation = false;
    public static List<navPosition> ListaDiNavigazione = new List<navPosition>();
    public static string panelName = string.Empty;
}

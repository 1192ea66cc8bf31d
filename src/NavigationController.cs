/*
 * Keeps a stack of menu positions and reports each change through onNavigationChange. setPosition
 * pushes a position and resets the stack when main is pushed. getPosition reads the top, or main
 * when the stack is empty. Back pops, and when only one entry is left it puts main in its place.
 * Instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationController : MonoBehaviour
{
    public static NavigationController Instance;
    public List<navPosition> ListaDiNavigazione = new List<navPosition>();
    public System.Action<navPosition> onNavigationChange;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ListaDiNavigazione = new List<navPosition>(); // clears navigation list
        onNavigationChange += CameraManager.OnMenuNavigationChange;
        // Invoked without a null check; the CameraManager handler added just above makes it
        // non-null.
        onNavigationChange(navPosition.main);
    }

    public void setPosition(navPosition _Position)
    {
		if(_Position == navPosition.main) 
		{		
			ListaDiNavigazione = new List<navPosition>(); // clears navigation list
		}
        ListaDiNavigazione.Add(_Position); // adds it to navigation list

        if (onNavigationChange != null) {
            onNavigationChange(_Position);
        }
    }
    public navPosition getPosition()
    {
        if (ListaDiNavigazione.Count  == 0)
        {
            return navPosition.main;
        }
        else
        {
            return ListaDiNavigazione[ListaDiNavigazione.Count - 1];
        }       
    }
    public navPosition Back()
    {
        AudioManager.playEffect("Click_back");  // plays audio clip
        navPosition newPos;

        // Popping the only entry would empty the stack, so main is pushed in its place; for
        // example, [settings] becomes [main].
        if (ListaDiNavigazione.Count == 1)
        {
            ListaDiNavigazione.RemoveAt(ListaDiNavigazione.Count - 1);
            ListaDiNavigazione.Add(navPosition.main);
            newPos = navPosition.main;
        }
        else
        {
            ListaDiNavigazione.RemoveAt(ListaDiNavigazione.Count - 1);
            newPos = ListaDiNavigazione[ListaDiNavigazione.Count - 1];
        }

        if (onNavigationChange != null) {
            onNavigationChange(newPos);
        }

        return newPos;
    }
}

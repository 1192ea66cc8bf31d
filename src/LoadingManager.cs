/*
 * Shows or hides every child of the singleton LoadingManager's object, leaving the manager object
 * itself active.
 */
using UnityEngine;


public class LoadingManager : Singleton<LoadingManager>
{
    
    public static void Set(bool active)
    {
        for (int i = 0; i < LoadingManager.Instance.transform.childCount; i++)
        {
            LoadingManager.Instance.transform.GetChild(i).gameObject.SetActive(active);
        }
    }
}

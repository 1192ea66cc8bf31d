/*
 * Each time the panel is enabled, calls DestroyChilds on the container, then spawns one button
 * prefab per CreditShopData entry and passes that entry to its SetPrefab.
 */
using UnityEngine;

public class HardCurrencyShopPanelHandler : MonoBehaviour
{

    public GameObject CurrencyBtnPrefab;
    public Transform CurrencyParent;

    void OnEnable ()
    {
        CurrencyParent.DestroyChilds();
        foreach (var currency in CreditShopData.objectList.Values)
        {
            GameObject go = Instantiate(CurrencyBtnPrefab, CurrencyParent);
            CurrencyButtonHandler button = go.GetComponent<CurrencyButtonHandler>();
            button.SetPrefab(currency);
        }
    }

}

/*
 * Rebuilds the crate shop on every enable: old buttons are destroyed, and one button is created
 * and filled for each CrateShopData entry.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class CrateShopPanel : MonoBehaviour
{
    public GameObject currencyBtnPrefab;
    public Transform currencyParent;

    void OnEnable()
    {
        currencyParent.DestroyChilds();
        foreach (CrateShopData data in CrateShopData.objectList.Values)
        {
            GameObject obj = Instantiate(currencyBtnPrefab, currencyParent);
            obj.GetComponent<CrateShopButtonHandler>().SetPrefab(data);
        }

    }

}

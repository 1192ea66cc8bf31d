/*
 * Each time the panel is enabled, it clears its container and adds one coin button for each
 * CoinShopData entry.
 */
using UnityEngine;

public class SoftCurrencyShopPanel : MonoBehaviour
{
	public GameObject currencyBtnPrefab;

	public Transform currencyParent;

	private void OnEnable()
	{
		currencyParent.DestroyChilds();
		foreach (CoinShopData value in CoinShopData.objectList.Values)
		{
			GameObject obj = Object.Instantiate(currencyBtnPrefab, currencyParent);
			obj.GetComponent<CoinShopButtonHandler>().SetPrefab(value);
		}
	}
}

/*
 * Rebuilds the shop's card buttons. Refresh clears the holder's children, then makes one button
 * from the prefab for each entry of ShopHandler.instance.shopCards and hands each button its
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardShopPanel : MonoBehaviour
{
    public GameObject cardBtnPrefab;
    public Transform parentHolder;
    public Text nextCardText;

    public void Refresh()
    {
        parentHolder.DestroyChilds();
        for (int i = 0; i < ShopHandler.instance.shopCards.Length; i++)
        {
            GameObject ins = Instantiate(cardBtnPrefab, parentHolder);
            ins.GetComponent<CardShopButtonHandler>().SetPrefab(ShopHandler.instance.shopCards[i]);
        }
    }
}

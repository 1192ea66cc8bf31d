using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI references for one displayed bundle offer.
/// </summary>
public class BundlePackContainer : MonoBehaviour
{
    public Text title;
    public Text btnBuyText;
    public Button btnBuy;
    public GameObject itemContainer;
}

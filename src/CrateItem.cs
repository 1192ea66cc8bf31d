using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Crate item UI in list on inventory.
/// </summary>
public class CrateItem : MonoBehaviour
{
    public GameObject upperPart;
    public GameObject lowerPart;
    public Animation upperAnimationPart;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward tile in the bundle panel.
/// </summary>
public class BundlePackItem : MonoBehaviour
{
    #region SELF-References
    [Header("SELF-References")]
    public Image image;
    public GameObject shine;
    public UITextLocalized text;
    #endregion

    [HideInInspector]
    public int id; // Bundle pack ID


    #region Properties
    /// <summary>
    /// Throws if id is not a key in packs.
    /// </summary>
    public BundlePack BundlePack { get { return BundlePackHandler.packs[id]; } }
    #endregion


    #region Operations
    public void Init(int id)
    {
        this.id= id;
    }

    public void Set(Sprite sprite, bool shineActive, string locText)
    {
        image.sprite = sprite;
        shine.SetActive(shineActive);
        text.loc_Text = locText;
    }
    #endregion
}

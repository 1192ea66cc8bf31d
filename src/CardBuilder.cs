/*
 * Sets up one reward card's look and drives its animations. Init rewinds the Animation and picks
 * textures. The codes C1, C2 and BO get currency art from the shop sprite bundle and a "+" count.
 * Any other id is looked up in Card.Data.objectList for its icon and a type icon, with an "x"
 * count. The maxed flag saved by Init decides in IdleCardStart whether the idle loop or the first
 * transform clip plays. ChangeTexture then swaps to coin art and plays the second clip, and
 * IdleAfterChange returns to idle.
 */
using UnityEngine;
using TMPro;
using AssetBundles;

public class CardBuilder : MonoBehaviour
{
    [SerializeField] private Renderer back;
    [SerializeField] private Renderer front;
    [SerializeField] private Renderer main;
    [SerializeField] private Renderer icon;
    [SerializeField] private TextMeshPro txt;
    /// <summary>
    /// Set by Init and read only by IdleCardStart, so Init must run before the idle animation
    /// starts.
    /// </summary>
    bool _maxed;

    public void Init(string cardId, int quantity, bool maxed)
    {
        // Rewind puts the clip back at its start, so a reused card does not keep the pose left
        // from its last run.
        GetComponent<Animation>().Rewind();
        _maxed = maxed;
        AssignTexture(cardId, quantity);
    }

    void AssignTexture(string cardID, int quantity)
    {
        Texture main_asset;
        Texture icon_asset;

        if (cardID == "C1" || cardID == "C2" || cardID == "BO")
        {
            switch (cardID)
            {
                case "C1":
                    main_asset = AssetBundleManager.GetAsset<Texture>(AssetBundleManager.BundleShopSprite, "Currencies_Coins_1", true);
                    icon_asset = Resources.Load<Texture>("Img/Currency/Icona_Coins");
                    break;
                case "C2":
                    main_asset = AssetBundleManager.GetAsset<Texture>(AssetBundleManager.BundleShopSprite, "Currencies_Gem_1", true);
                    icon_asset = Resources.Load<Texture>("Img/Currency/Icon_Diamond");
                    break;
                case "BO":
                    main_asset = AssetBundleManager.GetAsset<Texture>(AssetBundleManager.BundleShopSprite, "Currencies_Boost", true);
                    icon_asset = Resources.Load<Texture>("Img/Currency/Icon_Booster");
                    break;
                default:
                    main_asset = AssetBundleManager.GetAsset<Texture>(AssetBundleManager.BundleShopSprite, "Currencies_Coins_1", true);
                    icon_asset = Resources.Load<Texture>("Img/Currency/Icon_Diamond");
                    break;
            }
            txt.text = "+" + quantity;
        }
        else
        {
            // Indexing the list throws if the id is missing, so every id other than the three
            // currency codes must exist in the card data.
            Card.BaseData cardBase = Card.Data.objectList[cardID];
            main_asset = cardBase.Icon() != null ? cardBase.Icon().texture : null;
            // The type icon path uses the text before the first underscore of the card id. For
            // example, an id of "A_3" loads Img/Cards/TypeIcon/A, and an id with no underscore
            // uses the whole id.
            icon_asset = Resources.Load<Texture>("Img/Cards/TypeIcon/" + cardBase.id.Split('_')[0]);
            txt.text = "x" + quantity;
        }
        // Reading Renderer.material gives this renderer its own material instance, so other cards
        // sharing the material keep their textures.
        main.material.mainTexture = main_asset;
        icon.material.mainTexture = icon_asset;
    }

    public void IdleCardStart()
    {
        if (_maxed)
        {
            gameObject.GetComponent<Animation>().Play("CardAnimation_Transform_part_1");
        }
        else
        {
            gameObject.GetComponent<Animation>().Play("CardAnimation_idle");
        }
    }

    public void IdleAfterChange()
    {
        gameObject.GetComponent<Animation>().Play("CardAnimation_idle");
    }

    public void ChangeTexture()
    {
        // The fixed "+30" text and the coin art replace whatever Init showed, ahead of the second
        // transform clip.
        txt.text = "+30";
        main.material.mainTexture = AssetBundleManager.GetAsset<Texture>(AssetBundleManager.BundleShopSprite, "Currencies_Coins_2", true);
        icon.material.mainTexture = Resources.Load<Texture>("Img/Currency/Icona_Coins");
        gameObject.GetComponent<Animation>().Play("CardAnimation_Transform_part_2");
    }
}

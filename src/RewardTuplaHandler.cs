/*
 * Fills one arena row of the rewards list. It sets title art from the arena bundle and the trophy
 * count needed, highlights the box when this is the player's current arena, and adds one image for
 * each lootbox in the arena's loot_w list.
 */
using UnityEngine;
using UnityEngine.UI;

using AssetBundles;

public class RewardTuplaHandler : MonoBehaviour {


    public Image title;
    public Text trophiesNeeded;
    public Transform rewardGrid;
    public GameObject rewardPrefab;
    public Sprite box_selected;
    public Image rewardBox;

    MultiplayerArenaData data;

    public void SetTupla(MultiplayerArenaData _data) {
        data = _data;

        title.sprite = AssetBundleManager.GetAsset<Sprite>(
            AssetBundleManager.BundleArenaSprite,
            data.icon,
            true
        );



        if (data != MultiplayerArenaData.first) {
            // The count shown is the previous arena's trophies_up, which is the threshold for
            // reaching this one. The first arena has no previous one, so it shows 0.
            trophiesNeeded.text = data.Prev().trophies_up.ToString();
        } else {
            trophiesNeeded.text = "0";
        }

        if (PlayerData.Arena.id == data.id) {
            rewardBox.sprite = box_selected;
        }

        // The callback gets each new Image and its index, and looks up that loot entry's sprite
        // name in LootboxData.
        UtilClass.InstantiateGuiGrid<Image>(rewardPrefab, rewardGrid.gameObject, _data.loot_w.Count, (img, i) => {
            img.sprite = AssetBundleManager.GetAsset<Sprite>(
                AssetBundleManager.BundleShopSprite,
                LootboxData.objectList[_data.loot_w[i].id].sprite,
                true
            );
            img.enabled = true;
        });
    }
}

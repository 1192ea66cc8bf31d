/*
 * Fills the multiplayer screen each time it is enabled. It shows the background, the current arena
 * sprite from the arena sprite bundle, the trophy count, and the next arena's icon. Button
 * handlers open the leaderboards panel, with player, top and friends boards of 20 trophy entries
 * each, or the arenas panel. BtnRaceClick first runs RaceHub.CheckLootbox; only in its callback
 * does it copy the navigation list to NavigationDataManager and start Arena matchmaking.
 */
using UnityEngine;
using UnityEngine.UI;


public class MultiplayerMenuHandler : MonoBehaviour
{
    [Header("References")]
    public GameObject background;
    public GameObject leaderboardsPanel;
    public LeaderboardHandler leaderboardPlayer;
    public LeaderboardHandler leaderboardTop;
    public LeaderboardHandler leaderboardFriends;

    [Header("STAGE PANEL")]
    public Image arenaImg;
    public Text trophyTxt;

    [Header("BUTTON ARENE")]
    public Image iconNextarena;
    public Text trophiesNextArena;

    [Header("PANELS")]
    public GameObject arenePanel;

    private void OnEnable()
    {
        Init();
    }

    void Init()
    {
        background.SetActive(true);

        arenaImg.sprite = AssetBundles.AssetBundleManager.GetAsset<Sprite>(AssetBundles.AssetBundleManager.BundleArenaSprite, PlayerData.Arena.icon, true);
        trophyTxt.text = PlayerData.Trophies.ToString();

        SetNextArenaButton(); 
    }

    void GetMultiplayerRace(MultiplayerArenaData data)
    {
        NavigationDataManager.ListaDiNavigazione = NavigationController.Instance.ListaDiNavigazione;
        MultiplayerManager.Matchmaking(GameType.Arena, null);
    }



    void SetNextArenaButton()
    {
        // The current arena's trophies_up is shown beside the next arena's icon.
        trophiesNextArena.text = PlayerData.Arena.trophies_up.ToString();
        iconNextarena.sprite = AssetBundles.AssetBundleManager.GetAsset<Sprite>(AssetBundles.AssetBundleManager.BundleArenaSprite, PlayerData.Arena.Next().icon, true);
    }

    public void BtnLeaderbords()
    {
        AudioManager.playEffect("Click_avanti");

        leaderboardsPanel.SetActive(true);
        leaderboardPlayer.Get(LeaderboardType.Player, "trophies", 20);
        leaderboardTop.Get(LeaderboardType.Top, "trophies", 20);
        leaderboardFriends.Get(LeaderboardType.Friends, "trophies", 20);
    }

    public void BtnBack()
    {
        AudioManager.playEffect("Click_back");

        leaderboardsPanel.SetActive(false);
    }

    public void BtnRaceClick()
    {
        RaceHub.CheckLootbox(string.Empty, GameType.Arena, () =>
        {
            AudioManager.playEffect("Click_race");
            GetMultiplayerRace(PlayerData.Arena);
        });
    }

    public void AreneClick()
    {
        AudioManager.playEffect("Click_avanti");
        arenePanel.SetActive(true);
    }
}

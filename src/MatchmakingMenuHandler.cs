/*
 * Runs the pre-race matchmaking screen and the static requests that feed it. RequestOpponents
 * fills the static matchmakingList from the trophy leaderboard around the player, and
 * MatchmakingFlow reads that list when it starts. MatchmakingFlow shows the player's bike, name
 * and trophies, and builds the opponent bike from MultiplayerManager.Replay. It then downloads
 * every candidate avatar plus the real opponent's. For a random time it cycles candidate names and
 * icons, then reveals MultiplayerManager's opponent and calls StartRace. RequestRace stores the
 * server race sequence for Arena games. StartRace logs analytics, loads the race and subtracts the
 * arena's trophies_l from the player's trophies.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MatchmakingMenuHandler : MonoBehaviour
{
    [Header("MATCH MAKING")]
    [SerializeField] private Vector2 matchmakingTime = new Vector2(2, 4); 

    [Header("PLAYER")]
    [SerializeField] private BikeBuilder playerBike;
    [SerializeField] private Image playerIcon;
    [SerializeField] private Text playerName; 

    [Header("OPPONENT")]
    [SerializeField] private BikeBuilder oppBike;
    [SerializeField] private Image oppIcon;
    [SerializeField] private Text oppName;
    /// <summary>
    /// Two stacked icon slots used as a sliding reel: slot 0 shows the outgoing icon, slot 1 the
    /// incoming one.
    /// </summary>
    [SerializeField] private Image[] oppIconMatch; 
    [SerializeField] private GameObject flash;
    [SerializeField] private GameObject vs;

    [Header("MONEY")]
    [SerializeField] private GUISlideIn infobarSlidein; 
    [SerializeField] private Image playerMoney;
    [SerializeField] private Text playerMoneyText;
    [SerializeField] private Image oppMoney;
    [SerializeField] private Text oppMoneyText;
    [SerializeField] private Image[] reward; 


    /// <summary>
    /// Static so the static RequestOpponents can fill it before this handler exists; once set it
    /// holds at most ten entries.
    /// </summary>
    private static PlayerLeaderboardEntry[] matchmakingList;
    /// <summary>
    /// Avatar sprites keyed by URL, used by both the candidate reel and the final opponent icon.
    /// </summary>
    private Dictionary<string, Sprite> matchmakingListPics; 

    private void Start()
    {
        StartCoroutine(MatchmakingFlow());
    }

    IEnumerator MatchmakingFlow()
    {
        // PLAYER 
        playerBike.Init(PlayerData.Instance.cardsEquip);
        playerBike.SetAnimPose(BikeBuilder.Anim.Matchmaking); 

        // OPPONENT 
        BikeReplay replay = new BikeReplay();
        // Parse gets a shallow copy of the replay dictionary, so changes to the dictionary itself
        // stay local.
        replay.Parse(new Dictionary<string, object>(MultiplayerManager.Replay));
        oppBike.Init(replay.cardsEquipped);
        // Kept hidden until the reveal, so the opponent bike appears together with the real name.
        oppBike.gameObject.SetActive(false); 

        infobarSlidein.ToZero();

        oppIcon.color = Color.clear;
        playerMoney.color = Color.clear;
        oppMoney.color = Color.clear;

        playerMoneyText.text = string.Empty;
        oppMoneyText.text = string.Empty;

        infobarSlidein.SlideIn(null, true);

        yield return CoroutineOptimization.WaitSeconds1;

        oppName.text = "\n" + LocalizedString.GetText("lbl_matchmaking_search") + "...";
        playerName.text = PlayerData.Instance.Name; 

        playerIcon.sprite = PlayfabManager.PlayerProfileIcon;

        playerMoneyText.text = PlayerData.Trophies.ToString();
        playerMoney.sprite = PlayfabManager.TrophyIcon;
        playerMoney.color = Color.white;

        reward[0].sprite = PlayerData.Arena.Icon;

        matchmakingListPics = new Dictionary<string, Sprite>();
        // Counts finished downloads, failed ones included; DownloadImageFromUrl calls back on
        // every path, including an empty URL.
        int dwnlCounter = 0; 
        for (int i = 0; i < matchmakingList.Length; i++)
        {
            StartCoroutine(DownloadImageFromUrl(matchmakingList[i].Profile.AvatarUrl, (url, avatar) =>
            {
                if(!string.IsNullOrEmpty(url) && !matchmakingListPics.ContainsKey(url))
                    matchmakingListPics.Add(url, PlayfabManager.ProfileIcon(avatar));
                dwnlCounter++; 
            }));
        }

        StartCoroutine(DownloadImageFromUrl(MultiplayerManager.OpponentImgURL, (url, avatar) =>
        {
            if (!string.IsNullOrEmpty(url) && !matchmakingListPics.ContainsKey(url))
                matchmakingListPics.Add(url, PlayfabManager.ProfileIcon(avatar));
            dwnlCounter++;
        }));

        int counter = 0;
        // Waits for one callback per candidate plus one for the real opponent: with 5 candidates,
        // the sixth callback ends the wait. The dots advance every half second meanwhile.
        while (dwnlCounter < matchmakingList.Length + 1)
        {
            oppName.text = "\n" + LocalizedString.GetText("lbl_matchmaking_search") + UtilClass.StringIncremental(".", ref counter);
            yield return CoroutineOptimization.WaitSeconds05;
        }

        float matchmakingTimer = UnityEngine.Random.Range(matchmakingTime.x, matchmakingTime.y);

        counter = 0;
        float horizontalSlideTimer = 0;
        // With no candidates this loop is skipped and the reveal follows at once.
        while (matchmakingList.Length > 0 && matchmakingTimer > 0)
        {
            matchmakingTimer -= Time.deltaTime;

            horizontalSlideTimer += Time.deltaTime;
            // Every 0.1 s the reel advances one entry and wraps after the last: with 3 entries the
            // names run 0, 1, 2, 0, ...
            if (horizontalSlideTimer >= 0.10f)
            {
                horizontalSlideTimer = 0;
                if (counter >= matchmakingList.Length)
                    counter = 0;

                oppName.text = matchmakingList[counter].DisplayName;

                // The current incoming icon moves to the outgoing slot before slot 1 receives the
                // next candidate.
                oppIconMatch[0].sprite = oppIconMatch[1].sprite;

                if(!string.IsNullOrEmpty(matchmakingList[counter].Profile.AvatarUrl) && !matchmakingListPics.ContainsKey(matchmakingList[counter].Profile.AvatarUrl))
                {
                    Debug.LogError(matchmakingList[counter].Profile.AvatarUrl);
                }

                // An empty or undownloaded avatar URL falls back to the default icon.
                oppIconMatch[1].sprite = !string.IsNullOrEmpty(matchmakingList[counter].Profile.AvatarUrl) && matchmakingListPics.ContainsKey(matchmakingList[counter].Profile.AvatarUrl) ?
                    PlayfabManager.ProfileIcon(matchmakingListPics[matchmakingList[counter].Profile.AvatarUrl]) : PlayfabManager.ProfileDefaultIcon;

                counter++;
            }

            // The offset grows with the timer: at 0.05 s slot 0 sits 40 units down and slot 1 at
            // 40. Both reach -80 and 0 just before the timer resets.
            oppIconMatch[0].transform.localPosition = new Vector3(0, -horizontalSlideTimer * 800, 0);
            oppIconMatch[1].transform.localPosition = new Vector3(0, -horizontalSlideTimer * 800 + 80, 0); 

            yield return null; 
        }

        oppIconMatch[0].transform.parent.gameObject.SetActive(false); 

        oppName.text = MultiplayerManager.OpponentName;
        oppIcon.sprite = !string.IsNullOrEmpty(MultiplayerManager.OpponentImgURL) && matchmakingListPics.ContainsKey(MultiplayerManager.OpponentImgURL) ? 
            PlayfabManager.ProfileIcon(matchmakingListPics[MultiplayerManager.OpponentImgURL]) : PlayfabManager.ProfileDefaultIcon;
        MultiplayerManager.opponentImg = oppIcon.sprite;
        oppIcon.color = Color.white;

        // Uses the replay's trophy count when present, otherwise the first list entry's stat; with
        // neither, no count is shown.
        oppMoneyText.text = !String.IsNullOrEmpty(MultiplayerManager.ReplayTrophies) ? MultiplayerManager.ReplayTrophies : matchmakingList.Length > 0 ? matchmakingList[0].StatValue.ToString() : string.Empty;
        oppMoney.sprite = PlayfabManager.TrophyIcon;
        oppMoney.color = Color.white;

        oppBike.gameObject.SetActive(true);
        oppBike.SetAnimPose(BikeBuilder.Anim.MatchmakingOpp); 

        flash.gameObject.SetActive(true);

        // One-second pauses order the reveal: flash, then VS, then the race start.
        yield return CoroutineOptimization.WaitSeconds1;
        vs.SetActive(true);

        yield return CoroutineOptimization.WaitSeconds1;

        StartRace();
    }

    IEnumerator FadeIn(Image img, float time)
    {
        img.color = Color.clear;
        float timer = 0; 
        while (timer < time)
        {
            timer += Time.deltaTime;
            img.color = Color.Lerp(Color.clear, Color.white, timer / time);
            yield return null; 
        }
        img.color = Color.white; 
    }

    /// <summary>
    /// Mediante playfab: scarica la lista dei possibili avversari 
    /// </summary>
    public static void RequestOpponents(Action callback)
    {
        // Up to 30 trophy-leaderboard entries around the player, with display name and avatar URL
        // included so the reel can show them.
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest()
        {
            StatisticName = "trophies",
            MaxResultsCount = 30,
            ProfileConstraints = new PlayerProfileViewConstraints() { ShowAvatarUrl = true, ShowDisplayName = true },  
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, (result) =>
        {
            for (int i = 0; i < result.Leaderboard.Count; i++)
            {
                Debug.Log("[MATCHMAKING MENU HANDLER] Matchmaked player " + i + ": => " + result.Leaderboard[i].DisplayName + " <> " + result.Leaderboard[i].Profile.AvatarUrl); 
                // The local player is matched by display name.
                if (result.Leaderboard[i].DisplayName == PlayerData.Instance.Name)
                {
                    result.Leaderboard.RemoveAt(i);
                }
            }

            // Random entries are removed until ten remain: 18 entries lead to 8 random removals.
            if (result.Leaderboard.Count > 10)
            {
                int lastTen = result.Leaderboard.Count - 10; 
                for (int i = 0; i < lastTen; i++)
                {
                    result.Leaderboard.RemoveAt(UnityEngine.Random.Range(0, result.Leaderboard.Count));
                }
            }


            matchmakingList = result.Leaderboard.ToArray();

            // Called only on success; on error the callback never runs and matchmakingList keeps
            // its previous value.
            if (callback != null)
                callback();
        },
        (error) =>
        {
            Debug.LogError("[MATCHMAKING MENU HANDLER] Error calling 'GetLeaderboardAroundPlayer' in PlayFabClientAPI:\n" + error.ErrorMessage);
        });
    }

    public static void RequestRace(GameType gameType, Action callback, Action callbackFailed = null)
    {
        // Only GameType.Arena is handled; any other type logs an error and neither callback runs.
        switch (gameType)
        {
            case GameType.Arena:
                MultiplayerManager.RequestRace(PlayerData.Arena.tracks, response =>
                {
                    // The sequence and game type are stored only when the request succeeds.
                    MultiplayerManager.SerializedSequence = response;
                    MultiplayerManager.currentGameType = gameType; 

                    if (callback != null)
                        callback();
                }, response =>
                {
                    if (callbackFailed != null)
                        callbackFailed();
                });
                break;
            default:
                Debug.LogError("[MATCHMAKING MENU HANDLER] Cannot request race for RaceType: " + gameType.ToString());
                break;
        }
    }

    /// <summary>
    /// Calls back exactly once with the URL and a sprite, or with null when the URL is empty or the
    /// download gives no texture.
    /// </summary>
    IEnumerator DownloadImageFromUrl(string url, Action<string, Sprite> callback)
    {
        Sprite avatar = null; 
        if (!string.IsNullOrEmpty(url))
        {
            Debug.Log("[MATCHMAKING MENU HANDLER] Dnwld img:" + url);
            WWW www = new WWW(url);
            yield return www;

            if (www != null && www.texture != null)
            {
                // The sprite spans the whole texture with a centred pivot.
                avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            }
            www.Dispose();
        }

        callback(url, avatar); 
    }

    void StartRace()
    {
        // Level-start event tagged "multiplayer", the Arena level type and the race id.
        Firebase.Analytics.Parameter[] parameter = {
                    new Firebase.Analytics.Parameter(
            Firebase.Analytics.FirebaseAnalytics.ParameterLevelName, "multiplayer"),
          new Firebase.Analytics.Parameter("level_type", GameType.Arena.ToString()),
          new Firebase.Analytics.Parameter(
            Firebase.Analytics.FirebaseAnalytics.ParameterLevel, MultiplayerManager.raceId),
        };
        Firebase.Analytics.FirebaseAnalytics.LogEvent(
          Firebase.Analytics.FirebaseAnalytics.EventLevelStart, parameter);

        Debug.Log("[MATCHMAKING MENU HANDLER] Start race with id '" + MultiplayerManager.raceId + "' on track '" + Race.FromId(MultiplayerManager.raceId).track + "'."); 
        RaceHub.LoadRace(MultiplayerManager.raceId, GameType.Arena);
        // The old trophy count is recorded before trophies_l is subtracted, and the reduced total
        // is saved straight away.
        RaceHub.trophiesOld = PlayerData.Trophies; 
        PlayerData.Trophies -= PlayerData.Arena.trophies_l; 
        PlayfabManager.SavePlayerStats();
    }
}

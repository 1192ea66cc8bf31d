/*
 * Fetches a PlayFab leaderboard and turns it into a dictionary keyed by player ID. The leaderboard
 * can be the top entries, the entries around the current player, or the player's friends. Get
 * picks the request by type and sets a busy flag, which the request's success or error callback
 * clears. On success the dictionary is stored in leaderboard and handed to the caller's callback.
 * When a parent container is set, Populate then draws one instantiated row prefab per entry and
 * resizes the container to fit.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0618 // Tipo ou membro obsoleto
public class LeaderboardHandler : MonoBehaviour
{
    public RectTransform leaderboardParent;
    public GameObject loadingSpinner;
    /// <summary>
    /// Holds the result of the most recent successful request; each new result replaces it rather
    /// than merging with it.
    /// </summary>
    [HideInInspector] public Dictionary<string, LeaderboardData> leaderboard;
    public string prefableaderboardName = "leaderboardPrefab";
    /// <summary>
    /// Loaded once from Resources under UI/ on the first Populate call, then reused.
    /// </summary>
    private GameObject prefabLeaderboard;
    private List<GameObject> leaderboardGoList;

    #region Request
    /// <param name="type">Ranking geral, local, amigos...</param>
    /// <param name="statisticName">Tabela de lideres que quer procurar</param>
    /// <param name="entries">Quantidade de "players" que retorna na tabela de lideres</param>
    /// <param name="callback">Callback para saber quando terminou</param>
    /// <param name="scoreMod">Formatar o score para apresentar de outro modo que nao seja inteiro(string pre e pos numero)</param>
    private bool getting = false;

    public void Get(LeaderboardType type, string statisticName, int entries = 5, Action<Dictionary<string, LeaderboardData>> callback = null, Func<string, string> scoreMod = null)
    {
        // While a request is in flight, further calls return at once without invoking their
        // callback, so a second request made before the first completes is dropped, not queued.
        if (getting) return;
        getting = true;
        switch (type)
        {
            // Top instead of global
            case LeaderboardType.Top:
                RequestLeaderboardTOP(statisticName, entries, callback, scoreMod);
                break;
            case LeaderboardType.Player:
                RequestLeaderboardPLAYER(statisticName, entries, callback, scoreMod);
                break;
            case LeaderboardType.Friends:
                RequestLeaderboardFRIENDS(statisticName, entries, callback, scoreMod);
                break;
            // No request is sent for other types, so the busy flag must be released here or every
            // later call would be blocked.
            default:
                Debug.LogError("TODO LeaderboardType: " + type.ToString());
                this.Clear();
                getting = false;
                break;
        }
    }

    public void Populate(Dictionary<string, LeaderboardData> leaderboadDict, Func<string, string> scoreMod = null)
    {
        loadingSpinner.SetActive(false);
        if (prefabLeaderboard == null) prefabLeaderboard = Resources.Load<GameObject>("UI/" + prefableaderboardName);
        if (leaderboardParent == null) return;

        // Removes the previous rows first. Unity's Destroy takes effect at the end of the frame,
        // so the old rows remain children of the container until then.
        this.Clear();
        RectTransform rt = null;
        leaderboardGoList = new List<GameObject>();
        foreach (KeyValuePair<string, LeaderboardData> item in leaderboadDict)
        {
            rt = Instantiate(prefabLeaderboard).GetComponent<RectTransform>();
            rt.SetParent(leaderboardParent.transform, false);
            leaderboardGoList.Add(rt.gameObject);
            LeaderboardPrefab lbp = rt.transform.GetComponent<LeaderboardPrefab>();

            // Positions are zero-based, so position 0 is shown as 1.
            lbp.posText.text = (item.Value.pos + 1).ToString();
            lbp.nameText.text = item.Value.name;
            if (scoreMod != null) lbp.scoreText.text = scoreMod(item.Value.score.ToString());
            else lbp.scoreText.text = item.Value.score.ToString();

            // Highlights only the row whose key equals the local player's ID.
            lbp.selector.gameObject.SetActive(item.Key == PlayerData.Instance.PlayerId);
        }
        // rt stays null when the dictionary is empty, so the container keeps its current size.
        if (rt)
        {
            // Height is the row height times the count plus the layout spacing between rows: 5
            // rows of 100 with spacing 10 give 5×100 + 10×4 = 540.
            leaderboardParent.sizeDelta = new Vector2(leaderboardParent.sizeDelta.x, rt.sizeDelta.y * (leaderboadDict.Count) + leaderboardParent.GetComponent<VerticalLayoutGroup>().spacing * (leaderboadDict.Count - 1));
        }
    }

    /// <summary>
    /// Destroys every child of the container, including any that Populate did not create.
    /// </summary>
    public void Clear()
    {
        if (leaderboardParent == null) return;
        for (int i = leaderboardParent.childCount - 1; i >= 0; i--)
        {
            Destroy(leaderboardParent.GetChild(i).gameObject);
        }
    }

    private void RequestLeaderboardTOP(string statisticName, int entries, Action<Dictionary<string, LeaderboardData>> callback, Func<string, string> scoreMod = null)
    {
        // Starts at rank 0, so this returns the leading entries of the statistic.
        var request = new GetLeaderboardRequest
        {
            StatisticName = statisticName, // StatisticName which contain player scores
            StartPosition = 0,
            MaxResultsCount = entries
        };
        PlayFabClientAPI.GetLeaderboard(
            request,
            result =>
            {
                leaderboard = GetLeaderboardDict(result.Leaderboard); //Posicao 0 == -1
                callback?.Invoke(leaderboard);
                // The caller's callback runs before the rows are built.
                if (leaderboardParent != null) Populate(leaderboard, scoreMod);

                getting = false;
            },
            error => { getting = false; loadingSpinner.SetActive(false); onLeaderboardError(error); }
        );
    }

    private void RequestLeaderboardPLAYER(string statisticName, int entries, Action<Dictionary<string, LeaderboardData>> callback, Func<string, string> scoreMod = null)
    {
        // With no player ID given, PlayFab returns the window of entries around the logged-in
        // player.
        var request = new GetLeaderboardAroundPlayerRequest
        {
            StatisticName = statisticName,
            MaxResultsCount = entries
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(
            request,
            result =>
            {
                leaderboard = GetLeaderboardDict(result.Leaderboard); //Posicao 0 == -1
                callback?.Invoke(leaderboard);
                if (leaderboardParent != null) Populate(leaderboard, scoreMod);

                getting = false;
            },
            error => { getting = false; loadingSpinner.SetActive(false); onLeaderboardAroundPlayerError(error); }
        );
    }

    private void RequestLeaderboardFRIENDS(string statisticName, int entries, Action<Dictionary<string, LeaderboardData>> callback, Func<string, string> scoreMod = null)
    {
        // Asks PlayFab to include Facebook friends alongside the player's PlayFab friends.
        var request = new GetFriendLeaderboardAroundPlayerRequest
        {
            StatisticName = statisticName,
            IncludeFacebookFriends = true,
            MaxResultsCount = entries
        };
        PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(
            request,
            result =>
            {
                leaderboard = GetLeaderboardDict(result.Leaderboard); //Posicao 0 == -1
                callback?.Invoke(leaderboard);
                if (leaderboardParent != null) Populate(leaderboard, scoreMod);

                getting = false;
            },
            error => { getting = false; loadingSpinner.SetActive(false); onFriendLeaderboardError(error); }
        );
    }

    /// <summary>
    /// Builds the dictionary keyed by each entry's Profile.PlayerId, storing the display name, stat
    /// value and zero-based position. Entries with a stat value of 0 are left out, so rows with a
    /// score of 0 never appear.
    /// </summary>
    private Dictionary<string, LeaderboardData> GetLeaderboardDict(List<PlayerLeaderboardEntry> leaderboard)
    {
        Dictionary<string, LeaderboardData> dict = new Dictionary<string, LeaderboardData>();
        foreach (var eachPlayer in leaderboard)
        {
            if (!dict.ContainsKey(eachPlayer.PlayFabId) && eachPlayer.StatValue != 0)
            {
                dict.Add(eachPlayer.Profile.PlayerId, new LeaderboardData(eachPlayer.DisplayName, eachPlayer.StatValue, eachPlayer.Position));
            }
        }
        return dict;
    }

    /// <summary>
    /// These error handlers are shared by every instance and only log the message; the request's
    /// error callback hides the spinner first.
    /// </summary>
    private static Action<PlayFabError> onLeaderboardError = (error) => Debug.LogError("Error calling GetLeaderboard in Cloud Script:\n" + error.ErrorMessage);
    private static Action<PlayFabError> onLeaderboardAroundPlayerError = (error) => Debug.LogError("Error calling GetLeaderboardAroundPlayer in Cloud Script:\n" + error.ErrorMessage);
    private static Action<PlayFabError> onFriendLeaderboardError = (error) => Debug.LogError("Error calling GetFriendLeaderboardAroundPlayer in Cloud Script:\n" + error.ErrorMessage);
    #endregion
}

/*
 * Defines race data: career main-event records, an abstract Race with goal text and trick checks,
 * its two concrete kinds, each with a static lookup table by ID, and multiplayer arena records.
 * Race.FromId resolves an ID against the race list table and then the arena race table, and builds
 * a bare RaceList for empty or debug-track IDs. Trick goals are read from the goal array by
 * position: front flips, back flips, then wheelie time. MultiplayerArenaData finds neighbouring
 * arenas by changing the number in its ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainEventCareerData
{
    public string id;
    public string champion;
    public string icon;
    public int wins;
    public int dif_min;
    public int dif_max;
    public string race_id;
    public string card;
    public string pos;

    public static Dictionary<string, MainEventCareerData> objectList = new Dictionary<string, MainEventCareerData>();
}

public abstract class Race
{
    public const string debugTrack = "DEBUGTRACK:";

    public string id;
    public string displayName;
    public int set;
    public RaceType type;
    public int laps;
    public int timeMax;

    public string track = "TrackSpline";
    /// <summary>
    /// Starts with one slot, so trick code reading goal[1] or goal[2] needs a longer goal array
    /// from the loaded data.
    /// </summary>
    public float[] goal = new float[1];

    public string GoalText()
    {
        // A one-on-one race's goal is its lap count, which only the race itself knows.
        return type == RaceType.OneOnOne ? laps + " " + LocalizedString.GetText("lbl_laps") : GoalText(type, goal);
    }

    public static string GoalText(RaceType type, float[] goal)
    {
        // Uses the goal as its own check array, so each trick part appears only when its own goal
        // is above zero.
        return GoalText(type, goal, goal);
    }

    public static string GoalText(RaceType type, float[] goal, float[] goalCheck)
    {
        string goalText = string.Empty;

        switch (type)
        {
            // Unhandled types show the first goal value as is and log an error.
            default:
                goalText += goal[0];
                Debug.LogError("[RACE] TODO RaceType case: " + type.ToString());
                break;
            case RaceType.Distance:
                goalText += goal[0] + " m.";
                break;
            case RaceType.Endurance:
                goalText += goal[0] + " m.";
                break;
            case RaceType.OneOnOne:
                // Without the race there is no lap count here; Race.GoalText() gives it.
                goalText += "_race.laps + \" \" + LocalizedString.GetText(\"lbl_laps\")";
                break;
            case RaceType.TimeAttack:
                goalText += goal[0] + " " + LocalizedString.GetText("lbl_tr_s");
                break;
            case RaceType.Trick:
                goalText += TrickText(goal, goalCheck);
                break;
            case RaceType.TrickDuel:
                goalText += TrickText(goal, goalCheck);
                break;
        }
        return goalText;
    }
    private static string TrickText(float[] goal, float[] goalCheck)
    {
        // Wheelie time is kept in hundredths, e.g. goal {3, 0, 250} gives the front flip text for
        // 3, skips back flips, then adds " + 2.5" with the wheelie label.
        string goalText = goalCheck[0] > 0 ? goal[0].ToString("#0") + " " + LocalizedString.GetText("lbl_ff") : string.Empty;
        if (goal.Length > 1)
            goalText += goalCheck[1] > 0 ? " + " + goal[1].ToString("#0") + " " + LocalizedString.GetText("lbl_bf") + " " : string.Empty;
        if (goal.Length > 2)
            goalText += goalCheck[2] > 0 ? " + " + (goal[2] / 100).ToString("#0.0#") + " " + LocalizedString.GetText("lbl_wt") : string.Empty;
        return goalText;
    }

    public string TrickType()
    {
        // The first positive part, checked in order front flip, back flip, wheelie, decides which
        // stat key is returned.
        if (type != RaceType.Trick && type != RaceType.TrickDuel)
            return string.Empty;
        else if (goal[0] > 0)
            return "st_front_flip";
        else if (goal.Length > 1 && goal[1] > 0)
            return "st_back_flip";
        else if (goal.Length > 2 && goal[2] > 0)
        {
            return "st_time_wheelie";
        }
        return string.Empty;
    }

    public bool TrickGoalReached(Dictionary<string, int> gameStats)
    {
        if (type != RaceType.Trick && type != RaceType.TrickDuel)
            return false;
        // Needs all three stat keys and at least three goal entries, or it throws.
        return gameStats["st_front_flip"] >= goal[0] && gameStats["st_back_flip"] >= goal[1] && gameStats["st_time_wheelie"] >= goal[2];
    }

    public string DisplayNameLocalized()
    {
        return LocalizedString.GetText(displayName);
    }

    public static Race FromId(string id)
    {
        // No ID gives a fresh RaceList with defaults; "DEBUGTRACK:Hills" gives one whose track is
        // "Hills", the second colon-separated part.
        if (string.IsNullOrEmpty(id))
            return new RaceList();
        else if (id.Contains(debugTrack))
            return new RaceList() { track = id.Split(':')[1] };
        else if (RaceList.objectList.ContainsKey(id))
            return RaceList.objectList[id];
        else if (RaceArena.objectList.ContainsKey(id))
            return RaceArena.objectList[id];
        return null;
    }
}

public class RaceList : Race
{
    public int difficulty;
    public string[] replays;

    public int xp_w;
    public int xp_l;
    public string loot_w;

    public int rew_w;
    public CurrencyType rew_w_cur;

    public bool main_event;

    public static Dictionary<string, RaceList> objectList = new Dictionary<string, RaceList>();
    public static RaceList zero = new RaceList();
}

public class RaceArena : Race
{
    public static Dictionary<string, RaceArena> objectList = new Dictionary<string, RaceArena>();
}

[System.Serializable]
public class MultiplayerArenaData
{
    public string id;
    public string name;
    public string icon;
    public int trophies_up;
    public int trophies_down;
    public int trophies_w;
    public int trophies_l;
    public CurrencyType rew_cur;
    public int rew;
    public int xp_w;
    public int xp_l;
    public List<IdProbability> loot_w;
    public string[] tracks;

    private Sprite iconSprite;

    /// <summary>
    /// Unlike the race tables, this one starts null and must be assigned before Prev, Next or the
    /// arena panel enumerate it.
    /// </summary>
    public static Dictionary<string, MultiplayerArenaData> objectList;
    public static MultiplayerArenaData first;
    public static MultiplayerArenaData last;

    public Sprite Icon
    {
        get
        {
            // Loaded on first read and cached; a null result is fetched again next time.
            if (iconSprite == null)
                iconSprite = AssetBundles.AssetBundleManager.GetAsset<Sprite>(AssetBundles.AssetBundleManager.BundleArenaSprite, icon, true);
            return iconSprite;
        }
    }

    public MultiplayerArenaData Prev()
    {
        // Keeps the first two characters and parses the rest as a number, so "XY05" looks up
        // "XY04", formatted to at least two digits; first returns itself, and an absent neighbour
        // ID throws KeyNotFoundException.
        return this != first ? objectList[id.Remove(2, id.Length - 2) + (int.Parse(id.Remove(0, 2)) - 1).ToString("00")] : first;
    }

    public MultiplayerArenaData Next()
    {
        // Same as Prev, stepping up by one, and last returns itself.
        return this != last ? objectList[id.Remove(2, id.Length - 2) + (int.Parse(id.Remove(0, 2)) + 1).ToString("00")] : last;
    }
}

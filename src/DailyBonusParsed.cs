using UnityEngine;

/// <summary>
/// Parsed daily bonus entry with the player's login-streak data.
/// </summary>
public class DailyBonusParsed
{
    public string id;
    public int type;
    public string icon;
    public int quantity;
    public string iddt;

    public int LoginStreak;
    public string NextEligibleGrant;

}

using System;
using UnityEngine;

/// <summary>
/// Keys para acessar os tempos salvos no aparelho do usuario
/// </summary>
public static class UtilityTimes
{
    //times
    public const string KeyRaces = "races";
    public const string KeyRacesReview = "racesreview";
    public const string KeyRacesReviewRefused = "racesreviewrefused";
    public const string KeyFbLinkRaces = "fblinkraces";
    public const string KeyFbLinkTimes = "fblinktimes";

    //logins
    public const string KeyLogins = "logins";
    public const string KeyLastLogin = "lastlogin";

    //bundles
    public const string KeyBundlePackRequest = "bundlepackrequest";

    //sets um timer propio
    public static void SetTimer(string key) => PlayerPrefs.SetString(key, DateTime.UtcNow.ToString());
    /// <summary>
    /// The time is stored as given, with no conversion to UTC. GetTimer compares it against
    /// DateTime.UtcNow, so pass a UTC time or the result shifts by the local offset.
    /// </summary>
    public static void SetTimer(string key, DateTime timeStart) => PlayerPrefs.SetString(key, timeStart.ToString());

    //sets o tempo para a chave gerando o timer de todoaa a contagem (1 segundo antes da primeira vez)
    public static TimeSpan GetTimer(string key) => DateTime.Parse(PlayerPrefs.GetString(key, DateTime.UtcNow.AddSeconds(-1).ToString())) - DateTime.UtcNow;

    /// <summary>
    /// The sign follows GetTimer, which is stored time minus now. A timer set 90 seconds ago gives
    /// -90, and a key never set gives about -1 because the fallback is now minus one second.
    /// </summary>
    public static double GetTimerSeconds(string key) => GetTimer(key).TotalSeconds;

    //sets um contador que comeca do 0 ate X sem resetar nunca(zera no logoff ou desinstalar)
    public static void SetCounterIncrement(string key, int value = 1) => PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
    /// <summary>
    /// Overwrites the count. SetCounterIncrement adds to the stored value instead, reading 0 for a
    /// missing key, so its first default call stores 1.
    /// </summary>
    public static void SetCounter(string key, int value) => PlayerPrefs.SetInt(key, value);

    public static int GetCounter(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);

    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

    /// <summary>
    /// Only a stored 1 reads as true; any other stored int reads as false.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false) => (PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1);
}

/*
 * Holds service identifiers for PlayFab, Facebook, AdMob, an asset bundle store and Firebase as
 * two sets of static strings, one for test and one for production. The get properties choose
 * between the sets on every read, based on the TEST flag, so changing TEST at runtime affects all
 * later lookups. The AdMob getters return only the Android values. The iOS and Firebase fields
 * have no getter, so code that needs them reads the fields directly.
 */
using UnityEngine;

public static class KeyMaster
{
    /// <summary>
    /// Defaults to false, so every getter returns production values until this is set to true.
    /// </summary>
    public static bool TEST;

    public static string getPlayFabID => TEST ? PlayfabIDTest : PlayfabID;
    public static string getFacebookID => TEST ? FacebookIDTest : FacebookID;
    public static string getAdmob => TEST ? AdMobAndIDTest : AdMobAndID;
    public static string getAdmobRewardVideo => TEST ? AdMobAndRewardedVideoTest : AdMobAndRewardedVideo;
    public static string getAdmobInterstitial => TEST ? AdMobAndInterstitialTest : AdMobAndInterstitial;
    public static string getAssetBundleBucket => TEST ? AssetBundleBucketTest : AssetBundleBucket;
    /// <summary>
    /// Test mode has a single API key, while production returns the Android key rather than the iOS
    /// or UNITY field.
    /// </summary>
    public static string getAssetBundleApiKey => TEST ? AssetBundleApiKeyTest : AssetBundleApiANDROID;

    [Header("Test")]
    public static string PlayfabIDTest = "YOUR_PLAYFAB_TITLE_ID_TEST";
    public static string FacebookIDTest = "YOUR_FACEBOOK_APP_ID_TEST";
    public static string AdMobIosIDTest = "YOUR_ADMOB_IOS_APP_ID_TEST";
    public static string AdMobIosRewardedVideoTest = "YOUR_ADMOB_IOS_REWARDED_UNIT_ID_TEST";
    public static string AdMobIosInterstitialTest = "YOUR_ADMOB_IOS_INTERSTITIAL_UNIT_ID_TEST";
    public static string AdMobAndIDTest = "YOUR_ADMOB_ANDROID_APP_ID_TEST";
    public static string AdMobAndRewardedVideoTest = "YOUR_ADMOB_ANDROID_REWARDED_UNIT_ID_TEST";
    public static string AdMobAndInterstitialTest = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID_TEST";
    public static string AssetBundleBucketTest = "YOUR_ASSET_BUNDLE_BUCKET_TEST";
    public static string AssetBundleApiKeyTest = "YOUR_ASSET_BUNDLE_API_KEY_TEST";
    public static string FirebaseAndroidTest = string.Empty;
    public static string FirebaseIOSTest = string.Empty;

    /// <summary>
    /// All fields are public and writable, so their values can be replaced at runtime before the
    /// getters read them.
    /// </summary>
    [Header("Production")]
    public static string PlayfabID = "YOUR_PLAYFAB_TITLE_ID";
    public static string FacebookID = "YOUR_FACEBOOK_APP_ID";
    public static string AdMobIosID = "YOUR_ADMOB_IOS_APP_ID";
    public static string AdMobIosRewardedVideo = "YOUR_ADMOB_IOS_REWARDED_UNIT_ID";
    public static string AdMobIosInterstitial = "YOUR_ADMOB_IOS_INTERSTITIAL_UNIT_ID";
    public static string AdMobAndID = "YOUR_ADMOB_ANDROID_APP_ID";
    public static string AdMobAndRewardedVideo = "YOUR_ADMOB_ANDROID_REWARDED_UNIT_ID";
    public static string AdMobAndInterstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";
    public static string AssetBundleBucket = "YOUR_ASSET_BUNDLE_BUCKET";
    public static string AssetBundleApiUNITY = string.Empty;
    public static string AssetBundleApiIOS = "YOUR_ASSET_BUNDLE_API_KEY_IOS";
    public static string AssetBundleApiANDROID = "YOUR_ASSET_BUNDLE_API_KEY_ANDROID";
    public static string AndroidAd = string.Empty;
    public static string FirebaseAndroid = "YOUR_FIREBASE_ANDROID_APP_ID";
    public static string FirebaseIOS = "YOUR_FIREBASE_IOS_APP_ID";
}

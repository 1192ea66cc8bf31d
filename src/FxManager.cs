/*
 * A scene singleton that spawns coin effects and supplies the transforms they fly to. Awake stores
 * the instance, and every static member except SetCoinTarget goes through it, so an awakened
 * FxManager must exist before they are called. Targets come from static overrides set with
 * SetCoinTarget, falling back to entries in coinTargets. The drop methods clone a prefab from
 * coins, parent it under the manager and place it near the drop point. The clones then ask
 * GetCoinTarget where to fly.
 */
using UnityEngine;

public class FxManager : MonoBehaviour
{
    #region Singleton
    private static FxManager singleton;
    public static FxManager Singleton
    {
        get { return singleton; }
    }
    private void Awake()
    {
        // The last instance to run Awake becomes the singleton; before any Awake the static
        // members that read it throw.
        singleton = this;
    }
    #endregion
    #region Static
    private static Transform coinC1Target;
    private static Transform coinC2Target;

    public static Transform CoinC1Target
    {
        // Unity's overloaded == also treats a destroyed override as null, so a target that was
        // destroyed falls back to coinTargets[0].
        get { return coinC1Target == null ? singleton.coinTargets[0] : coinC1Target; }
    }

    public static Transform CoinC2Target
    {
        get { return coinC2Target == null ? singleton.coinTargets[1] : coinC2Target; }
    }
    public static void SetCoinTarget(CurrencyType type, GameObject target)
    {
        SetCoinTarget(type, target.transform);
    }
    public static void SetCoinTarget(CurrencyType type, Transform target)
    {
        switch (type)
        {
            case CurrencyType.C1:
                coinC1Target = target;
                break;
            case CurrencyType.C2:
                coinC2Target = target;
                break;
        }
    }
    public static Transform GetCoinTarget(CurrencyType type)
    {
        switch (type)
        {
            case CurrencyType.C1:
                return CoinC1Target;
            case CurrencyType.C2:
                return CoinC2Target;
            // Any currency other than C1 and C2 flies to the C1 target.
            default:
                return CoinC1Target;
        }
    }
    public static void DropCoins(CurrencyType type, int coinN, Vector3 pos, Vector3 randomOffset = default(Vector3))
    {
        // The enum's integer value is the index into coins, so the order of that array has to
        // follow CurrencyType's values.
        singleton._DropCoins(coinN, (int)type, pos, randomOffset);
    }

    public static void DropCoinsC1(int coinN)
    {
        singleton._DropCoinsRandom(coinN, 0);
    }

    public static void DropCoinsC2(int coinN)
    {
        singleton._DropCoinsRandom(coinN, 1);
    }
    #endregion

    public GameObject[] coins;
    public Transform[] coinTargets;

    private void _DropCoinsRandom(int coinN, int index)
    {
        // Drops from the manager's own position with an offset limit of half the screen minus 100
        // on each axis; on a 1920×1080 screen that is (860, 440, 0).
        _DropCoins(coinN, index, transform.position, new Vector3(Screen.width / 2f - 100, Screen.height / 2f - 100, 0));
    }

    private void _DropCoins(int coinN, int index, Vector3 pos, Vector3 offsetMax)
    {
        if (coinTargets == null) return;
        for (int i = 0; i < coinN; i++)
        {
            GameObject coin = Instantiate(coins[index], Vector3.zero, Quaternion.identity, transform);
            // The drop point is turned into an offset from the manager before RandomOffset is
            // applied, and that result becomes the clone's local position.
            coin.transform.localPosition = (pos - transform.position).RandomOffset(offsetMax);
        }
    }

    private Quaternion RandomRot()
    {
        return Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f)));
    }
}

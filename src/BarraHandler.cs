/*
 * Drives the top bar showing the player's name, profile image, level, boosters and two currencies.
 * OnEnable fills the labels and records both currency values as last seen. Each frame, Update
 * rewrites the labels, and when a currency differs from its last seen value it starts a counting
 * animation from the old value to the new one, with a looping sound, then stores the new value.
 * The shop buttons either go to the shop with a requested tab or switch the tab of the shop
 * already open. The static instance lets other code set the profile image and name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;


public class BarraHandler : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Closed by both currency buttons before they navigate or switch tabs, and opened by
    /// GotoSettings.
    /// </summary>
    [SerializeField] public GameObject settingsPanel;  //panel INFO SETT

    [Header("References")]
    public Image profileImage;
    public Text nameLabel;

    public Text coinLabel;

    public Text gemLabel;
    public Text lvlLabel;
    public Text boosterLabel;
    public static BarraHandler instance;

    /// <summary>
    /// Last currency values shown; Update compares the live values against them to detect a change
    /// and its direction.
    /// </summary>
    int coinsPrecedenti;
    int gemPrecedenti;
    /// <summary>
    /// Per-step sizes for large-gap counts, one per currency and direction, recomputed each time a
    /// count starts, so a newer count of the same kind overwrites the value an older one is still
    /// reading.
    /// </summary>
    float quantoAumentaCoin, quantoAumentaGem, quantoDiminuisceGem, quantoDiminuisceCoin;

    #endregion
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        nameLabel.text = PlayerData.Instance.Name;
        profileImage.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
        // Recording the values here means a change made while the bar was hidden shows at once,
        // with no count.
        coinsPrecedenti = PlayerData.Instance.curr1;
        gemPrecedenti = PlayerData.Instance.curr2;
        lvlLabel.text = PlayerData.Level.ToString();
        boosterLabel.text = PlayerData.Instance.bo.ToString();
        coinLabel.text = GetText(PlayerData.Instance.curr1);
        gemLabel.text = GetText(PlayerData.Instance.curr2);
    }

    // Update is called once per frame
    void Update()
    {
        // Labels are rewritten every frame, alongside any running count that also writes them.
        coinLabel.text = GetText(PlayerData.Instance.curr1);
        gemLabel.text = GetText(PlayerData.Instance.curr2);
        boosterLabel.text = PlayerData.Instance.bo.ToString();
        if (coinsPrecedenti != PlayerData.Instance.curr1)
        {
            // A drop counts down and a rise counts up; both start the same looping sound, which
            // the count stops when it ends.
            if (DataManager.Instance.playerData.curr1 < coinsPrecedenti)
            {
                AudioManager.playEffectLoop("Added_money_Loop");
                // Started on DataManager's instance, so the count belongs to that object and keeps
                // going if this bar is disabled.
                DataManager.Instance.StartCoroutine(CounterBackCoin(coinLabel, coinsPrecedenti, PlayerData.Instance.curr1));
            }
            else
            {
                AudioManager.playEffectLoop("Added_money_Loop");
                DataManager.Instance.StartCoroutine(CounterCoin(coinLabel, coinsPrecedenti, PlayerData.Instance.curr1));
            }
            // Stored at once, so a further change during a running count starts a second count
            // from this value.
            coinsPrecedenti = PlayerData.Instance.curr1;

        }
        if (gemPrecedenti != PlayerData.Instance.curr2)
        {
            if (PlayerData.Instance.curr2 < gemPrecedenti)
            {
                AudioManager.playEffectLoop("Added_banknote");
                DataManager.Instance.StartCoroutine(CounterBackGem(gemLabel, gemPrecedenti, PlayerData.Instance.curr2));
            }
            else
            {
                AudioManager.playEffectLoop("Added_banknote");
                DataManager.Instance.StartCoroutine(CounterGem(gemLabel, gemPrecedenti, PlayerData.Instance.curr2));
            }
            gemPrecedenti = PlayerData.Instance.curr2;

        }
    }

    public void HardClick()
    {
        settingsPanel.SetActive(false);
        // Outside the shop, the wanted tab is left in ShopHandler.openPosition before navigating;
        // inside the shop, the tab is switched directly.
        if (MenuNavigationManager.Instance.CurrentPosition() != navPosition.shop)
        {
            ShopHandler.openPosition = "hard";
            MenuNavigationManager.Instance.Goto("shop", navPosition.shop);
        }
        else
        {
            ShopHandler.instance.HardClick();
        }
    }

    public void SoftClick()
    {
        settingsPanel.SetActive(false);
        // Same routing as HardClick, with the soft tab.
        if (MenuNavigationManager.Instance.CurrentPosition() != navPosition.shop)
        {
            ShopHandler.openPosition = "soft";
            MenuNavigationManager.Instance.Goto("shop", navPosition.shop);
        }
        else
        {
            ShopHandler.instance.SoftClick();
        }
    }
    public void GotoSettings()
    {
        settingsPanel.SetActive(true);
    }
    IEnumerator CounterCoin(Text _label, int da, int a)
    {
        float partenza = da;
        float arrivo = a;
        float quanto = arrivo - partenza;
        // Gaps over 100 move in 150 equal float steps with a wait between them, e.g. 1000 to 2500
        // adds 10 per step.
        if (quanto > 100f)
        {
            quantoAumentaCoin = quanto / 150f;
            while (partenza < arrivo)
            {
                partenza += quantoAumentaCoin;
                // These writes skip GetText, so no group separators show during or at the end of
                // this path.
                _label.text = "" + (int)partenza;
                yield return CoroutineOptimization.WaitSeconds001;
            }
            // Float steps can land past the target, so the value is pinned to it before the last
            // write.
            partenza = arrivo;
            _label.text = "" + (int)partenza;
        }
        else
        {
            // Smaller gaps move one integer step per frame, shrinking as the gap closes: 50 to 75
            // adds 2 eight times to reach 66, then 1 nine times.
            while (da < a)
            {
                if (a - da > 2000)
                {
                    da += 200;
                }
                else if (a - da > 1000)
                {
                    da += 100;
                }
                else if (a - da > 100)
                {
                    da += 10;
                }
                else if (a - da > 10)
                {
                    da += 2;
                }
                else
                {
                    da += 1;
                }
                _label.text = GetText(da);
                yield return null;
            }
        }
        // Stops the loop Update started, whichever path ran.
        AudioManager.stopEffectNOW("Added_money_Loop");
    }
    /// <summary>
    /// Same as CounterCoin, for the second currency and its sound.
    /// </summary>
    IEnumerator CounterGem(Text _label, int da, int a)
    {
        float partenza = da;
        float arrivo = a;
        float quanto = arrivo - partenza;
        if (quanto > 100f)
        {
            quantoAumentaGem = quanto / 150f;
            while (partenza < arrivo)
            {
                partenza += quantoAumentaGem;
                _label.text = "" + (int)partenza;
                yield return CoroutineOptimization.WaitSeconds001;
            }
            partenza = arrivo;
            _label.text = "" + (int)partenza;
        }
        else
        {
            while (da < a)
            {
                if (a - da > 2000)
                {
                    da += 200;
                }
                else if (a - da > 1000)
                {
                    da += 100;
                }
                else if (a - da > 100)
                {
                    da += 10;
                }
                else if (a - da > 10)
                {
                    da += 2;
                }
                else
                {
                    da += 1;
                }
                _label.text = GetText(da);
                yield return null;
            }
        }
        AudioManager.stopEffectNOW("Added_banknote");
    }
    IEnumerator CounterBackGem(Text _label, int da, int a)
    {
        float partenza = da;
        float arrivo = a;
        // Drops over 100 fall in 100 equal steps, e.g. 500 to 200 removes 3 per step; smaller
        // drops fall by 2 while the gap is over 10, then by 1.
        float quanto = partenza - arrivo;
        if (quanto > 100f)
        {
            quantoDiminuisceGem = quanto / 100f;
            while (partenza > arrivo)
            {
                partenza -= quantoDiminuisceGem;
                _label.text = "" + (int)partenza;
                yield return CoroutineOptimization.WaitSeconds001;
            }
            partenza = arrivo;
            _label.text = "" + (int)partenza;
        }
        else
        {
            while (da > a)
            {
                if (da - a > 1000)
                {
                    da -= 100;
                }
                else if (da - a > 100)
                {
                    da -= 10;
                }
                else if (da - a > 10)
                {
                    da -= 2;
                }
                else
                {
                    da -= 1;
                }
                _label.text = GetText(da);
                yield return null;
            }
        }
        AudioManager.stopEffectNOW("Added_banknote");
        yield return null;

    }
    /// <summary>
    /// Same as CounterBackGem, for coins and ending the coin sound.
    /// </summary>
    IEnumerator CounterBackCoin(Text _label, int da, int a)
    {
        float partenza = da;
        float arrivo = a;
        float quanto = partenza - arrivo;
        if (quanto > 100f)
        {
            quantoDiminuisceCoin = quanto / 100f;
            while (partenza > arrivo)
            {
                partenza -= quantoDiminuisceCoin;
                _label.text = "" + (int)partenza;
                yield return CoroutineOptimization.WaitSeconds001;
            }
            partenza = arrivo;
            _label.text = "" + (int)partenza;
        }
        else
        {
            while (da > a)
            {
                if (da - a > 1000)
                {
                    da -= 100;
                }
                else if (da - a > 100)
                {
                    da -= 10;
                }
                else if (da - a > 10)
                {
                    da -= 2;
                }
                else
                {
                    da -= 1;
                }
                _label.text = GetText(da);
                yield return null;
            }
        }
        AudioManager.stopEffectNOW("Added_money_Loop");

        yield return null;
    }

    public string GetText(int value)
    {
        // Zero and negative values show as 0; positive ones use the current culture's group
        // separator with at least two digits, so 1234567 shows as 1,234,567 in English and 5 as
        // 05.
        if (value > 0)
        {
            return value.ToString("0,0", CultureInfo.CurrentCulture);
        }
        else { return "0"; }
    }

    public static void SetProfileImg(Sprite img)
    {
        // Ignored when no bar has woken yet.
        if (instance != null)
        {
            instance.profileImage.sprite = PlayfabManager.ProfileIcon(img);
        }
    }

    public static void SetProfileName(string name)
    {
        // Unlike SetProfileImg, this needs the bar to have woken, since instance is used
        // unchecked.
        instance.nameLabel.text = name;
    }
}

/*
 * A static toolbox for the game's UI and data code. It parses delimited strings and currency
 * codes, and loads currency and race-type sprites from Resources, asset bundles or the reference
 * manager. Image and text downloads run through WWW inside coroutines hosted by a caller's
 * MonoBehaviour. Time-based prices and timer text go through chains of overloads that all end in
 * the TimeSpan version. Hierarchy helpers clone children, collect descendants and fill UI lists
 * sized to their item count.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GameTags = ConstantsHolder.GameTags;
using AssetBundles;

public static class UtilClass
{
	#region Convertitori
	/// <summary>
	/// Split keeps empty pieces, so "a,,b" yields "a", "", "b"; a null _data throws.
	/// </summary>
	public static List<string> StringToListString(string _data, char _splitBy)
	{
		List<string> ret = new List<string>();
		string[] tempData = _data.Split(_splitBy);

		for (int i = 0; i < tempData.Length; i++)
		{
			if (tempData[i] != _splitBy.ToString())
			{
				ret.Add(tempData[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Each piece goes through int.Parse, so "3,7,12" gives [3,7,12], but an empty piece, such as
	/// one left by a trailing separator, throws FormatException.
	/// </summary>
	public static List<int> StringToListInt(string _data, char _splitBy)
	{
		List<int> ret = new List<int>();
		string[] tempData = _data.Split(_splitBy);
		for (int i = 0; i < tempData.Length; i++)
		{
			if (tempData[i] != _splitBy.ToString())
			{
				ret.Add(int.Parse(tempData[i]));
			}

		}
		return ret;
	}
	
	/// <summary>
	/// Short codes and "cur_" codes are both accepted and matched case-sensitively; any other
	/// string, null included, is logged and mapped to C1 rather than throwing.
	/// </summary>
	public static CurrencyType GetCurrencyTypeFromString(string _data)
	{
		switch (_data)
		{
			case "C1": return CurrencyType.C1;
			case "C2": return CurrencyType.C2;
			case "SW": return CurrencyType.SW;
			case "SP": return CurrencyType.SP;
            case "BO": return CurrencyType.BO;
            case "cur_01": return CurrencyType.C1;
            case "cur_02": return CurrencyType.C2;
            case "cur_sw": return CurrencyType.SW;
			case "cur_sp": return CurrencyType.SP;
            case "cur_bo": return CurrencyType.BO;
            default:
                    Debug.Log("[GET CURRENCY TYPE FROM STRING] Currency '" + _data + "' does not match a known CurrencyType, please change the name or add it to this function.\nReturning CurrencyType.C1");
                    return CurrencyType.C1;
            }
	}
	
	/// <summary>
	/// Types without a path of their own fall back to the same path as C1; Resources.Load gives
	/// null if no sprite is found there.
	/// </summary>
	public static Sprite GetCurrencySprite(CurrencyType _data)
	{
		string path = "";
		switch (_data)
		{
			case CurrencyType.C1 : path = "Img/Currency/Icona_Coins"; break;
			case CurrencyType.C2 : path = "Img/Currency/Icon_Diamond"; break;
            case CurrencyType.BO: path = "Img/Currency/Icon_Booster"; break;
            
            default: path = "Img/Currency/Icona_Coins"; break;
		}	
		var sprite = Resources.Load<Sprite>(path);
		return sprite;

	}
    public static Sprite GetCurrencySpriteReward(CurrencyType cType, int quantity)
    {
        switch (cType)
        {
            case CurrencyType.C1:
                // Coin quantities are divided by 10 before bucketing: 1500 becomes 150, bucket 2,
                // so "Currencies_Coins_2" is requested. Gems use the raw amount, so 3000 falls in
                // the 5000 bucket and gives "Currencies_Gem_6".
                return AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite,"Currencies_Coins_" + Mathf.Clamp(CurrencyIndexByQuantity(quantity/10),1,6), true);
            case CurrencyType.C2:
                return AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, "Currencies_Gem_"+Mathf.Clamp(CurrencyIndexByQuantity(quantity), 1, 6), true);
            default:
                Debug.LogError("No reward sprite for '" + cType.ToString() + "' currency.");
                return null;
        }
    }
    /// <summary>
    /// Maps an amount to a bucket from 1 to 7, where zero and negative amounts give 1 and anything
    /// above 5000 gives 7. The callers clamp the result to 6.
    /// </summary>
    private static int CurrencyIndexByQuantity(int quantity)
    {
        if (quantity <= 100) return 1;
        if (quantity <= 200) return 2;
        if (quantity <= 500) return 3;
        if (quantity <= 1000) return 4;
        if (quantity <= 2000) return 5;
        if (quantity <= 5000) return 6;
        return 7;
    }

    /// <summary>
    /// Each listed race type maps to a fixed reference key; any other type logs an error and
    /// returns null, which callers must handle.
    /// </summary>
    public static Sprite RaceTypeSprite(RaceType type)
    {
        switch (type)
        {
            case RaceType.Distance:
                return ReferenceManager.Ref<Sprite>("racetypeDistance");
            case RaceType.OneOnOne:
                return ReferenceManager.Ref<Sprite>("racetypeVersus");
            case RaceType.TimeAttack:
                return ReferenceManager.Ref<Sprite>("racetypeTimeAttack");
            case RaceType.Endurance:
                return ReferenceManager.Ref<Sprite>("racetypeEndurance");
            case RaceType.Trick:
                return ReferenceManager.Ref<Sprite>("racetypeTrick");
            case RaceType.TrickDuel:
                return ReferenceManager.Ref<Sprite>("racetypeTrickDuel");
            default:
                Debug.LogError("No sprite for race type '" + type.ToString() + "', please add it to RaceTypeSprite function in UtilClass.");
                return null;
        }
    }

        /// <summary>
        /// Download image from an url and return it as a sprite.
        /// You need a Monobehaviour to start a coroutine.
        ///
        /// ONLY USE COROUTINE !
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static IEnumerator DownloadImg(string url, Action<Sprite> callback)
        {
            // The callback runs only when the download succeeds.
            using (WWW www = new WWW(url))
            {
                // Yielding the WWW suspends the coroutine until the download finishes; the using
                // block disposes it only after the callback has run.
                yield return www;
                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                if (string.IsNullOrEmpty(www.error))
                    callback(Sprite.Create(
                                www.texture,
                                new Rect(0f, 0f, www.texture.width, www.texture.height),
                                new Vector2(0f, 0f)
                            )
                        );
            }
        }

        /// <summary>
        /// The rarity number is appended to a localization key, so 3 looks up "lbl_rar_3".
        /// </summary>
        public static string GetCardRarity(int data)
        {
            string rarity = LocalizedString.GetText("lbl_rar_" + data);

            return rarity;
        }
        #endregion

        #region Timers

        /// <summary>
        /// Ritorna la quantità di monete in base al tempo partendo da ora.
        /// </summary>
        /// <param name="timeEnd">Tempo di scadenza</param>
        /// <param name="timeStep">Step del Timer da cui calcolare il costo (in secondi)</param>
        /// <param name="costStep">Costo di ogni step</param>
        /// <returns>Costo totale</returns>
        public static int GetPriceOnTimeSteps(DateTime timeEnd, float timeStep, int costStep,int fixedCost =0)
        {
            // The span is measured from UtcNow, so timeEnd has to be a UTC time.
            return GetPriceOnTimeSteps(DateTime.UtcNow, timeEnd, timeStep, costStep,fixedCost);
        }

        /// <summary>
        /// Ritorna la quantità di monete in base al tempo tra tempo iniziale, e finale.
        /// </summary>
        /// <param name="timeStart">Tempo di inizio (partenza)</param>
        /// <param name="timeEnd">Tempo di scadenza</param>
        /// <param name="timeStep">Step del Timer da cui calcolare il costo (in secondi)</param>
        /// <param name="costStep">Costo di ogni step</param>
        /// <returns>Costo totale</returns>
        public static int GetPriceOnTimeSteps(DateTime timeStart, DateTime timeEnd, float timeStep, int costStep, int fixedCost =0)
        {
            return GetPriceOnTimeSteps(timeEnd - timeStart, timeStep, costStep, fixedCost);
        }

        /// <summary>
        /// Ritorna la quantità di monete in base al timespan
        /// </summary>
        /// <param name="timeSpan">tempo in Timespan</param>
        /// <param name="timeStep">Step del Timer da cui calcolare il costo (in secondi)</param>
        /// <param name="costStep">Costo di ogni step</param>
        /// <returns>Costo totale</returns>
        public static int GetPriceOnTimeSteps(TimeSpan timeSpan, float timeStep, int costStep,int fixedCost =0)
        {
            // Partial steps are charged in full: 125 s with a 60 s step is 2.08, rounded up to 3
            // steps, so a cost of 10 gives 30 plus fixedCost. An end time already passed gives
            // zero or negative steps, which can pull the result below fixedCost.
            int numSteps = Mathf.CeilToInt((float)timeSpan.TotalSeconds / timeStep);
            int total = numSteps * costStep;
            return total + fixedCost;
        }

        #endregion

        #region Sprite,GameObject

        //Loader image link 
        public static void LoadSpriteFromUrl(string url, MonoBehaviour obj, Action<Sprite> callback = null, Sprite fallback = null, Image uiToSet = null)
        {
            // The coroutine belongs to obj, so it stops if obj's GameObject is deactivated or
            // destroyed.
            obj.StartCoroutine(LoadSpriteFromUrlCO(url, obj, uiToSet, callback, fallback));
        }

        static IEnumerator<MonoBehaviour> LoadSpriteFromUrlCO(string url, MonoBehaviour obj, Image uiToSet, Action<Sprite> callback, Sprite fallback)
        {
            Debug.Log("Download texture from URL: '" + url + "'.");
            WWW www = new WWW(url);
            
            // Polls isDone once per frame instead of yielding the WWW itself.
            while (!www.isDone)
                yield return null;

            // The result stays at fallback, which may be null, on an error or when no texture
            // arrives.
            Sprite sprite = fallback;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("ERROR Download texture from URL: '" + url + "'.\n" + www.error);
            }
            else if (www.texture != null)
            {
                Debug.Log("Download texture DONE\nURL: '" + url + "'.");
                sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0f, 0f));
            }
            else
                Debug.Log("Download texture returned null\nURL: '" + url + "'.");

            // The Image is updated before the callback, and both receive the same sprite.
            if (uiToSet != null)
                uiToSet.sprite = sprite;
            if (callback != null)
                callback(sprite);
            www.Dispose();
        }

        public static void GetTextFromUrl(string url, MonoBehaviour obj, Action<string> callback = null)
        {
            obj.StartCoroutine(GetTextFromUrlCO(url, callback));
        }

        static IEnumerator GetTextFromUrlCO(string url, Action<string> callback = null)
        {
            Debug.Log("Downloading text from URL: '" + url + "'.");
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("Download text DONE URL: '" + url + "'.\n" + www.text);
                }
                else
                {
                    Debug.LogError("ERROR downloading text from URL: '" + url + "'.\n" + www.error);
                }
                // Unlike DownloadImg, the callback always runs and receives null on failure.
                if (callback != null)
                    callback(string.IsNullOrEmpty(www.error) ? www.text : null);
            }
        }

        #endregion

        #region string

        /// <summary>
        /// Uses UtcNow, while GetTimerTo(DateTime) uses local Now, so the DateTime passed must
        /// match the overload's clock.
        /// </summary>
        public static string GetTimerUTCTo(DateTime t, bool withSign = true, UtilClass.TimerFormat format = TimerFormat.Default)
		{
			//La differenza tra le 2 date in TimeSpan
			return GetTimerTo(t - DateTime.UtcNow, withSign, format);
		}
        public static string GetTimerTo(DateTime t, bool withSign = true, UtilClass.TimerFormat format = TimerFormat.Default)
        {
            return GetTimerTo(t - DateTime.Now, withSign, format);
        }

       
        public static string GetTimerTo(float countDown, bool withSign = true, UtilClass.TimerFormat format = TimerFormat.Default)
        {
            // The seconds are cut to a whole number, so 59.9 is shown as 59.
            return GetTimerTo(new TimeSpan(0, 0, 0, (int)countDown), withSign, format);
        }

        public static string GetTimerTo(TimeSpan timeSpan, bool withSign = true, UtilClass.TimerFormat format = TimerFormat.Default)
        {
            string d = LocalizedString.GetText("lbl_tr_d");
            string h = LocalizedString.GetText("lbl_tr_h");
            string m = LocalizedString.GetText("lbl_tr_m");
            string s = LocalizedString.GetText("lbl_tr_s");
            string rTimer = string.Empty;
            // Mathf.Sign gives 1 for zero as well, so "- " is prefixed when the span is zero or
            // positive and left out when it is negative.
            rTimer = withSign && Mathf.Sign((int)timeSpan.TotalSeconds) >= 0 ? "- " : string.Empty;

            // Each flag uses the truncated total, so 90 minutes sets hours and minutes but not
            // days. Abs below shows magnitudes only.
            bool days = (int)timeSpan.TotalDays != 0;
            bool hours = (int)timeSpan.TotalHours != 0;
            bool minutes = (int)timeSpan.TotalMinutes != 0;
            bool seconds = (int)timeSpan.TotalSeconds != 0;

            switch (format)
            {
                case TimerFormat.Default:
                    // Shows the two largest units: with d, h, m and s standing for the localized
                    // labels, 1 day 3 h 20 min gives "1d : 3h", and 90 s gives "1m : 30s".
                    if (days) rTimer += Mathf.Abs(timeSpan.Days) + d + " : " + Mathf.Abs(timeSpan.Hours) + h;
                    else if (hours) rTimer += Mathf.Abs(timeSpan.Hours) + h + " : " + Mathf.Abs(timeSpan.Minutes).ToString("00") + m;
                    else if (minutes) rTimer += Mathf.Abs(timeSpan.Minutes) + m + " : " + Mathf.Abs(timeSpan.Seconds).ToString("00") + s;
                    else rTimer += Mathf.Abs(timeSpan.Seconds) + s;
                    break;
                case TimerFormat.Extended:
                    // Lists each unit whose flag is set, from days down, and drops seconds when
                    // days are shown; 2 h 5 min 7 s gives "2h : 05m : 07s".
                    rTimer += (days ? Mathf.Abs(timeSpan.Days) + d + " : " : string.Empty) +
                        (hours ? Mathf.Abs(timeSpan.Hours) + h + " : " : string.Empty) +
                        (minutes ? Mathf.Abs(timeSpan.Minutes).ToString("00") + m + " : " : string.Empty) +
                        (!days ? Mathf.Abs(timeSpan.Seconds).ToString("00") + s : string.Empty);
                    break;
                case TimerFormat.CompactMS:
                    // Only the Minutes and Seconds components are shown, so 1 h 2 min 3 s gives
                    // "02:03".
                    rTimer += Mathf.Abs(timeSpan.Minutes).ToString("00") + ":" +
                       Mathf.Abs(timeSpan.Seconds).ToString("00");
                    break;
                case TimerFormat.TotalHM:
                    // Total hours absorb the days, so 26 h 5 min gives "26h05m" with the labels
                    // lowercased.
                    rTimer += Mathf.Abs((int)timeSpan.TotalHours).ToString("00") + h.ToLower() +
                     Mathf.Abs(timeSpan.Minutes).ToString("00") + m.ToLower();
                    break;
            }


            return rTimer;
        }

        /// <summary>
        /// Drops only the ASCII characters '0' to '9', so "ab12c" gives "abc".
        /// </summary>
        public static string RemoveNumbers(string text)
        {
            string result = string.Empty;
			for (int i = 0; i < text.Length; i++)
			{
				if(text[i] <'0' || '9' <text[i])
				{
					result += text[i];
				}
			}
			return result;
        }

        /// <summary>
        /// Returns the seed repeated counter times, then advances counter, and resets it to start
        /// once it reaches max + 1. Starting from 1 with the defaults, calls give "s", "ss", "sss",
        /// "s" and so on; a counter of 0 gives an empty string.
        /// </summary>
        public static string StringIncremental(string seed, ref int counter, int start =1,int max=3)
        {
            if (counter == max + 1) counter = start;
            string s = string.Empty;

            for (int i = counter; i > 0; i--)
            {
                s += seed;
            }
            counter += 1;

            return s;
        }

        /// <summary>
        /// Logica del time trial trasformero il float in timer
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string FloatTimeToString(float time)
        {
            // Example: 75.25 gives 1 minute, 15 seconds and 250 milliseconds, shown as "1:15.250".
            // The milliseconds are cut off like the seconds, so they stay below 1000.
            int minuti = Mathf.FloorToInt(time / 60);
            int secondi = Mathf.FloorToInt(time % 60);
            float decimiSec = time * 1000;
            int milliseconds = Mathf.FloorToInt(decimiSec % 1000);
            return string.Format("{0}:{1:00}.{2:000}", Mathf.Abs(minuti), Mathf.Abs(secondi), Mathf.Abs(milliseconds));
        }

        #endregion

        #region Obj Utils
        /// <summary>
        /// Instanzia un GO passato settandolo come child di un parent
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="parent"></param>
        /// <param name="localPosition"></param>
        /// <param name="localRotation"></param>
        /// <returns></returns>
        public static GameObject InstantiateAsChild(this GameObject prefab, Transform parent,
            Vector3 localPosition = new Vector3(), Quaternion localRotation = new Quaternion(), bool oneScale = false)
        {
            // SetParent keeps the world transform, so local position and rotation are then
            // overwritten, and the scale stays adjusted to the parent unless oneScale resets it.
            GameObject go = MonoBehaviour.Instantiate(prefab) as GameObject;
            go.transform.SetParent(parent);
            go.transform.localPosition = localPosition;
            go.transform.localRotation = localRotation;
            if (oneScale) go.transform.localScale = Vector3.one;
            return go;
        }

        //Get all direct childs of a parent into a GO list
		public static void GetChilds(Transform parent, ref List<GameObject> list)
		{
			// Only direct children are added, appended to whatever the list already holds.
			foreach (Transform item in parent)
			{
				list.Add(item.gameObject);
			}
		}

		/// <summary>
		/// Walks depth-first, testing each child before its own children, so the whole subtree is
		/// visited even when a parent fails the filter; the starting parent is never added.
		/// </summary>
		public static void GetALLChilds(Transform parent, Func<Transform, bool> filter, ref List<GameObject> list)
		{
			foreach (Transform item in parent)
			{
				if (filter(item)) list.Add(item.gameObject);
				GetALLChilds(item, filter, ref list);
			}
		}
        //Get all (bisChild incluso) childs of a parent into a GO
		public static void GetALLChilds(Transform parent, ref List<GameObject> list)
        {
			GetALLChilds(parent, (Transform c) => true, ref list);
        }

        //Find all childs recursively compare with name
        public static void FindALLChilds(Transform parent, string name, ref List<GameObject> list)
		{
			// Names must match exactly, including case.
			GetALLChilds(parent, (Transform c) => c.gameObject.name == name, ref list);
		}

		public static void InstantiateGuiList<T>(GameObject item, GameObject container, int quantity, Action<T, int> callback)
		{
            container.transform.DestroyChilds(); //It kill all shildrens in container
            // The template itself is switched on, so each clone starts active.
            item.SetActive(true);
			GameObject tmp = null;
			for (int i = 0; i < quantity; i++)
			{
                tmp = InstantiateAsChild(item, container.transform, oneScale: true);
                // Each clone's component T is handed over with its index; GetComponent gives null
                // if the clone lacks T.
                callback(tmp.GetComponent<T>(), i);
            }
			var containerRect = container.GetComponent<RectTransform>();
			// The container needs a VerticalLayoutGroup. Its height becomes the last clone's
			// height × count plus spacing × (count − 1), so 3 items of 100 with spacing 10 give
			// 320.
			if (quantity > 0)
			{
				var walkRect = tmp.GetComponent<RectTransform>();
                containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x,
					walkRect.sizeDelta.y * quantity + container.GetComponent<VerticalLayoutGroup>().spacing * (quantity - 1));
			}
			else
			{
				containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x, 0);
			}
		}

		public static void InstantiateGuiList<T>(GameObject container, int quantity, Action<T, int> callback)
		{
			container.transform.DestroyChilds(1);
			// The container must still have a child here, because its first child is the template.
			var item = container.transform.GetChild(0).gameObject;
			var containerRect = container.GetComponent<RectTransform>();
			if (quantity > 0)
			{
				item.SetActive(true);
				GameObject tmp = null;
				for (int i = 0; i < quantity; i++)
				{
					// Index 0 reuses the template itself instead of cloning it, so the template
					// becomes the first entry.
					tmp = i
						== 0 ? container.transform.GetChild(0).gameObject : InstantiateAsChild(item, container.transform, oneScale: true);
					callback(tmp.GetComponent<T>(), i);
				}
				if (quantity > 0)
				{
					var walkRect = tmp.GetComponent<RectTransform>();
					containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x,
						walkRect.sizeDelta.y * quantity + container.GetComponent<VerticalLayoutGroup>().spacing * (quantity - 1));
				}
			}
			else
			{
				// With nothing to show the template is hidden and the container's height set to
				// zero.
				item.SetActive(false);
				containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x, 0);
			}
		}

		public static void InstantiateGuiGrid<T>(GameObject item, GameObject container, int quantity, Action<T, int> callback)
		{
			// Unlike the list versions, this leaves the container's size unchanged.
			container.transform.DestroyChilds();
			item.SetActive(true);
			GameObject tmp = null;
			for (int i = 0; i < quantity; i++)
			{
				tmp = InstantiateAsChild(item, container.transform, oneScale: true);
				callback(tmp.GetComponent<T>(), i);
			}
		}

		/// <summary>
		/// Must run as a coroutine, so the object is active for one frame, letting its components'
		/// Awake and OnEnable run, and ends up hidden.
		/// </summary>
		public static IEnumerator InitGameObject(GameObject go)
		{
			go.SetActive(true);
			yield return null;
			go.SetActive(false);
		}
		#endregion

		/// <summary>
		/// Selects the layout that GetTimerTo(TimeSpan) builds.
		/// </summary>
		public enum TimerFormat
        {
            Default,
            Extended,
            CompactMS,
            TotalHM
        }
}

/*
 * Drives a start-up loading screen with one main bar and two sub bars. UpdateLoadingBar waits for
 * the login and then for each data flag in turn, moving the main bar on by one seventh per stage.
 * BarUpdate queues each request so that bar animations run one at a time. Each queued action
 * starts BarUpdateCo, which eases the fill and then either runs the next request or clears
 * barUpdateCo. Loaded reports completion from the main bar's fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartLoading : MonoBehaviour
{

	private static StartLoading singleton;
	public static StartLoading Singleton {
		get {
			return singleton;
		}
	}

	public static bool Loaded { 
		get {
			// Reports true when there is no instance or no main bar.
			return singleton != null && singleton.barraLoading != null ? singleton.barraLoading.fillAmount >= 1 : true;
		}
	}

	/// <summary>
	/// Divides the main bar: six ++step updates reach 6/7, and the last call sets 1.
	/// </summary>
	private float loadSteps = 7;

	public Image barraLoading;
	public Text lblLoadingLog;

	public Image barraLoadingSub;
	public Image barraLoadingSub2;
	public Image barraLoadingSub2Bkg;

	public Text lblLoadingDescL;
	public Text lblLoadingDescR;

	private Queue<System.Action> barUpdateQueue = new Queue<System.Action>();
	private float loadingVel = 0;
	private IEnumerator barUpdateCo;

	void Awake()
	{
		singleton = this;
	}

	void Start()
	{
		if (barraLoading) BarUpdate (0, 0f, "loading");
		// A fill of -1 hides the sub bars, since BarUpdateCo activates a bar only for a target of
		// zero or more.
		if (barraLoadingSub) BarUpdate (1, -1f, string.Empty);
		if (barraLoadingSub2) BarUpdate (2, -1f, string.Empty);

		StartCoroutine(UpdateLoadingBar ());
	}

	void OnDestroy()
	{
		if (singleton == this)
			singleton = null;
	}

	IEnumerator UpdateLoadingBar()
	{
		int step = 0;

		BarUpdate (0, (1f / loadSteps) * ++step, "loading");

		// Wait while connection to Playfab
		while (!PlayfabManager.Instance || !PlayfabManager.Instance.isLoggedIn) {
			yield return null;
		}

		if (!DataManager.Instance) {
			Debug.LogError ("FATAL ERROR: DataManger does not have instance.");
			yield break;
		}

		BarUpdate (0, (1f / loadSteps) * ++step, "loading database...");

		while (!DataManager.Instance.isDatabaseLoaded)
		{
			yield return CoroutineOptimization.WaitFixedUpdate;
		}

		BarUpdate (0, (1f / loadSteps) * ++step, "loading player data...");

		while (!DataManager.Instance.isPlayerdataLoaded)
		{
			yield return CoroutineOptimization.WaitFixedUpdate;
		}


		BarUpdate (0, (1f / loadSteps) * ++step, "getting user info...");

		while (!DataManager.Instance.isUserInfoLoaded)
		{
			yield return CoroutineOptimization.WaitFixedUpdate;
		}

		BarUpdate (0, (1f / loadSteps) * ++step, "getting shop catalog...");

		while (!DataManager.Instance.isCatagolLoaded || PlayerData.StatsPlayfab == null)
		{
			yield return CoroutineOptimization.WaitFixedUpdate;
		}

		BarUpdate (0, (1f / loadSteps) * ++step, "loading assets");

		// Also waits until barUpdateCo is null, so queued animations finish before the final
		// update.
		while (LoadAssetBundles.AssetBundleProgress < 1f || barUpdateCo != null)
		{
			yield return CoroutineOptimization.WaitFixedUpdate;
		}

		BarUpdate (0, 1, "to main menu...");
	}

	public static void BarUpdate (int bar, float fill, string message)
	{
		if (!singleton)
			return;

		Image barImg = null;
		Image barBkg = null;
		Text barTxt = null;

		switch (bar) {
		case 0:
			barImg = singleton.barraLoading;
			barTxt = singleton.lblLoadingLog;
			break;

		case 1:
			barImg = singleton.barraLoadingSub;
			barTxt = singleton.lblLoadingDescR;
			break;

		case 2:
			barImg = singleton.barraLoadingSub2;
			barBkg = singleton.barraLoadingSub2Bkg;
			barTxt = singleton.lblLoadingDescL;
			break;
		}

		if (!barImg) {
			Debug.LogError ("[START LOADING] Barra reference is null.");
			return;
		}

		// The closure captures this call's arguments, and the coroutine is created only when the
		// action runs.
		singleton.barUpdateQueue.Enqueue (() => {
			singleton.barUpdateCo 
				= singleton.BarUpdateCo(singleton.barUpdateQueue, barImg, fill, barTxt, message, barBkg);

			singleton.StartCoroutine (singleton.barUpdateCo);
		});

		// Runs the request at once only when no animation is active; otherwise the running
		// BarUpdateCo dequeues it when it ends.
		if (singleton.barUpdateCo == null)
			singleton.barUpdateQueue.Dequeue ()();
	}

	private IEnumerator BarUpdateCo(Queue<System.Action> queue, Image bar, float target, Text text, string message, Image bkg)
	{
		if (text) { 
			// The message is used as a localization key, so "loading" shows its entry or the key
			// itself.
			text.text = LocalizedString.GetText (message);
		}

		// A negative target hides the bar, and the background then follows the bar's active state.
		if (bar.gameObject.activeSelf != target >= 0) {
			bar.gameObject.SetActive (target >= 0);
		}

		if (bkg && bkg.gameObject.activeSelf != bar.gameObject.activeSelf) {
			bkg.gameObject.SetActive (bar.gameObject.activeSelf);
		}

		if (target >= 0) {
			while (System.Math.Abs (bar.fillAmount - target) > 0.01f) {

				// Rising targets ease with SmoothDamp over roughly 0.2 seconds, using the
				// loadingVel field shared by all bars; a lower target is set at once.
				bar.fillAmount = target > bar.fillAmount 
					? Mathf.SmoothDamp (bar.fillAmount, target, ref loadingVel, 0.2f) : target;
				
				yield return CoroutineOptimization.WaitFixedUpdate;
			}

			bar.fillAmount = target;
		}

		// Dequeues new action or clears singleton coroutine
		if (queue.Count > 0) {
			queue.Dequeue () ();
		} else {
			barUpdateCo = null;
		}
	}
}

/*
 * Runs the loading screen between scenes. ToScene stores the target name in a static field and
 * loads the SceneLoading scene. Start then loads the target, or Core if none was set, with
 * activation held back, and shows the equipped bike, the race goal and a random tip. BarUpdate
 * queues animated fill steps so that each one finishes before the next starts. Once the load
 * reaches 0.9 and the bar is done, a tap or bypassClickToRace fades the screen to black through
 * UiFlash and activates the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class SceneLoading : MonoBehaviour {

    static public string scene;
    /// <summary>
    /// When true, the tap is skipped. It is reset to false after activation, so it applies to one
    /// load.
    /// </summary>
    static public bool bypassClickToRace = false;

    public UnityEngine.UI.Image barraLoading = null;
    public Text lblLoadingLog = null;
    public Image barraLoadingSub2 = null, barraLoadingSub2Bkg = null;
    public Text txtTitle = null;


    [Header("BIKE")]
    public BikeBuilder mainMenuBike;


    [Header("INFO")]
    public Text infoText2;

    public Text infoText3;

    [Header("TIPS")]
    public Text tipsText;

    static SceneLoading instance = null;

    AsyncOperation loadOp;

    public static SceneLoading Instance { get { return instance; } }

    /// <summary>
    /// With no instance or no bar this reports true, so callers do not wait on a missing loading
    /// screen.
    /// </summary>
    public static bool Loaded {
        get {
            return instance != null && instance.barraLoading != null ?
                instance.barraLoading.fillAmount >= 1f :
                true;
        }
    }

    private void Awake() {
        instance = this;
    }

    private void OnDestroy() {
        // Clears the static only while it still points here, so a newer instance that woke first
        // is kept.
        if (instance == this) { instance = null; }
    }

    void Start() {

        if (string.IsNullOrEmpty(scene)) { scene = "Core"; }

        StartCoroutine(UpdateLoadingBar(SceneManager.LoadSceneAsync(scene)));

        mainMenuBike.Init(PlayerData.Instance.cardsEquip);
        mainMenuBike.SetAnimPose(BikeBuilder.Anim.RiderAndBike);
        SetInfo();
    }

    IEnumerator UpdateLoadingBar(AsyncOperation loadOp) {
        UiFlash.ColorTarget = Color.black;
        // The flash starts black with alpha 0 and is faded up to nearly opaque before activation.
        UiFlash.Color = UiFlash.ColorTarget.ToAlpha(0f);
        UiFlash.Active = true;

        if (!string.IsNullOrEmpty(RaceHub.Race.displayName)) {
            txtTitle.text = LocalizedString.GetText(RaceHub.Race.displayName);
        }

        BarUpdate(0f, LocalizedString.GetText("lbl_loading"));

        Debug.Log("[SCENE LOADING] Loading scene '" + scene + "'.");
        // With activation off, Unity holds the load at progress 0.9 until allowSceneActivation
        // turns true. That is why the loop below waits for 0.9 and not 1.
        loadOp.allowSceneActivation = false;

        loadOp.completed += delegate {
            Debug.Log("[SCENE LOADING] Scene '" + scene + "' load complete.");

            // Clearing scene after activation makes a later Start without ToScene fall back to
            // Core.
            scene = string.Empty;
        };

        while (loadOp.progress < 0.9f) {

            BarUpdate(loadOp.progress, LocalizedString.GetText("lbl_loading"));

            yield return null;
        }
        BarUpdate(1f, LocalizedString.GetText("lbl_loading"));
        // Waits until every queued fill step, including the step to 1, has run, checking once per
        // WaitSeconds1.
        while (barUpdateCo != null) { yield return CoroutineOptimization.WaitSeconds1; }


        // This is another queued step at fill 1. The bar is already full, so in effect it swaps
        // the text to the tap prompt.
        BarUpdate(1f, LocalizedString.GetText("lbl_loading_tap"));

        while (!loadOp.allowSceneActivation) {
            if (Input.GetMouseButton(0) || bypassClickToRace) {
                // Lerping by 20 times the frame time each frame eases alpha toward 1. The loop
                // stops above 0.99 so it does not wait for an exact 1.
                while (UiFlash.Color.a < 0.99f) {
                    UiFlash.Lerp(Time.deltaTime * 20f);
                    yield return null;
                }

                loadOp.allowSceneActivation = true;
                bypassClickToRace = false;
            }
            yield return null;
        }
    }

    float loadingVel = 0f;
    IEnumerator barUpdateCo = null;
    Queue<Action> barUpdateQueue = new Queue<Action>();
    /// <summary>
    /// Static so any code can report progress, and it does nothing when no loading screen exists.
    /// Each call queues a step: if none is running the step starts now, otherwise BarUpdateCo
    /// starts the next queued step when the current one ends.
    /// </summary>
    public static void BarUpdate(float fill, string message) {
        if (!instance) { return; }

        Image barImg = null;
        Image barBkg = null;
        Text barTxt = null;


        barImg = instance.barraLoading;
        barTxt = instance.lblLoadingLog;


        if (!barImg) { Debug.LogError("[START LOADING] Barra reference is null."); return; }

        instance.barUpdateQueue.Enqueue(delegate {
            instance.barUpdateCo = instance.BarUpdateCo(instance.barUpdateQueue, barImg, fill, barTxt, message, barBkg);
            instance.StartCoroutine(instance.barUpdateCo);
        });

        // barUpdateCo is null only when no step is running, so the queue then holds just this
        // step.
        if (instance.barUpdateCo == null) { instance.barUpdateQueue.Dequeue()(); }
    }

	IEnumerator BarUpdateCo(Queue<Action> queue, Image bar, float target, Text text, string message, Image bkg) {
        if (text) { text.text = LocalizedString.GetText(message); }

		// A negative target hides the bar and its background and skips the fill, while zero or
		// above shows the bar.
		if (bar.gameObject.activeSelf != target >= 0f) {
			bar.gameObject.SetActive (target >= 0f);
		}

        if (bkg && bkg.gameObject.activeSelf != bar.gameObject.activeSelf) {
            bkg.gameObject.SetActive(bar.gameObject.activeSelf);
        }

        if (target >= 0f) {
            while ( Math.Abs(bar.fillAmount - target) > 0.01f ) {
                // Rises are smoothed by SmoothDamp over about 0.2 s using the shared loadingVel,
                // and falls jump straight to the target. The loop stops within 0.01 of the target,
                // and the fill is then set exactly.
                bar.fillAmount = (target > bar.fillAmount) ? Mathf.SmoothDamp(bar.fillAmount, target, ref loadingVel, 0.2f) : target;
                yield return CoroutineOptimization.WaitFixedUpdate;

			}

            bar.fillAmount = target;
            
        }


        // Starting the next step from here chains the queued steps one after another. barUpdateCo
        // is cleared only when the queue is empty, and that is what BarUpdate and the wait in
        // UpdateLoadingBar check.
        if (queue.Count > 0) {
            queue.Dequeue()();
        } else {
            barUpdateCo = null;
        }
    }


    public static void ToScene(string sceneName) {
        scene = sceneName;
        SceneManager.LoadScene("SceneLoading");
    }

    void SetInfo() {
        string text1 = string.Empty;
        string text2 = string.Empty;

        // Single races describe the goal by race type, using goal[0] as the number, while Arena
        // races show laps. For example, a Distance race with goal 500 shows the reach label and
        // "500 m.".
        switch (RaceHub.gameType) {
            default:
            Debug.LogError("[SCENE LOADING] TODO case GameType: " + RaceHub.gameType.ToString());
            break;
            case GameType.Single:
            text2 = RaceHub.Race.goal[0].ToString();
            switch (RaceHub.Race.type) {
                default:
                Debug.LogError("[SCENE LOADING] TODO case RaceType: " + RaceHub.Race.type.ToString());
                text2 = "TODO: " + RaceHub.Race.type.ToString();
                break;
                case RaceType.Distance:
                text1 = LocalizedString.GetText("lbl_reach");
                text2 += " m.";
                break;
                case RaceType.Endurance:
                text1 = LocalizedString.GetText("lbl_reach");
                text2 += " m.";
                break;
                case RaceType.OneOnOne:
                text1 = LocalizedString.GetText("lbl_cross_end_line");
                text2 = RaceHub.Race.laps + " " + LocalizedString.GetText("lbl_laps");
                break;
                case RaceType.TimeAttack:
                text1 = LocalizedString.GetText("lbl_loading_time");
                text2 = text2 + " " + LocalizedString.GetText("lbl_tr_s");
                break;
                case RaceType.Trick:
                text1 = LocalizedString.GetText("lbl_score");
                text2 = RaceHub.Race.GoalText();
                break;
                case RaceType.TrickDuel:
                text1 = LocalizedString.GetText("lbl_score_cross");
                text2 = RaceHub.Race.GoalText();
                break;
            }
            break;

            case GameType.Arena:
            text1 = LocalizedString.GetText("lbl_cross_end_line");
            text2 = RaceHub.Race.laps + " " + LocalizedString.GetText("lbl_laps");
            break;
        }

        infoText2.text = text1;
        infoText3.text = text2;

        // The integer Range leaves out its upper bound, so nTip runs from 1 to 10 and selects
        // lbl_tip_1 to lbl_tip_10.
        int nTip = UnityEngine.Random.Range(1,11);

        tipsText.text = LocalizedString.GetText("lbl_tip_" + nTip);
    }
}

/*
 * Runs the in-race HUD as a scene singleton that the rest of the game reaches through static
 * wrappers, so those wrappers only work once Awake has set singleton. Awake subscribes the timer
 * and minimap setup to RaceHub's init and countdown events and queues the end-of-race rush
 * display. Update then refreshes the race info texts, minimap icons, debug stats and boost bar
 * every frame. The inputs dictionary is written by SetInput and read by GetInput. All rush
 * animations share the rushCo handle, so starting one stops the previous one. The rest toggles
 * control buttons, spends boosts, shows timed event panels and applies debug slider values to the
 * camera and the player bike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ButtonsController : MonoBehaviour
{
    #region Vars

    /// <summary>
    /// Overwritten by every Awake, so the most recently woken instance receives all static calls;
    /// before any Awake, the static wrappers throw on a null singleton.
    /// </summary>
    public static ButtonsController singleton;

    [SerializeField] RectTransform canvas;

    [Header("minimap")]
    [SerializeField] Image mapHolder;
    /// <summary>
    /// Anchored positions of the two ends of the minimap line; icons are placed by interpolating
    /// between them.
    /// </summary>
    [SerializeField] RectTransform mapStart, mapEnd;
    [SerializeField] RectTransform mapOpp, mapPly;
    /// <summary>
    /// Icons parented under mapStartPool are drawn narrowed; icons parented under mapEndPool are no
    /// longer placed along the track by UpdateMap.
    /// </summary>
    [SerializeField] Transform mapStartPool, mapEndPool;
    /// <summary>
    /// World x position that maps to mapEnd; float.MaxValue in free ride keeps the fraction near
    /// zero.
    /// </summary>
    float mapTrackEnd;

    [Header("race information panel")]
    [SerializeField] Text raceInfoTxtTop;
    [SerializeField] Text raceInfoTxtBotSx, raceInfoTxtBotDx, raceInfoTxtBotMid;
    
    // RUSH - RUSH - RUSH - RUSH - RUSH- RUSH - RUSH - RUSH - RUSH - RUSH - RUSH - RUSH
    [Header("RUSH")]
    [SerializeField] RectTransform startRushPnl;
    [SerializeField] Text startRushText;
    [SerializeField] Shadow startRushTextOutline;
    /// <summary>
    /// The Full curve is used when _StartRUSHAnim is called with fullMove true, which
    /// StartRUSH(int) always does.
    /// </summary>
    [SerializeField] AnimationCurve startRushAnimCurve, startRushAnimCurveFull;
    [SerializeField] RectTransform finishRushPnl;
    [SerializeField] Text finishRushText;
    [SerializeField] Shadow finishRushTextOutline;
    [SerializeField] AnimationCurve finishRushAnimCurve;
    /// <summary>
    /// RUSHco2 keeps only the animator whose index equals the elapsed whole seconds active, so one
    /// countdown step shows per second.
    /// </summary>
    [SerializeField] Animator[] countdown;
    [SerializeField] Animator rush;
    [SerializeField] GameObject[] accPulse;
    /// <summary>
    /// Handle of the running rush coroutine; each starter stops it before assigning a new one, so
    /// only one rush animation drives the panels.
    /// </summary>
    IEnumerator rushCo;

    [Header("ctrls")]
    [SerializeField] GameObject controlDX;
    [SerializeField] GameObject controlSX;
    [SerializeField] Button[] accBtn;
    [SerializeField] Button[] rotRBtn;
    [SerializeField] Button[] rotLBtn;
    [SerializeField] Button[] boostBtn;
    [SerializeField] Image[] boostBar;
    [SerializeField] Text[] boostTxt;
    /// <summary>
    /// Boost count shown instead of the owned amount while a tutorial step hides the controls.
    /// </summary>
    int tutorialBoosts = 1;

    [Header("Game Events")]
    [SerializeField] GameObject pnlEvent;
    [SerializeField] GameObject pnlEventRecord;
    [SerializeField] Text pnlEventTitle;
    [SerializeField] Text pnlEventTime;

    [Header("Home & Reset")]
    [SerializeField] GameObject homeBtn;
    [SerializeField] GameObject resetBtn;

    [Header("DEBUG text with stats")]
    [SerializeField] Text debugStat;

    [Header("DEBUG options")]
    [SerializeField] GameObject optionsCamera;
    [SerializeField] GameObject optionsBike;

    [Header("DEBUG camera slider texts")]
    [SerializeField] Text txtSldCamDist;
    [SerializeField] Text txtSldCamRotY;
    [SerializeField] Text txtSldCamRotX;
    [SerializeField] Text txtSldCamPosY;
    [SerializeField] Text txtSldCamPosX;

    [Header("DEBUG bike slider texts")]
    [SerializeField] Text txtSldBikeSpeed;
    [SerializeField] Text txtSldBikeAcc;
    [SerializeField] Text txtSldBikeRotForce;
    [SerializeField] Text txtSldBikeRotVelMax;
    [SerializeField] Text txtSldBikeRotAcc;
    [SerializeField] Text txtSldBikeRotAccReset;
    [SerializeField] Text txtSldBikeMass;
    [SerializeField] Text txtSldWheelMass;
    [SerializeField] Text txtSldSuspDamp;
    [SerializeField] Text txtSldSuspFreq;

    /// <summary>
    /// Captured from the middle bottom text in InitTimerGui before any colour change.
    /// </summary>
    Color raceInfoBotDefaultColor;
    /// <summary>
    /// Input values keyed by name; names never set read as 0.
    /// </summary>
    Dictionary<string, float> inputs = new Dictionary<string, float>();

    /// <summary>
    /// Pending auto-close coroutine for the event panel, stopped whenever a new event is shown.
    /// </summary>
    IEnumerator closePnlEvent;

    /// <summary>
    /// Width factor for icons in the start pool, e.g. an icon 40 high becomes 32 wide.
    /// </summary>
    float mapOffRaceSize = 0.8f;

    #endregion

    #region BASE
    void Awake()
    {
        singleton = this;
        // Both setups run on init and again on countdown, so the texts and icons are rebuilt for
        // each phase.
        RaceHub.Hub.onRaceInit += InitTimerGui;
        RaceHub.Hub.onRaceInit += InitMap;
        RaceHub.Hub.onRaceCountdown += InitTimerGui;
        RaceHub.Hub.onRaceCountdown += InitMap;
        // Starting the countdown coroutine at 3 skips the first three seconds; with three or fewer
        // countdown animators it goes straight to hiding them and showing the rush animator.
        RaceHub.Hub.onRaceEnd.Enqueue(() =>
        {
            if (rushCo != null) { StopCoroutine(rushCo); }
            rushCo = RUSHco2(rushCo, countdown, rush, 3);

            StartCoroutine(rushCo);

            // Called only after the coroutine has started, so the rush display is already running
            // when the queue moves on.
            RaceHub.OnEventNext(RaceHub.Hub.onRaceEnd);
        });

        // Fades out a flash overlay left active from before the scene loaded.
        if (UiFlash.Active) { StartCoroutine(FlashIn()); }

        // Runs last, after the event subscriptions, and sets controls from the settings and
        // tutorial state.
        InitGUI();
    }

    void Update()
    {
        UpdateTimerGui();
        UpdateMap();
        UpdateBikeStats();
        UpdateBoostBar();

        // Debug shortcut: pressing Z saves the player's ghost replay at any time.
        if (Input.GetKeyDown(KeyCode.Z)) { SaveReplay(); }
    }

    public static void SetInput(string name, float value) { singleton._SetInput(name, value); }
    void _SetInput(string name, float value)
    {
        // Inserts or overwrites, so repeated calls for one name keep only the latest value.
        if (inputs.ContainsKey(name)) { inputs[name] = value; } else { inputs.Add(name, value); }
    }
    public static float GetInput(string name) { return singleton._GetInput(name); }
    float _GetInput(string name)
    {
        // Unknown names give 0, so callers can poll an input before anything has set it.
        if (inputs.ContainsKey(name)) { return inputs[name]; }
        return 0;
    }

    #endregion

    #region Race Timer
    void InitTimerGui()
    {
        raceInfoBotDefaultColor = raceInfoTxtBotMid.color;

        // Each race type decides which bottom texts are visible and what the top text starts with;
        // unhandled types log an error and leave the texts as they were.
        switch (RaceHub.Race.type)
        {
            default:
                Debug.LogError("[BUTTONS CONTROLLER] InitTimerGui TODO: " + RaceHub.Race.type);
                break;
            case RaceType.NONE:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                SetRaceInfoBotMid(false);
                // Distance is the player's x, floored and clamped at zero, e.g. x = -3.7 shows "0
                // m" and 12.9 shows "12 m".
                SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                break;
            case RaceType.TimeAttack:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                // A positive goal[0] is the target time; otherwise the middle text is hidden.
                if(RaceHub.Race.goal[0] > 0) {
                    SetRaceInfoBotMid(RaceHub.Race.goal[0].ToString("00.00"));
                } else {
                    SetRaceInfoBotMid(false);
                }
                SetRaceInfoTop(RaceHub.RaceTime.ToString("00.00"));
                break;
            case RaceType.OneOnOne:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                // Plural label only when laps is above 1, so 0 or 1 lap uses "lbl_lap".
                SetRaceInfoBotMid(RaceHub.Race.laps + " " + (RaceHub.Race.laps > 1 ? LocalizedString.GetText("lbl_laps") : LocalizedString.GetText("lbl_lap")));
                SetRaceInfoTop(RaceHub.RaceTime.ToString("00.00"));
                break;
            case RaceType.Distance:
                SetRaceInfoBotMid(false);
                SetRaceInfoBotDx(RaceHub.Race.goal[0].ToString("00") + " m");
                // Starts at the full time limit; UpdateTimerGui then counts it down.
                SetRaceInfoBotSx(RaceHub.RaceTimeMax.ToString("00.00"));
                SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                break;
            case RaceType.Endurance:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                SetRaceInfoBotMid(RaceHub.Race.goal[0].ToString("00") + " m");
                SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                break;
            case RaceType.Trick:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                SetRaceInfoBotMid(RaceHub.Race.GoalText());
                // Wheelie tricks are times shown with two decimals ("0.00"); other tricks are
                // counts shown as integers ("0").
                if(RaceHub.Race.TrickType() == "st_time_wheelie") {
                    SetRaceInfoTop((0).ToString("#0.00"));
                } else {
                    SetRaceInfoTop((0).ToString("#0"));
                }
                break;
            case RaceType.TrickDuel:
                SetRaceInfoBotSx(false);
                SetRaceInfoBotDx(false);
                SetRaceInfoBotMid(RaceHub.Race.GoalText());
                if (RaceHub.Race.TrickType() == "st_time_wheelie") {
                    SetRaceInfoTop((0).ToString("#0.00"));
                } else {
                    SetRaceInfoTop((0).ToString("#0"));
                }
                break;
        }
    }
    void UpdateTimerGui()
    {
        // Texts change only while the race is in Start state; in any other state they keep their
        // last values.
        if (RaceHub.RaceState == RaceState.Start)
        {
            switch (RaceHub.Race.type)
            {
                case RaceType.NONE:
                    SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                    break;
                case RaceType.TimeAttack:
                    SetRaceInfoTop(RaceHub.RaceTime.ToString("00.00"));
                    break;
                case RaceType.OneOnOne:
                    SetRaceInfoTop(RaceHub.RaceTime.ToString("00.00"));
                    break;
                case RaceType.Distance:
                    SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                    // Remaining time is clamped to [0, max], e.g. max 60 and elapsed 61.2 shows
                    // "00.00" rather than a negative value.
                    SetRaceInfoBotSx(Mathf.Clamp(RaceHub.RaceTimeMax - RaceHub.RaceTime, 0, RaceHub.RaceTimeMax).ToString("00.00"));
                    break;
                case RaceType.Endurance:
                    SetRaceInfoTop(Mathf.Clamp(Mathf.Floor(BikeController.player.transform.position.x), 0, 100000000) + " m");
                    break;
                case RaceType.Trick:
                    SetRaceInfoTrick();
                    break;
                case RaceType.TrickDuel:
                    // In a duel, once the player reaches the trick goal, the top text switches
                    // from the trick value to the elapsed time.
                    if (!RaceHub.Race.TrickGoalReached(BikeController.player.gameStats)) {
                        SetRaceInfoTrick();
                    } else {
                        SetRaceInfoTop(RaceHub.RaceTime.ToString("00.00"));
                    }
                    break;
            }

            // Time attack shows white while PlayerWin holds and red otherwise; all other types
            // show green while winning and white otherwise.
            if(RaceHub.Race.type == RaceType.TimeAttack) {
                SetRaceInfoTop((RaceHub.PlayerWin ? Color.white : Color.red));
            } else {
                SetRaceInfoTop((RaceHub.PlayerWin ? Color.green : Color.white));
            }
        }
    }

    void SetRaceInfoTrick()
    {
        if (RaceHub.Race.TrickType() == "st_time_wheelie")
        {
            // The wheelie stat is stored in hundredths of a second. It is shown once it beats the
            // current wheelie and 0.5 s, e.g. stat 230 with wheelieBackTime 1.2 shows "2.3".
            if (BikeController.player.gameStats[RaceHub.Race.TrickType()] > BikeController.player.wheelieBackTime * 100 && BikeController.player.gameStats[RaceHub.Race.TrickType()] > 50)
            {
                SetRaceInfoTop((BikeController.player.gameStats[RaceHub.Race.TrickType()] / 100).ToString("#0.0#"));
            }
            else
            {
                // Otherwise the live wheelie time is shown only above half a second, so short hops
                // show "0.0".
                if(BikeController.player.wheelieBackTime > 0.5f) {
                    SetRaceInfoTop((BikeController.player.wheelieBackTime).ToString("#0.0#"));
                } else {
                    SetRaceInfoTop((0).ToString("#0.0#"));
                }
            }
        }
        else
        {
            SetRaceInfoTop((BikeController.player.gameStats[RaceHub.Race.TrickType()]).ToString("#0"));
        }
    }

    public static void SetRaceInfoTop(string text) { singleton.raceInfoTxtTop.text = text; }
    public static void SetRaceInfoTop(Color color) { singleton.raceInfoTxtTop.color = color; }
    public static void SetRaceInfoBotSx(string text) { singleton.raceInfoTxtBotSx.text = text; }
    public static void SetRaceInfoBotSx(bool active) { singleton.raceInfoTxtBotSx.gameObject.SetActive(active); }
    public static void SetRaceInfoBotDx(string text) { singleton.raceInfoTxtBotDx.text = text; }
    public static void SetRaceInfoBotDx(bool active) { singleton.raceInfoTxtBotDx.gameObject.SetActive(active); }
    public static void SetRaceInfoBotMid(string text) { singleton.raceInfoTxtBotMid.text = text; }
    public static void SetRaceInfoBotMid(bool active) { singleton.raceInfoTxtBotMid.gameObject.SetActive(active); }
    /// <summary>
    /// Applies one colour to all three bottom texts.
    /// </summary>
    public static void SetRaceIngoBotClr(Color color)
    {
        singleton.raceInfoTxtBotDx.color = color;
        singleton.raceInfoTxtBotMid.color = color;
        singleton.raceInfoTxtBotSx.color = color;
    }
    /// <summary>
    /// Clears the top text, but UpdateTimerGui rewrites it each frame during Start state.
    /// </summary>
    public static void NoTimer() { singleton.raceInfoTxtTop.text = string.Empty; }

    void InitMap()
    {
        // UpdateMap at the end of this method takes the icons straight back out of the start pool.
        // Each icon placed here therefore ends up as a square last sibling under the pool's
        // parent.
        SetMapInPool(mapPly, mapStartPool);
        switch (RaceHub.Race.type)
        {
            default:
                Debug.LogError("[BUTTONS CONTROLLER] InitMap TODO: " + RaceHub.Race.type);
                break;
            case RaceType.NONE:
                mapOpp.gameObject.SetActive(true);
                SetMapInPool(mapOpp, mapStartPool);
                // With no track end, InverseLerp yields almost 0 for any reachable x, so icons
                // stay near mapStart.
                mapTrackEnd = float.MaxValue;
                break;
            case RaceType.TimeAttack:
                mapOpp.gameObject.SetActive(false);
                mapTrackEnd = RaceHub.TrackLenght;
                break;
            case RaceType.OneOnOne:
                mapOpp.gameObject.SetActive(true);
                SetMapInPool(mapOpp, mapStartPool);
                mapTrackEnd = RaceHub.TrackLenght;
                break;
            case RaceType.Distance:
                mapOpp.gameObject.SetActive(false);
                // Distance and Endurance scale the minimap to the goal distance instead of the
                // track length.
                mapTrackEnd = RaceHub.Race.goal[0];
                break;
            case RaceType.Endurance:
                mapOpp.gameObject.SetActive(false);
                mapTrackEnd = RaceHub.Race.goal[0];
                break;
            case RaceType.Trick:
                mapOpp.gameObject.SetActive(false);
                mapTrackEnd = RaceHub.TrackLenght;
                break;
            case RaceType.TrickDuel:
                mapOpp.gameObject.SetActive(true);
                SetMapInPool(mapOpp, mapStartPool);
                mapTrackEnd = RaceHub.TrackLenght;
                break;
        }

        // Both icons keep their x but are reset to y = -5 before the first placement.
        Vector2 ply = new Vector2(mapPly.anchoredPosition.x, -5);
        Vector2 opp = new Vector2(mapOpp.anchoredPosition.x, -5);
        mapPly.anchoredPosition = ply;
        mapOpp.anchoredPosition = opp;

        UpdateMap();
    }
    void UpdateMap()
    {
        // Each frame, icons still in the start pool are moved out; this does nothing once they
        // have left it.
        SetMapOutPool(mapOpp, mapStartPool);
        SetMapOutPool(mapPly, mapStartPool);
        
        Vector2 opp = Vector2.zero;
        Vector2 ply = Vector2.zero;

        // The opponent is placed only when it is shown and not in the end pool; otherwise its
        // target stays Vector2.zero.
        if (mapOpp.gameObject.activeSelf && mapOpp.transform.parent != mapEndPool) {
            mapOpp.transform.localScale = Vector3.one;
            // The track fraction is clamped to [0,1], e.g. end 500 and x 125 gives 0.25, a quarter
            // of the way from mapStart to mapEnd.
            opp = Vector2.Lerp(mapStart.anchoredPosition, mapEnd.anchoredPosition, Mathf.Clamp01(Mathf.InverseLerp(0, mapTrackEnd, BikeController.opp.transform.position.x)));
        }

        if (mapPly.transform.parent != mapEndPool) {
            mapPly.transform.localScale = Vector3.one;
            ply = Vector2.Lerp(mapStart.anchoredPosition, mapEnd.anchoredPosition, Mathf.Clamp01(Mathf.InverseLerp(0, mapTrackEnd, BikeController.player.transform.position.x)));
        }
        
        Vector2 mag = (ply - opp);
        // When the icons are within 40 units they are split 15 up and 15 down, each pulled 0.4
        // toward the other; if they coincide, the normalized vector is zero and only the vertical
        // split applies.
        if (mapOpp.gameObject.activeSelf && mag.magnitude < 40) {
            ply += ((Vector2.up * 15) - (mag.normalized * 0.4f));
            opp -= ((Vector2.up * 15) - (mag.normalized * 0.4f));
        }

        // Exponential smoothing: each frame covers deltaTime*10 of the remaining gap, about 17% at
        // 60 fps.
        mapPly.anchoredPosition = Vector2.Lerp(mapPly.anchoredPosition, ply, Time.deltaTime * 10);
        mapOpp.anchoredPosition = Vector2.Lerp(mapOpp.anchoredPosition, opp, Time.deltaTime * 10);
    }

    void SetMapInPool(RectTransform icon, Transform pool)
    {
        // The parent check keeps repeated calls from narrowing the width again.
        if (icon.transform.parent != pool)
        {
            icon.transform.SetParent(pool);
            // Width becomes height times mapOffRaceSize; SetMapOutPool restores a square.
            icon.sizeDelta = new Vector2(icon.sizeDelta.y * mapOffRaceSize, icon.sizeDelta.y);
            icon.transform.SetAsFirstSibling();
        }
    }
    void SetMapOutPool(RectTransform icon, Transform pool)
    {
        if (icon.transform.parent == pool)
        {
            icon.transform.SetParent(pool.parent);
            icon.sizeDelta = Vector2.one * icon.sizeDelta.y;
            icon.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// pos is a 0 to 1 fraction between the world positions of the map ends, and y is a vertical
    /// offset in world units.
    /// </summary>
    void SetMapPosition(RectTransform icon, float pos, float y) { icon.transform.position = Vector3.Lerp(mapStart.transform.position, mapEnd.transform.position, pos) + (Vector3.up * y); }
    #endregion

    #region RUSH - START - PULSE - COUNTDOWN
    public static void SetAccPulse(bool active)
    {
        for (int i = 0; i < singleton.accPulse.Length; i++)
        {
            singleton.accPulse[i].SetActive(active);
        }
    }

    public static void StartRUSH2() { singleton._StartRUSH2(); }

    /// <summary>
    /// A positive value shows the number, 0 shows "RUSH!!!" and a negative value passes an empty
    /// string, which makes RUSHco only clear the text.
    /// </summary>
    public static void StartRUSH(int time) { singleton._StartRUSHAnim((time > 0 ? time.ToString() : (time == 0 ? "RUSH!!!" : string.Empty)), true); }
    public static void StartRUSH(string text) { singleton._StartRUSH(text); }
    void _StartRUSH2()
    {
        if (rushCo != null) { StopCoroutine(rushCo); }
        rushCo = RUSHco2(rushCo, countdown, rush, 0);

        StartCoroutine(rushCo);
    }
    void _StartRUSHAnim(string text, bool fullMove)
    {
        if (rushCo != null) { StopCoroutine(rushCo); }
        rushCo = RUSHco(rushCo, startRushPnl, startRushText, startRushTextOutline, text, (fullMove ? startRushAnimCurveFull : startRushAnimCurve), 2);

        StartCoroutine(rushCo);
    }
    /// <summary>
    /// Shows text at once with no slide, after stopping any running rush animation and resetting
    /// the panel to the origin.
    /// </summary>
    void _StartRUSH(string text)
    {
        if (rushCo != null) { StopCoroutine(rushCo); }

        SetRushColor(startRushText, startRushTextOutline);
        startRushPnl.sizeDelta = new Vector2(0, 0);
        startRushPnl.anchoredPosition = Vector2.zero;
        startRushText.text = text;
    }

    IEnumerator RUSHco(IEnumerator instance, RectTransform pnl, Text txt, Shadow sdw, string text, AnimationCurve animCurve, float posMult = 2, float speed = 1)
    {
        if (!string.IsNullOrEmpty(text))
        {
            pnl.sizeDelta = Vector2.zero;
            pnl.anchoredPosition = Vector2.zero;
            txt.text = text;
            SetRushColor(txt, sdw);

            float lerpTime = 0;
            // The curve is sampled over 1/speed seconds; with speed 1 the slide lasts about one
            // second of frame time.
            while (lerpTime < 1)
            {
                lerpTime += (Time.deltaTime * speed);
                // The slide target uses startRushPnl's width times posMult, whichever panel is
                // passed in.
                pnl.anchoredPosition = Vector2.Lerp(Vector2.zero, new Vector2(-startRushPnl.sizeDelta.x * posMult, 0), animCurve.Evaluate(lerpTime));
                yield return null;
            }
        }
        // Reached after the slide or immediately for empty text, so the label never stays on
        // screen.
        txt.text = string.Empty;
        instance = null;
    }
    IEnumerator RUSHco2(IEnumerator instance, Animator[] countdown, Animator rush, float timeStart = 0)
    {
        float lerpTime = timeStart;
        // lerpTime counts seconds from timeStart, and animator i is active only while
        // floor(lerpTime) == i, e.g. at 1.4 s only index 1 shows.
        while (lerpTime < countdown.Length)
        {
            lerpTime += Time.deltaTime;
            for (int i = 0; i < countdown.Length; i++)
            {
                if (countdown[i].gameObject.activeSelf != (Mathf.FloorToInt(lerpTime) == i))
                { countdown[i].gameObject.SetActive((Mathf.FloorToInt(lerpTime) == i)); }
            }
            yield return null;
        }
        // After the last second, any countdown animator still active is switched off before rush
        // appears.
        for (int i = 0; i < countdown.Length; i++)
        {
            if (countdown[i].gameObject.activeSelf != (Mathf.FloorToInt(lerpTime) == i))
            { countdown[i].gameObject.SetActive(false); }
        }

        // Rush is shown for one cached wait (WaitSeconds1) and then hidden.
        rush.gameObject.SetActive(true);
        yield return CoroutineOptimization.WaitSeconds1;
        rush.gameObject.SetActive(false);

        instance = null;
    }

    static void SetRushColor(Text text, Shadow shadow)
    {
        // Colours are indexed by race environment; if an array is too short for the index, that
        // colour is left unchanged.
        if (RaceHub.Hub.rushTextColor.Length > (int)RaceHub.raceEnv) { text.color = RaceHub.Hub.rushTextColor[(int)RaceHub.raceEnv]; }
        if (RaceHub.Hub.rushTextOutlineColor.Length > (int)RaceHub.raceEnv) { shadow.effectColor = RaceHub.Hub.rushTextOutlineColor[(int)RaceHub.raceEnv]; }
    }
    #endregion

    #region Vari

    void InitGUI()
    {
        // Exactly one of the two control layouts is active, chosen by the setting.
        controlDX.SetActive(SettingsManager.controllDX);
        controlSX.SetActive(!SettingsManager.controllDX);

        BoostBtnSet();

        // Home and reset appear only in single-player games, and the tutorial hides them below.
        resetBtn.SetActive(RaceHub.gameType == GameType.Single);
        homeBtn.SetActive(RaceHub.gameType == GameType.Single);

        if(TutorialManager.TutorialActive) {
            homeBtn.SetActive(false);
            resetBtn.SetActive(false);
            // Expects the current tutorial step to be a TutorialRaceLoad; any other step gives
            // null from the cast.
            if((TutorialManager.TutorialStep as TutorialRaceLoad).hideControls) {
                BoostBtnSet(tutorialBoosts);
                // An empty name falls to the default case, which hides every control including the
                // boost buttons that BoostBtnSet just showed.
                SetControl(string.Empty, false);
            }
        }
    }

    public void SetControl(string inputName, bool active)
    {
        switch(inputName) {
            // Horizontal covers both rotation arrays; any unlisted name, including empty, toggles
            // all four arrays.
            case "Horizontal":
                for (int i = 0; i < rotLBtn.Length; i++) { rotLBtn[i].gameObject.SetActive(active); }
                for (int i = 0; i < rotRBtn.Length; i++) { rotRBtn[i].gameObject.SetActive(active); }
                break;
            case "Vertical":
                for (int i = 0; i < accBtn.Length; i++) { accBtn[i].gameObject.SetActive(active); }
                break;
            case "Boost":
                for (int i = 0; i < boostBtn.Length; i++) { boostBtn[i].gameObject.SetActive(active); }
                break;
            default:
                for (int i = 0; i < rotLBtn.Length; i++) { rotLBtn[i].gameObject.SetActive(active); }
                for (int i = 0; i < rotRBtn.Length; i++) { rotRBtn[i].gameObject.SetActive(active); }
                for (int i = 0; i < accBtn.Length; i++) { accBtn[i].gameObject.SetActive(active); }
                for (int i = 0; i < boostBtn.Length; i++) { boostBtn[i].gameObject.SetActive(active); }
                break;
        }
    }

    public void HideButtons()
    {
        // Only direct children are checked, and the "btn" name match is case-sensitive.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.Contains("btn"))
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void ResetPlayerBike() { RaceHub.Hub.ResetBikes(); }
    public void SaveReplay()
    {
        // Saves only when the ghost reports valid data; the replay is named "r_" plus the track
        // name.
        if (BikeController.player.ghostController.Valid)
        { BikeController.player.ghostController.SaveReplay(BikeController.player, "r_" + RaceHub.TrackName); }
    }
    public void GoToEndGame() { SceneManager.LoadScene("EndGame"); }
    public void ToMainMenu()
    {
        // Flags a navigation override so the main menu opens on the race panel instead of its
        // default.
        NavigationDataManager.OverrideNavigation = true;
        NavigationDataManager.panelName = "race";
        NavigationDataManager.navPos = navPosition.race;
        SceneManager.LoadScene("MainMenu");
    }

    void UpdateBikeStats()
    {
        // Each line pairs the configured stat with a live value: the negated back wheel motor
        // speed and the negated rotation input times rotForce.
        debugStat.text = "acc: " + BikeController.player.bikeStat.acc +
                        "\nspd: " + BikeController.player.bikeStat.speed + " | " + (-BikeController.player.wheelBackJoint.motor.motorSpeed).ToString("#0.00") +
                        "\nrot: " + BikeController.player.bikeStat.rotForce + " | " + (-BikeController.player.bikeRot * BikeController.player.bikeStat.rotForce).ToString("#0.00");
    }

    void UpdateBoostBar()
    {
        for (int i = 0; i < boostBar.Length; i++)
        {
            // While boosting, the fill shows the remaining share, e.g. 1.5 of 3 seconds gives 0.5;
            // otherwise the bar is full.
            if (BikeController.player.boost.time > 0)
            {
                boostBar[i].fillAmount = (BikeController.player.boost.time / BikeController.player.boost.timeTot);
            }
            else
            {
                boostBar[i].fillAmount = 1;
            }
        }
    }
    public static void OnBoostStart()
    {
        // With no boosts owned, nothing is spent and BoostBtnSet hides the buttons.
        if (PlayerData.OwnedMoney(CurrencyType.BO) <= 0) { singleton.BoostBtnSet(); }
        else
        {
            for (int i = 0; i < singleton.boostTxt.Length; i++)
            {
                // The text is computed before spending, hence the -1: owning 3 shows "2", and
                // owning 1 shows empty.
                singleton.boostTxt[i].text = (PlayerData.OwnedMoney(CurrencyType.BO) - 1 > 0 ? (PlayerData.OwnedMoney(CurrencyType.BO) - 1).ToString() : string.Empty);
            }
            PlayerData.UseCurrency(1, CurrencyType.BO, "BOOSTING");
            for (int i = 0; i < singleton.boostBtn.Length; i++)
            {
                // Buttons stay non-interactable until OnBoostEnd calls BoostBtnSet, which
                // re-enables them.
                singleton.boostBtn[i].interactable = false;
            }
        }
        // Zeroing the input stops one press from starting another boost; the indexer adds the key
        // if it was never set.
        singleton.inputs["Boost"] = 0;
    }
    public static void OnBoostEnd()
    {
        singleton.BoostBtnSet();
    }
    void BoostBtnSet() { BoostBtnSet(PlayerData.OwnedMoney(CurrencyType.BO)); }
    void BoostBtnSet(int boosts)
    {
        for (int i = 0; i < boostBtn.Length; i++)
        {
            boostBtn[i].interactable = true;
            // Buttons are re-enabled but shown only when at least one boost is available.
            boostBtn[i].gameObject.SetActive((boosts > 0));
        }
        for (int i = 0; i < singleton.boostTxt.Length; i++)
        {
            singleton.boostTxt[i].text = boosts > 0 ? boosts.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// The record flag is set only when the value exceeds record; the MaxValue defaults never flag,
    /// e.g. time 12.5 shows "12.50".
    /// </summary>
    public void PnlEvent(bool open, string label, float time = 0, float record = float.MaxValue) { PnlEvent(open, label, time.ToString("##0.00"), (time > record)); }
    public void PnlEvent(bool open, string label, int times = 0, int record = int.MaxValue) { PnlEvent(open, label, times.ToString("##0"), (times > record)); }
    public void PnlEventForceClose()
    {
        pnlEvent.SetActive(false);
    }

    void PnlEvent(bool open, string label, string text, bool record)
    {
        pnlEventTime.text = text;
        pnlEventRecord.SetActive(record);
        pnlEventTitle.text = LocalizedString.GetText(label).ToUpper();

        // A pending close is cancelled first, so an older timer cannot hide a newly shown event.
        if (closePnlEvent != null) { StopCoroutine(closePnlEvent); }
        pnlEvent.SetActive(true);
        // When open is false, the panel still appears and then closes itself after 2 seconds.
        if (!open)
        {
            closePnlEvent = ClosePnl(pnlEvent, 2.0f);
            StartCoroutine(closePnlEvent);
        }
    }
    IEnumerator ClosePnl(GameObject panel, float time)
    {
        // Ends at once if the panel is already hidden; time counts down in frame time.
        if (!panel.activeSelf) { yield break; }
        while (time > 0) { yield return null; time -= Time.deltaTime; }
        panel.SetActive(false);
    }

    #endregion

    public void OpenOptionsCamera()
    {
        // Toggles the camera options and always closes the bike options, so at most one panel is
        // open.
        optionsCamera.SetActive(!optionsCamera.activeSelf);
        optionsBike.SetActive(false);
    }
    public void OpenOptionsBike()
    {
        optionsBike.SetActive(!optionsBike.activeSelf);
        optionsCamera.SetActive(false);
    }

    #region Slider Setup
    /// <summary>
    /// Camera sliders store values ten times larger than the offset, e.g. slider 55 sets 5.5.
    /// </summary>
    public void SetSldCamDist(Slider sld) { CameraController.instance.offset = new Vector3(CameraController.instance.offset.x, CameraController.instance.offset.y, sld.value / 10); txtSldCamDist.text = "Camera distance: " + (sld.value / 10).ToString(); }
    public void SetSldCamRotY(Slider sld) { CameraController.instance.sldCamRotY = sld.value; txtSldCamRotY.text = "Camera yaw: " + (sld.value).ToString(); }
    public void SetSldCamRotX(Slider sld) { CameraController.instance.sldCamRotX = sld.value; txtSldCamRotX.text = "Camera pitch: " + (sld.value).ToString(); }
    public void SetSldCamPosY(Slider sld) { CameraController.instance.offset = new Vector3(CameraController.instance.offset.x, sld.value / 10, CameraController.instance.offset.z); txtSldCamPosY.text = "Camera elevation: " + (sld.value / 10).ToString(); }
    public void SetSldCamPosX(Slider sld) { CameraController.instance.offset = new Vector3(sld.value / 10, CameraController.instance.offset.y, CameraController.instance.offset.z); txtSldCamPosX.text = "Camera position: " + (sld.value / 10).ToString(); }


    public void SetSldBikeSpeed(Slider sld) { BikeController.player.bikeStat.speed = sld.value; txtSldBikeSpeed.text = "Max Speed: " + sld.value.ToString(); }
    public void SetSldBikeAcc(Slider sld) { BikeController.player.bikeStat.acc = sld.value; txtSldBikeAcc.text = "Acceleration: " + sld.value.ToString(); }
    public void SetSldBikeRotForce(Slider sld) { BikeController.player.bikeStat.rotForce = sld.value; txtSldBikeRotForce.text = "Rot Force: " + sld.value.ToString(); }
    public void SetSldBikeRotVelMax(Slider sld) { BikeController.player.bikeStat.rotVelMax = sld.value; txtSldBikeRotVelMax.text = "Rot Max Speed: " + sld.value.ToString(); }
    public void SetSldBikeRotAcc(Slider sld) { BikeController.player.bikeStat.rotAcc = sld.value; txtSldBikeRotAcc.text = "Rot Acc Time: " + sld.value.ToString(); }
    public void SetSldBikeRotAccReset(Slider sld) { BikeController.player.bikeStat.rotAccReset = sld.value; txtSldBikeRotAccReset.text = "Rot Reset Time: " + sld.value.ToString(); }

    public void SetSldBikeMass(Slider sld) { BikeController.player.rigidbody2d.mass = sld.value / 10; txtSldBikeMass.text = "Bike mass: " + (sld.value / 10).ToString(); }
    /// <summary>
    /// Wheel mass is the slider value divided by 20, applied to both wheels.
    /// </summary>
    public void SetSldWheelMass(Slider sld) { BikeController.player.wheelBackRigidbody2d.mass = sld.value / 20; BikeController.player.wheelFrontRigidbody2d.mass = sld.value / 20; txtSldWheelMass.text = "Wheels mass: " + (sld.value / 20).ToString(); }
    
    /// <summary>
    /// Both joints get the new damping with the back joint's frequency and angle, so the front
    /// joint takes on the back's values.
    /// </summary>
    public void SetSldSuspDamp(Slider sld) { BikeController.player.wheelBackJoint.suspension = new JointSuspension2D { dampingRatio = sld.value / 20, frequency = BikeController.player.wheelBackJoint.suspension.frequency, angle = BikeController.player.wheelBackJoint.suspension.angle }; BikeController.player.wheelFrontJoint.suspension = new JointSuspension2D { dampingRatio = sld.value / 20, frequency = BikeController.player.wheelBackJoint.suspension.frequency, angle = BikeController.player.wheelBackJoint.suspension.angle }; txtSldSuspDamp.text = "Suspension damping ratio: " + (sld.value / 20).ToString(); }
    /// <summary>
    /// The front joint copies damping from the back joint after the back joint is updated, so both
    /// end up with the same damping.
    /// </summary>
    public void SetSldSuspFreq(Slider sld) { BikeController.player.wheelBackJoint.suspension = new JointSuspension2D { dampingRatio = BikeController.player.wheelBackJoint.suspension.dampingRatio, frequency = sld.value, angle = BikeController.player.wheelBackJoint.suspension.angle}; BikeController.player.wheelFrontJoint.suspension = new JointSuspension2D { dampingRatio = BikeController.player.wheelBackJoint.suspension.dampingRatio, frequency = sld.value, angle = BikeController.player.wheelBackJoint.suspension.angle }; txtSldSuspFreq.text = "Suspension frequency: " + sld.value; }
    #endregion

    IEnumerator FlashIn()
    {
        // Targets full transparency, then eases toward it at deltaTime*20 per frame until alpha is
        // at or below 0.01, and finally deactivates the flash.
        UiFlash.ColorTarget = UiFlash.ColorTarget.ToAlpha(0);
        while (UiFlash.Color.a > 0.01f)
        {
            UiFlash.Lerp(Time.deltaTime * 20);
            yield return null;
        }
        UiFlash.Active = false;
    }
}

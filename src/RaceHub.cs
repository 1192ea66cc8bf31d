/*
 * Sets up and runs one race in the game scene. On Awake it registers itself as the static Hub,
 * builds the track from a prefab, applies a chosen environment to track, backgrounds and skybox,
 * and wires the race event handlers. Setting RaceStateSet records the new state and runs that
 * state's handler, so a race moves through Init, Countdown, Start and End. Static fields carry the
 * selected race and the results between scenes: LoadRace fills them before the game scene loads,
 * and finish times are kept for the end screen. The End handlers sit in a queue, and each one
 * starts the next through OnEventNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using AssetBundles;

public class RaceHub : MonoBehaviour
{
    #region SINGLETON
    /// <summary>
    /// Assigned in Awake. Every static property that reads Hub needs a RaceHub to exist in the
    /// scene first.
    /// </summary>
    public static RaceHub Hub
    {
        get;
        private set;
    }
    #endregion SINGLETON

    #region STATIC FIELDS
    /// <summary>
    /// These statics outlive scene loads. LoadRace sets raceId and gameType before the "Core" scene
    /// loads, and the result fields are read after the race ends.
    /// </summary>
    public static string raceId;
    public static GameType gameType;
    public static float playerRaceDist;
    public static float playerRaceTime;
    public static float oppRaceTime;
    public static string replayPlayer;
    public static int trophiesOld;
    #endregion

    #region FIELDS
    public const string defaultTrack = "TrackSpline";
    public const string defaultFinish = "FinishLine";

    public TrackRepeater inSceneTrack;
    public TrackRepeater[] backgroundRepeater;
    public BikeController player;
    public BikeController opponent;
    public static EnvData.ENV raceEnv;
    public Material[] envSkybox;
    public Color[] rushTextColor;
    public Color[] rushTextOutlineColor;
    public Animator gatePlayer;
    public Animator gateOpp;

    private GameObject prefabTrack, track;
    private TrackRepeater trackRepeater;
    /// <summary>
    /// raceTime grows only in FixedUpdate while the state is Start. ResetBikes sets it back to
    /// zero.
    /// </summary>
    private float raceTime, startCountdownTime = 3;
    #endregion

    #region STATIC PROPERTIES
    public static Race Race
    {
        get
        {
            // Falls back to RaceList.zero when no race matches raceId, so callers never get null
            // here.
            return Race.FromId(raceId) ?? RaceList.zero;
        }
    }

    public static RaceList RaceList
    {
        get
        {
            // Gives null when the current race is not a RaceList.
            return Race as RaceList;
        }
    }

    public static string TrackName
    {
        get
        {
            return Race.track;
        }
    }

    public static int TrackLaps
    {
        //GOAL laps trigger
        get
        {
            // A value of zero or less for laps means no lap limit, which is reported as
            // int.MaxValue.
            return Race.laps > 0 ? Race.laps : int.MaxValue;
        }
    }

    public static float RaceTimeMax
    {
        get
        {
            //GOAL time trigger
            return Race.timeMax > 0 ? Race.timeMax : int.MaxValue;
        }
    }

    public static float LapLenght
    {
        //Track track path lenght
        get
        {
            // float.MaxValue stands for "no known length" while there is no Hub or its track has
            // not been built yet.
            return Hub != null && Hub.trackRepeater != null ? Hub.trackRepeater.trackLenght : float.MaxValue;
        }
    }

    public static float TrackLenght
    {
        //GOAL distance trigger
        get
        {
            // Multiplies lap length by lap count: a 500-unit lap with 3 laps gives 1500. With no
            // lap limit the result is 500 × int.MaxValue, which is huge but still finite.
            return LapLenght < float.MaxValue ? LapLenght * TrackLaps : float.MaxValue;
        }
    }

    public static RaceState RaceState
    {
        get
        {
            return Hub.raceState;
        }
    }

    public static bool RaceStart
    {
        get
        {
            return RaceState == RaceState.Start;
        }
    }

    public static float RaceTime
    {
        get
        {
            return Hub.raceTime;
        }
    }

    public static float Lenght
    {
        // Track lenght
        get
        {
            return Hub.trackRepeater.trackLenght;
        }
    }

    /// <summary>
    /// During the Start state it judges the live race from positions and counters. In any other
    /// state it uses the recorded results in playerRaceTime, oppRaceTime and playerRaceDist. An
    /// unknown race type logs an error and counts as a loss.
    /// </summary>
    public static bool PlayerWin
    {
        get
        {
            switch (Race.type)
            {
                default:
                    Debug.LogError("[RACE HUB] TODO case RaceType: " + Race.type + "\nFound on race with id " + Race.id);
                    return false;
                case RaceType.TimeAttack:
                    // A goal of zero or less is replaced by float.MaxValue, so the player counts
                    // as winning for the whole live race.
                    if (RaceState == RaceState.Start)
                        return Hub.raceTime < (Race.goal[0] > 0f ? Race.goal[0] : float.MaxValue);
                    return playerRaceTime < Race.goal[0];
                case RaceType.OneOnOne:
                    if (RaceState == RaceState.Start)
                        return BikeController.player.transform.position.x > BikeController.opp.transform.position.x;
                    // OnRaceInit sets both times to float.MaxValue. A player who finished in 42
                    // against an opponent who never finished therefore wins, and if neither
                    // finished the result is false.
                    return playerRaceTime < oppRaceTime;
                case RaceType.Distance:
                    if (RaceState == RaceState.Start)
                        return BikeController.player.transform.position.x > Race.goal[0];
                    return playerRaceDist > Race.goal[0];
                case RaceType.Endurance:
                    if (RaceState == RaceState.Start)
                        return BikeController.player.transform.position.x > Race.goal[0];
                    return playerRaceDist > Race.goal[0];
                case RaceType.Trick:
                    if (RaceState == RaceState.Start)
                        return Race.TrickGoalReached(BikeController.player.gameStats);
                    return Race.TrickGoalReached(BikeController.playerGameStats);
                case RaceType.TrickDuel:
                    if (RaceState == RaceState.Start)
                        return BikeController.player.transform.position.x > BikeController.opp.transform.position.x && Race.TrickGoalReached(BikeController.player.gameStats);
                    return playerRaceTime < oppRaceTime && Race.TrickGoalReached(BikeController.playerGameStats);
            }
        }
    }
    #endregion

    #region OPTIMAZED COROUTINES
    private IEnumerator startCountdown;

    private RaceState raceState;
    /// <summary>
    /// There is only a setter. Assigning any state, including the current one, runs that state's
    /// handler again.
    /// </summary>
    public static RaceState RaceStateSet
    {
        set
        {
            Hub.raceState = value;

            Debug.Log("[RACE HUB] Race state set: " + Hub.raceState);

            switch (Hub.raceState)
            {
                case RaceState.Init:
                    Hub.OnRaceInit();
                    break;
                case RaceState.Countdown:
                    Hub.OnRaceCountdown();
                    break;
                case RaceState.Start:
                    Hub.OnRaceStart();
                    break;
                case RaceState.End:
                    Hub.OnRaceEnd();
                    break;
            }
        }
    }
    #endregion

    #region Event Encapsulation
    public Action onRaceInit;
    public Action onRaceCountdown;
    public Action onRaceStart;
    /// <summary>
    /// A queue rather than a delegate, so the End steps run one at a time and in order. Each step
    /// must call OnEventNext(onRaceEnd) to start the next one. Steps are removed as they run, so a
    /// second End finds the queue emptied.
    /// </summary>
    public Queue<Action> onRaceEnd = new Queue<Action>();
    #endregion

    #region EVENTS
    private void Awake()
    {
        // Hub is assigned before InitTrack, because the track setup and later static reads depend
        // on it.
        Hub = this;
        InitTrack();
        InitEventDelegates();
    }

    private void Start()
    {
        // Runs after every Awake in the scene, so the bikes and the event delegates exist before
        // Init is handled.
        RaceHub.RaceStateSet = RaceState.Init;
    }

    public void FixedUpdate()
    {
        if (RaceState == RaceState.Start)
            raceTime += Time.fixedDeltaTime;
    }

    public void Update()
    {
        OnUpdate();
    }
    #endregion

    #region PUBLIC METHODS
    /// <summary>
    /// Checks whether a bike has passed the end of its current track copy. Take a track length of
    /// 100: with rewindTimes 0 the threshold is x &gt; 100, and with rewindTimes 1 it is x &gt;
    /// 200. The main track uses the bike's own rewindTimes, while each background uses its
    /// repeater's count. Only the player bike moves the repeaters, but any bike past its threshold
    /// returns true. Nothing is rewound outside the Start state.
    /// </summary>
    public static bool TrackRewind(BikeController bike)
    {
        if (bike.IsPlayer) // If player bike
        {
            for (int i = 0; i < Hub.backgroundRepeater.Length; i++)
            {
                if ((bike.transform.position.x) > Hub.backgroundRepeater[i].trackLenght * (Hub.backgroundRepeater[i].rewindTimes + 1) && RaceStart)
                {
                    Hub.backgroundRepeater[i].TrackRewind(bike.transform.position);
                }
            }
        }

        if ((bike.transform.position.x) > Hub.trackRepeater.trackLenght * (bike.rewindTimes + 1) && RaceStart)
        {
            if (bike.IsPlayer) // If player bike
                Hub.trackRepeater.TrackRewind(bike.transform.position);

            return true;
        }
        return false;
    }

    public static void TrackReset()
    {
        // Reset all transforms to the beginning of the background repeaters
        for (int i = 0; i < Hub.backgroundRepeater.Length; i++)
        {
            // Setting rewindTimes to -1 makes the threshold formula in TrackRewind give zero
            // before the repeater is rewound to the origin.
            Hub.backgroundRepeater[i].rewindTimes = -1;
            Hub.backgroundRepeater[i].TrackRewind(Vector3.zero);
        }

        // Reset all transforms to the beginning of the track repeater
        Hub.trackRepeater.rewindTimes = -1;
        Hub.trackRepeater.TrackRewind(Vector3.zero);
    }
    #endregion

    /// <summary>
    /// Race menu call to load a race
    /// </summary>
    /// <param name="raceId"></param>
    /// <param name="gameType"></param>
    #region LOOTBOX BEHAVIOR
    public static void LoadRaceWithCheckLootbox(string raceId, GameType gameType)
    {
        // The sound and the scene load run only through the callback. When the lootbox popup is
        // shown first, they run from that popup instead.
        CheckLootbox(raceId, gameType, () =>
        {
            AudioManager.playEffect("Click_race");
            RaceHub.LoadRace(raceId, gameType);
        });
    }

    public static void CheckLootbox(string raceId, GameType gameType, Action callback)
    {
        // Single races that define loot_w, and every Arena race, go through the full-slots check.
        // Other races run the callback at once.
        if ((gameType == GameType.Single && !string.IsNullOrEmpty(RaceList.objectList[raceId].loot_w)) || gameType == GameType.Arena)
        {
            if (LootboxHandler.LootboxesSlotsFull)
            {
                LootboxHandler.PopupAllLootbox(callback);

                return;
            }
        }

        callback.Invoke();
    }

    public static void LoadRace(string raceId, GameType gameType)
    {
        RaceHub.raceId = raceId;
        RaceHub.gameType = gameType;

        // Load game scene
        SceneLoading.ToScene("Core");
    }

    #endregion LOOTBOX BEHAVIOR


    #region PRIVATE METHODS
    /// <summary>
    /// Order matters here. EnvironmentSwap picks raceEnv, which the start and finish line lookups
    /// depend on. Both prefabs must be assigned before trackRepeater.Init runs.
    /// </summary>
    private void InitTrack()
    {
        // If using an in-scene track, disable it and load the prefab.
        if (inSceneTrack)
            inSceneTrack.gameObject.SetActive(false);

        // Check if it's a valid prefab.
        prefabTrack = Resources.Load<GameObject>("Tracks/" + TrackName);
        // Without a match in Resources the track is looked up in the tracks asset bundle.
        if (prefabTrack == null)
            prefabTrack = AssetBundleManager.GetAsset<GameObject>("tracks", TrackName);

        if (!prefabTrack)
        {
            Debug.LogError("Track named '" + TrackName + "' could not be found, the deafault track will be loaded instead.\nPlease check the prefab in Resources/Tracks." );
        }

        // Instantiate the track.
        track = Instantiate(prefabTrack, Vector3.zero, Quaternion.identity);
        SpriteRenderer[] backgrounds = new SpriteRenderer[backgroundRepeater.Length], backgroundsDown = new SpriteRenderer[backgroundRepeater.Length];
        for (int i = 0; i < backgroundRepeater.Length; i++)
        {
            backgrounds[i] = backgroundRepeater[i].GetComponent<SpriteRenderer>();
            // Each background repeater must have a child at index 0 with a SpriteRenderer. That
            // child is the lower layer, whose colour gets swapped.
            backgroundsDown[i] = backgroundRepeater[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
        }

        trackRepeater = track.GetComponent<TrackRepeater>();
        EnvironmentSwap(trackRepeater, backgrounds, backgroundsDown);

        trackRepeater.prefabStart = EnvData.GetStartLine(raceEnv);
        trackRepeater.prefabFinish = EnvData.GetFinishLine(raceEnv);

        trackRepeater.Init();

        // Init all track repeaters

        for (int i = 0; i < backgroundRepeater.Length; i++)
        {
            backgroundRepeater[i].Init();
        }
    }

    /// <summary>
    /// An environment set through raceSetOverride is used once and then cleared back to -1. Without
    /// one, a saga race (a RaceList) uses its set value, and any other race gets a random
    /// environment from 0 to 4, since the upper bound of Random.Range for integers is exclusive.
    /// </summary>
    private void EnvironmentSwap(TrackRepeater track, SpriteRenderer[] backgrounds, SpriteRenderer[] backgroundsDown)
    {
        if (raceSetOverride >= 0)
        {
            raceEnv = (EnvData.ENV)raceSetOverride;
            raceSetOverride = -1;
        }
        else
        {
            // Generate environment randomly
            raceEnv = (EnvData.ENV)UnityEngine.Random.Range(0, 5);

            // Get environment set from saga tracks
            if (Race is RaceList)
                raceEnv = (EnvData.ENV)RaceList.set;
        }

        Debug.Log("[RACE HUB] Loading race environment " + raceEnv);

        // Mega Lift swap (Second more expensive swap)
        MegaLoftLayerScatter[] megaLifts = track.transform.Find("Mesh").GetComponents<MegaLoftLayerScatter>();
        for (int ml = 0; ml < megaLifts.Length; ml++)
        {
            // Scatter layers are told apart only by their LayerName containing "Grass" or
            // "Scatter". Layers matching neither keep their current object.
            if (megaLifts[ml].LayerName.Contains("Grass"))
                megaLifts[ml].mainObj = EnvData.GetPrefab(raceEnv, EnvData.ID.GRASS);
            else if (megaLifts[ml].LayerName.Contains("Scatter"))
                megaLifts[ml].mainObj = EnvData.GetPrefab(raceEnv, EnvData.ID.SCATTER);
        }

        // Prefab swap. (More expesive swap, many heavy prefabs swapping, only swap materials if possible)
        EnvSwap[] childEnvSwaps = track.gameObject.GetComponentsInALLChildren<EnvSwap>();

        for (int ps = 0; ps < childEnvSwaps.Length; ps++)
            childEnvSwaps[ps].Set(raceEnv);

        // Background skybox swap. (Swap materials only, this should be a cheap swap)
        for (int bs = 0; bs < backgrounds.Length; bs++)
        {
            for (int i = 1; i < 5; i++)
            {
                // A background is matched by the digits 1 to 4 in its object name. "Background2",
                // for example, gets sprite "q2". If a name holds several of these digits, the
                // highest one checked wins.
                if (backgrounds[bs].gameObject.name.Contains(i.ToString()))
                {
                    backgrounds[bs].sprite = EnvData.Get<Sprite>(raceEnv, "q" + i);
                }

                if (backgroundsDown[bs].gameObject.name.Contains(i.ToString()))
                {
                    backgroundsDown[bs].color = EnvData.GetBackgroundDownColor(raceEnv, i);
                }
            }
        }

        // Global variables env set. (Swap materials only, this should be a cheap swap)
        {
            // The environment's enum value is used as the index into envSkybox.
            RenderSettings.skybox = envSkybox[Mathf.Clamp((int)raceEnv, 0, System.Enum.GetValues(typeof(EnvData.ENV)).Length)];
        }
    }

    /// <summary>
    /// Renderer.materials hands back per-renderer material instances. The texture changes therefore
    /// affect only this track's mesh, and the name check with Contains still matches instance
    /// names.
    /// </summary>
    public static void SetTerrainTextures(GameObject track)
    {
        MeshRenderer meshRenderer = track.transform.Find("Mesh").GetComponent<MeshRenderer>();

        for (int i = 0; i < meshRenderer.materials.Length; i++)
        {
            if (meshRenderer.materials[i].name.Contains("track_terrain"))
            {
                meshRenderer.materials[i].mainTexture = EnvData.Get<Texture>(raceEnv, "txA_d");
                meshRenderer.materials[i].SetTexture("_BumpMap", EnvData.Get<Texture>(raceEnv, "txA_n"));
            }
            else if (meshRenderer.materials[i].name.Contains("track_grass"))
            {
                meshRenderer.materials[i].mainTexture = EnvData.Get<Texture>(raceEnv, "txB_d");
                meshRenderer.materials[i].SetTexture("_BumpMap", EnvData.Get<Texture>(raceEnv, "txB_n"));
            }
        }
    }

    /// <summary>
    /// Handlers are added here in the order they should run. For each state, this code's own
    /// delegates run before any added later, such as those OnRaceInit subscribes for the opponent.
    /// </summary>
    private void InitEventDelegates()
    {
        // Music
        if (AudioManager.musicOn)
            AudioManager.playMusic("Game",true);

        #region Event Encapsulation
        onRaceInit += () =>
        {
            if (TutorialManager.Tutorial)
            {
                StartCoroutine(ToRaceTutorialCountdown());
            }else{
                StartCoroutine(ToRaceStateCountdown());
            }
        };
        
        onRaceInit += () =>
        {
            // Disable second racer for non dual games
            gateOpp.gameObject.SetActive(gameType == GameType.Arena || Race.type == RaceType.OneOnOne || Race.type == RaceType.TrickDuel);
        };

        onRaceCountdown += () =>
        {
            gatePlayer.SetTrigger("close");
            gateOpp.SetTrigger("close");
        };

        onRaceCountdown += () =>
        {
            // A countdown that is still running is stopped first. Otherwise a repeated Countdown,
            // for example from ResetBikes, would set Start a second time.
            if (startCountdown != null)
                StopCoroutine(startCountdown);

            if (TutorialManager.Tutorial)
            {
                startCountdown = StartCountdown(startCountdown, 0);
            }else{
                startCountdown = StartCountdown(startCountdown, startCountdownTime);
            }
        StartCoroutine(startCountdown);
        };

        onRaceStart += () =>
        {
            gatePlayer.SetTrigger("open");
            gateOpp.SetTrigger("open");
        };

        onRaceStart += BikeController.StartRace;        

        // The first End step plays the finish particles only when PlayerWin holds. At this point
        // the state is End, so PlayerWin judges from the recorded results.
        onRaceEnd.Enqueue(()=>
        {
            if (PlayerWin)
            {
                // Play finish particle emitterss
                if (trackRepeater != null)
                {
                    for (int fε = 0; fε < trackRepeater.finishParticles.Count; fε++)
                    {
                        trackRepeater.finishParticles[fε].play();
                    }
                }
            }
            
            OnEventNext(onRaceEnd);
        });

        if(gameType == GameType.Arena)
        {
            onRaceEnd.Enqueue(() =>
            {
                replayPlayer = BikeReplay.Serialized(player, player.ghostController.Replay);
                // Drops the last character of the serialized replay and appends a trophy field and
                // a closing brace. A string like {"a":1} becomes {"a":1,"tr":N}, where N is the
                // player's trophies plus the Arena trophies_l.
                replayPlayer = replayPlayer.Remove(replayPlayer.Length - 1) +",\"tr\":"+(PlayerData.Trophies+PlayerData.Arena.trophies_l) +"}";
                OnEventNext(onRaceEnd);
            });
        }

        onRaceEnd.Enqueue(() =>
        {
            // Slowmotion and load endgame scene
            Time.timeScale = 0.5f;
            // Invoke runs on scaled time. At a time scale of 0.5 the 0.5-second delay lasts about
            // one real second of slow motion before GotoEndGame runs.
            Hub.Invoke("GotoEndGame", 0.5f);
            OnEventNext(onRaceEnd);
        });
        
        #endregion
    }

    private IEnumerator DebugSaveReplay(Action action)
    {
        Debug.Log("FINISH! Waiting to save replay...");

        yield return CoroutineOptimization.WaitSeconds1;

        action.Invoke();
    }
    #endregion

    #region STATIC METHODS

    /// <summary>
    /// A player finish records time and distance and ends the race at once. An opponent finish only
    /// records its time, and the race keeps going.
    /// </summary>
    public static void BikeFinish(BikeController bike)
    {
        if(bike.IsPlayer)
        {
            playerRaceTime = RaceTime;            
            playerRaceDist = bike.transform.position.x;

            EndGame();
        }else
        {
            oppRaceTime = RaceTime;
        }
    }       

    public static void EndGame()
    {
        RaceHub.RaceStateSet = RaceState.End;
    }

    public void ToEndGameStage()
    {
        ButtonsController.singleton.HideButtons();
        Invoke("TimescaleOne",0.1f);
    }

    public void GotoEndGame()
    {
        // The time scale carries across scene loads, so it is put back to normal before the end
        // scene loads.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("EndGame");
    }

    public void TimescaleOne()
    {
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Does nothing on an empty queue. Otherwise it removes the next step and runs it, and that
    /// step in turn continues the chain.
    /// </summary>
    public static void OnEventNext(Queue<Action> onEvent)
    {
        if (onEvent.Count > 0)
            onEvent.Dequeue().Invoke();
    }
    #endregion


    #region SINGLETON SOVlERS

    /// <summary>
    /// RACE INTI
    /// </summary>
    private void OnRaceInit()
    {
        // Both results start at float.MaxValue, so a racer who never finishes always loses a time
        // comparison.
        playerRaceTime = oppRaceTime = float.MaxValue;
        playerRaceDist = 0;

        // Enable second racer for non ghost race games
        switch (Race.type)
        {
            default:
                Debug.LogError("[RACE HUB] TODO case RaceType: " + Race.type);

                //Disable opponent for unknown games
                opponent.gameObject.SetActive(false);
                break;
            case RaceType.NONE:
                // Duel races load the opponent replay now and reload it on every Countdown. The
                // ghost replay then starts together with the race.
                OpponentReplayLoad();

                onRaceCountdown += OpponentReplayLoad;

                onRaceStart += opponent.ghostController.StartReplay;
                break;
            case RaceType.TimeAttack:
                //Disable opponent for ghost games
                opponent.gameObject.SetActive(false);
                break;
            case RaceType.OneOnOne:
                OpponentReplayLoad();

                onRaceCountdown += OpponentReplayLoad;

                onRaceStart += opponent.ghostController.StartReplay;
                break;
            case RaceType.Distance:
                //Disable opponent for ghost games
                opponent.gameObject.SetActive(false);
                break;
            case RaceType.Endurance:
                // Disable opponent for ghost games
                opponent.gameObject.SetActive(false);
                break;
            case RaceType.Trick:
                //Disable opponent for trick solo game
                opponent.gameObject.SetActive(false);
                break;
            case RaceType.TrickDuel:
                OpponentReplayLoad();

                onRaceCountdown += OpponentReplayLoad;

                onRaceStart += opponent.ghostController.StartReplay;
                break;
        }

        // The subscribers run after the opponent setup above, so the opponent is ready before the
        // countdown coroutine starts.
        if (onRaceInit != null)
            onRaceInit.Invoke();
    }

    /// <summary>
    /// A value of -1 means no override. Any value of 0 or more is read once as an environment index
    /// by EnvironmentSwap.
    /// </summary>
    public static int raceSetOverride = -1;

    private void OpponentReplayLoad()
    {
        // Replay data is copied only when loading works. Otherwise oppRaceTime keeps the value it
        // already had, which is float.MaxValue after Init.
        if (opponent.ghostController.LoadReplay(gameType))
        {
            oppRaceTime = opponent.ghostController.Replay.raceTime;

            opponent.cardsEquipped = opponent.ghostController.Replay.cardsEquipped;
            opponent.cardsEquippedLevels = opponent.ghostController.Replay.cardsEquippedLevels;
        }
    }

    /// <summary>
    /// RACE COUNTDOWN
    /// </summary>
    private void OnRaceCountdown()
    {
        if (this.onRaceCountdown != null)
            this.onRaceCountdown.Invoke();
    }

    /// <summary>
    /// RACE START
    /// </summary>
    private void OnRaceStart()
    {
        if (this.onRaceStart != null)
            this.onRaceStart.Invoke();
    }

    /// <summary>
    /// RACE END
    /// </summary>
    private void OnRaceEnd()
    {
        // Starts the End chain with the first queued step.
        OnEventNext(onRaceEnd);
    }

    private void OnUpdate()
    {

    }
    #endregion

    #region GENERIC METHODS
    /// <summary>
    /// Restarts the race without going through Init. Racing time is cleared, both bikes are reset,
    /// and the state moves straight to Countdown, so the wait for throttle input is skipped.
    /// </summary>
    public void ResetBikes()
    {
        raceTime = 0;

        player.ResetBike();
        opponent.ResetBike();

        RaceStateSet = RaceState.Countdown;
    }
    #endregion

    #region MONOBEAHVIOUR COROUTINES
    /// <summary>
    /// Wait for acceleration input before triggering race countdown
    /// </summary>
    /// <returns></returns>
    private IEnumerator ToRaceStateCountdown()
    {
        // Waits one frame so the player bike has finished its own setup before its state is read.
        yield return null;

        ButtonsController.SetAccPulse(false);

        while (BikeController.player.initialRagdoll)
        {
            yield return null;
        }

        // The throttle hint pulses only when the player is not already pressing it.
        if (BikeController.player.InputAcc == 0)
        {
            ButtonsController.SetAccPulse(true);
        }

        // The countdown starts only once acceleration input is above zero.
        while (BikeController.player.InputAcc <= 0)
        {
            yield return null;
        }

        RaceStateSet = RaceState.Countdown;
    }

    /// <summary>
    /// Tutorial delay
    /// </summary>
    /// <returns></returns>
    private IEnumerator ToRaceTutorialCountdown()
    {
        // In the tutorial no throttle input is required. The countdown follows as soon as the
        // player bike leaves its initial ragdoll.
        yield return null;
        
        while (BikeController.player.initialRagdoll)
        {
            yield return null;
        }

        RaceStateSet = RaceState.Countdown;
    }

    /// <summary>
    /// Waits 3 seconds before triggering race start event
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator StartCountdown(IEnumerator instance, float time)
    {
        // disables pulse
        ButtonsController.SetAccPulse(false);

        // init text2
        ButtonsController.StartRUSH2();  

        // The wait is a shared cached yield instruction rather than a new one each time.
        yield return CoroutineOptimization.WaitSeconds3;        

        // Entering Start opens the gates, starts the bikes and begins counting raceTime in
        // FixedUpdate.
        RaceStateSet = RaceState.Start;

        instance = null;
    }
    #endregion
}

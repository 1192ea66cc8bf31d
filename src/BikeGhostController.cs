/*
 * Records a bike's movement as a timed replay and plays one back as a ghost. StartRecording and
 * LoadReplay both reset the timers and create a fresh BikeReplay. FixedUpdate then either samples
 * the transform into that replay (Write state) or moves the transform along its entries (Read
 * state). LoadReplay must return true before StartReplay is useful, because Read does nothing
 * while the replay is empty. During playback, entries carrying an event run the matching callback
 * in onEvents.
 */
using System.Collections.Generic;

using UnityEngine;
using SA.Facebook;

public class BikeGhostController : MonoBehaviour
{
	private BikeReplay replay;
	[HideInInspector]
	public Dictionary<BikeReplay.Event, System.Action> onEvents = new Dictionary<BikeReplay.Event, System.Action>();
	public enum Ghost { NO, Read, Write };
	public Ghost State { get; private set; }
	public int inputAcc = 0;
	public BikeReplay	Replay => replay;
	public bool			Valid => replay != null && replay.Valid;
	public float GhostTimer => ghostTotalTimer;

	/// <summary>
	/// Samples per second while recording; 5 gives one entry every 0.2 s of physics time.
	/// </summary>
	private float ghostSavePrecision = 5;
	private float ghostTotalTimer, ghostTotalTimerLast;
	private float ghostSaveTimer = 0;
	[HideInInspector]
	public Vector3 ghostReplayPosLast;
	private Quaternion ghostReplayRotLast;

	void FixedUpdate() {
		if(State == Ghost.Read) {
			Read();
		} else if(State == Ghost.Write) {
			// The acceleration input is rounded before storing, so 0.6 is recorded as 1 and -0.4
			// as 0.
			Record(Mathf.RoundToInt(BikeController.player.InputAcc));
		}
	}

	public void StartRecording() {
		ResetVars();
		replay = new BikeReplay();
		State = Ghost.Write;
	}

	public bool LoadReplay(GameType source) {
		ResetVars();
		replay = new BikeReplay();
		switch (source) {
			// An unhandled source leaves the new replay empty, so it ends up invalid and the
			// method returns false.
			default: Debug.LogError("[BIKE GHOST CONTROLLER] Case source replay not specified: " + source.ToString()); break;
			case GameType.Single:
				string file = string.Empty;
				string replayName = null;
				if(RaceHub.RaceList.replays != null) {
					// Picks one listed replay at random; the int overload of Random.Range excludes
					// the upper bound, so every index is in range.
					replayName = RaceHub.RaceList.replays[Random.Range(0, RaceHub.RaceList.replays.Length)];
					file = BikeReplay.LoadReplayFile(replayName);
				}
				if(string.IsNullOrEmpty(file)) {
					if(RaceHub.RaceList.replays != null)
						Debug.Log("[BIKE GHOST CONTROLLER] Replay at '"+ replayName +"' NOT FOUND");
					else
						Debug.Log("[BIKE GHOST CONTROLLER] RaceHub.RaceList.replays was NULL.");
					return false;
				}
				replay.Parse(Json.Deserialize(file) as Dictionary<string, object>);
			break;
			case GameType.Arena:
				replay.Parse(MultiplayerManager.Replay);
			break;
		}
        // Opponent data for the end screen is copied before validity is checked, so it is set even
        // when false is returned.
        EndGameManager.oppName = replay.name;
        EndGameManager.oppImgUrl = replay.imageUrl;
        EndGameManager.oppEquip = replay.cardsEquipped;

        if (replay.Valid)
		{
            Debug.Log("[BIKE GHOST CONTROLLER] Replay valid: " + replay.Valid);
            ghostTotalTimer = 0;
			// Moves the first entry into Current so Read has a target pose from its first step.
			replay.Next();
			return true;
		}
		
        Debug.Log("[BIKE GHOST CONTROLLER] Replay NOT valid: " + replay.Valid);

		return false;
	}

	void StopReplay() {
		ResetVars();
		replay = new BikeReplay();
	}

	public void StartReplay() {
		State = Ghost.Read;
	}
	public void PauseReplay() {
		State = Ghost.NO;
	}
	public void SaveReplay(BikeController bikeData, string fileName) {
		replay.SaveLocal(bikeData, fileName);
	}

	public void RegisterEvent(BikeReplay.Event evt) {
		// Event entries use the current timer and acceleration 1, and are added outside the
		// sampling interval used by Record.
		replay.AddEntry(ghostTotalTimer, this.transform, 1, evt);
	}
	public void ResetVars() {
		State = Ghost.NO;
		ghostTotalTimer = ghostTotalTimerLast = ghostSaveTimer = 0;
		ghostReplayPosLast = Vector3.zero;
		ghostReplayRotLast = Quaternion.identity;
	}

	private void Record(int acc = 1) {
		// The save timer starts at 0 after ResetVars, so the first recorded step adds an entry
		// straight away.
		ghostSaveTimer -= Time.fixedDeltaTime;
		ghostTotalTimer += Time.fixedDeltaTime;
		if(ghostSaveTimer <= 0) {
			ghostSaveTimer = 1/ghostSavePrecision;
			replay.AddEntry(ghostTotalTimer, this.transform, acc);
		}
	}

	private void Read() {
		if(!replay.Valid) return;
		ghostTotalTimer += Time.fixedDeltaTime;
		// The 0.005 s tolerance lets an entry whose time is only just ahead of the accumulated
		// timer apply on this step. Once the queue is empty, Next keeps the same Current, so the
		// last entry is applied again on every later step.
		if(ghostTotalTimer >= replay.Current.time - 0.005f) {
			ghostTotalTimerLast = ghostTotalTimer;
			// Snaps to the entry, keeping the transform's own z, and stores the pose as the start
			// for interpolating toward the next entry.
			ghostReplayPosLast = transform.position =  replay.Current.p.ToVector3(transform.position.z);
			transform.rotation = ghostReplayRotLast =  replay.Current.r;
			inputAcc = replay.Current.a;
			if(onEvents.ContainsKey(replay.Current.evt))
				onEvents[replay.Current.evt]();
			replay.Next();
		} else {
			// Between entries the pose is blended from the last snapped one. For example, with the
			// last entry at 1.0 s, the next at 1.2 s and the timer at 1.1 s, f is 0.5. No blending
			// happens while the next entry is a Start event.
			if(replay.Current.evt != BikeReplay.Event.Start) {
				float f = Mathf.InverseLerp(ghostTotalTimerLast, replay.Current.time, ghostTotalTimer);
				transform.position =  Vector3.Lerp(ghostReplayPosLast, replay.Current.p.ToVector3(transform.position.z), f);
				transform.rotation = Quaternion.Slerp(ghostReplayRotLast, replay.Current.r, f);
			}
		}
	}
}

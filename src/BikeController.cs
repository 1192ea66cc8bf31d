using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A racing bike: the player's, driven by the HUD inputs, or the opponent's, driven by its ghost replay. It rides
/// the ground of the track (the track's EdgeCollider2D), leans in the air and on the back wheel, counts flips and
/// wheelies in gameStats, crashes on a bad landing or a looped wheelie, and finishes through RaceHub.BikeFinish.
/// </summary>
public class BikeController : MonoBehaviour
{
	/// <summary>
	/// The HUD's inputs (ButtonsController.SetInput): throttle 0..1, lean -1 (back) .. 1 (forward), boost.
	/// </summary>
	public const string inputAcc = "Vertical", inputRot = "Horizontal", inputBoost = "Boost";

	public static BikeController player;
	public static BikeController opp;
	/// <summary>
	/// The player's trick stats of the last race, read by the results screen.
	/// </summary>
	public static Dictionary<string, int> playerGameStats = NewGameStats();

	public bool IsPlayer = true;
	public BikeStat bikeStat = new BikeStat();
	public BikeGhostController ghostController;
	public RagdollController ragdollController;
	public Rigidbody2D rigidbody2d, wheelBackRigidbody2d, wheelFrontRigidbody2d;
	public WheelJoint2D wheelBackJoint, wheelFrontJoint;
	public CircleCollider2D wheelCollider;
	[Tooltip("Boost: extra motor speed and acceleration, and how long it lasts.")]
	public float boostSpeed = 750f, boostAcc = 10f, boostTime = 3f;
	[Tooltip("Degrees per second the front wheel falls back from a 45 degree wheelie.")]
	public float wheelieFall = 90f;

	[HideInInspector] public Dictionary<string, int> gameStats = NewGameStats();
	[HideInInspector] public Dictionary<string, string> cardsEquipped;
	[HideInInspector] public Dictionary<string, int> cardsEquippedLevels;
	[HideInInspector] public int rewindTimes;
	[HideInInspector] public float bikeRot;
	[HideInInspector] public float wheelieBackTime;
	[HideInInspector] public bool inRagdoll;
	[HideInInspector] public bool initialRagdoll;
	public Boost boost = new Boost();

	Vector3 startPosition;
	EdgeCollider2D[] grounds = new EdgeCollider2D[0];
	float motorSpeed, angle, pitch, airRotation, vy;
	bool airborne, finished;
	Vector3 lastPosition;

	public Vector2 Direction { get { return transform.right; } }

	/// <summary>
	/// Throttle: the HUD's for the player, the replay's for the ghost.
	/// </summary>
	public float InputAcc
	{
		get
		{
			if (!IsPlayer)
			{
				return ghostController != null ? ghostController.inputAcc : 0;
			}
			return finished || ButtonsController.singleton == null ? 0 : ButtonsController.GetInput(inputAcc);
		}
	}

	/// <summary>
	/// Metres per second over the last physics step.
	/// </summary>
	public float Speed { get; private set; }

	static Dictionary<string, int> NewGameStats()
	{
		return new Dictionary<string, int> { { PlayerData.statsPlayfab_FF, 0 }, { PlayerData.statsPlayfab_BF, 0 }, { PlayerData.statsPlayfab_TW, 0 } };
	}

	void Awake()
	{
		if (IsPlayer)
		{
			player = this;
			playerGameStats = gameStats;
		}
		else
		{
			opp = this;
		}
		startPosition = lastPosition = transform.position;
		if (!rigidbody2d)
		{
			rigidbody2d = GetComponent<Rigidbody2D>();
		}
	}

	void Start()
	{
		grounds = FindObjectsOfType<EdgeCollider2D>();
		if (IsPlayer)
		{
			cardsEquipped = new Dictionary<string, string>(PlayerData.Instance.cardsEquip);
			bikeStat.LoadFromLevels(cardsEquipped, cardsEquippedLevels);
			bikeStat.LoadGripMat(GetComponentsInChildren<Rigidbody2D>(), GetComponentsInChildren<Collider2D>());
			StartCoroutine(InitialRagdoll());
		}
		BikeBuilder builder = GetComponentInChildren<BikeBuilder>();
		if (builder && cardsEquipped != null)
		{
			builder.Init(cardsEquipped);
		}
	}

	/// <summary>
	/// The rider drops onto the bike at the start; throttle counts once he is up.
	/// </summary>
	IEnumerator InitialRagdoll()
	{
		initialRagdoll = true;
		if (ragdollController)
		{
			ragdollController.SetRagdollOn();
		}
		yield return new WaitForSeconds(bikeStat.getupTime);
		if (ragdollController)
		{
			ragdollController.SetRagdollOff();
			while (ragdollController.RagdollStateNow != RagdollState.Animated)
			{
				yield return null;
			}
		}
		initialRagdoll = false;
	}

	public static void StartRace()
	{
		if (player.ghostController)
		{
			player.ghostController.StartRecording();
			player.ghostController.RegisterEvent(BikeReplay.Event.Start);
		}
	}

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		Speed = (transform.position - lastPosition).magnitude / dt;
		lastPosition = transform.position;
		if (!IsPlayer && ghostController && ghostController.State == BikeGhostController.Ghost.Read)
		{
			CheckLaps();
			return;
		}
		if (!RaceHub.Hub || !RaceHub.RaceStart && !finished || inRagdoll)
		{
			SetVelocity(Vector2.zero, 0);
			return;
		}
		UpdateBoost(dt);
		Ride(dt);
		CheckLaps();
	}

	void Ride(float dt)
	{
		// Motor: the back wheel turns towards throttle times top speed, at the bike's acceleration.
		float target = InputAcc * (bikeStat.speed + (boost.time > 0 ? boost.speed : 0));
		float rate = (InputAcc > 0 ? bikeStat.acc + (boost.time > 0 ? boost.acc : 0) : bikeStat.acc / 2) * 100f;
		motorSpeed = Mathf.MoveTowards(motorSpeed, target, rate * dt);
		wheelBackJoint.motor = new JointMotor2D { motorSpeed = -motorSpeed, maxMotorTorque = wheelBackJoint.motor.maxMotorTorque };

		// Lean: eases towards the input, back to nothing when released, turning at up to rotVelMax.
		float rot = IsPlayer && !finished ? ButtonsController.GetInput(inputRot) : 0;
		bikeRot = Mathf.MoveTowards(bikeRot, rot, (rot != 0 ? bikeStat.rotAcc : bikeStat.rotAccReset) * dt);
		float turn = Mathf.Clamp(-bikeRot * bikeStat.rotForce, -bikeStat.rotVelMax, bikeStat.rotVelMax) * dt;

		Vector3 pos = transform.position;
		float vx = airborne ? rigidbody2d.velocity.x : motorSpeed / 360f * WheelCircumference;
		float groundNow = Ground(pos.x), groundNext = Ground(pos.x + vx * dt);
		float gravity = Physics2D.gravity.y * rigidbody2d.gravityScale;
		float slope = Mathf.Atan2(groundNext - groundNow, vx * dt) * Mathf.Rad2Deg;
		if (vx * dt == 0)
		{
			slope = 0;
		}

		if (!airborne)
		{
			float vyGround = (groundNext - groundNow) / dt;
			if (vyGround < vy + gravity * dt && vx > 0)
			{
				// The ground falls away faster than the bike would drop: it takes off.
				airborne = true;
				airRotation = 0;
				EndWheelie();
			}
			else
			{
				vy = vyGround;
				// Leaning back lifts the front wheel; its weight pulls it down harder the higher it is, so a held
				// lean settles into a steady wheelie.
				pitch = Mathf.Max(0, pitch + turn - wheelieFall * pitch / 45f * dt);
				angle = slope + pitch;
				if (pitch >= 90f)
				{
					Crash(pos);
					return;
				}
				if (pitch > 10f)
				{
					wheelieBackTime += dt;
				}
				else
				{
					EndWheelie();
				}
				SetVelocity(new Vector2(vx, (groundNext - pos.y) / dt), angle);
				return;
			}
		}

		vy += gravity * dt;
		angle += turn;
		airRotation += turn;
		float y = pos.y + vy * dt;
		if (y <= groundNext && vy < 0)
		{
			airborne = false;
			float landing = Mathf.DeltaAngle(slope, angle);
			if (Mathf.Abs(landing) > 75f)
			{
				Crash(pos);
				return;
			}
			CountFlips();
			pitch = Mathf.Max(0, landing);
			angle = slope + pitch;
			y = groundNext;
			vy = 0;
		}
		SetVelocity(new Vector2(vx, (y - pos.y) / dt), angle);
	}

	float WheelCircumference
	{
		get { return (wheelCollider ? wheelCollider.radius : 0.5f) * 2f * Mathf.PI; }
	}

	/// <summary>
	/// Height of the ground under x: the track's edge colliders, else the height the bike started at.
	/// </summary>
	float Ground(float x)
	{
		foreach (EdgeCollider2D edge in grounds)
		{
			if (!edge || !edge.enabled || !edge.gameObject.activeInHierarchy)
			{
				continue;
			}
			for (int i = 0; i + 1 < edge.points.Length; i++)
			{
				Vector3 a = edge.transform.TransformPoint(edge.points[i] + edge.offset), b = edge.transform.TransformPoint(edge.points[i + 1] + edge.offset);
				if (x >= a.x && x <= b.x && b.x > a.x)
				{
					return Mathf.Lerp(a.y, b.y, (x - a.x) / (b.x - a.x));
				}
			}
		}
		return startPosition.y;
	}

	void SetVelocity(Vector2 velocity, float targetAngle)
	{
		float dt = Time.fixedDeltaTime;
		rigidbody2d.velocity = velocity;
		rigidbody2d.angularVelocity = Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle) / dt;
	}

	void CountFlips()
	{
		// A flip counts when the bike lands within 60 degrees of a whole turn; backwards (nose up) is a back flip.
		int flips = Mathf.FloorToInt((Mathf.Abs(airRotation) + 60f) / 360f);
		if (flips <= 0)
		{
			return;
		}
		string stat = airRotation > 0 ? PlayerData.statsPlayfab_BF : PlayerData.statsPlayfab_FF;
		gameStats[stat] += flips;
		if (IsPlayer && ButtonsController.singleton)
		{
			ButtonsController.singleton.PnlEvent(false, airRotation > 0 ? "lbl_bf" : "lbl_ff", gameStats[stat], PlayerData.GetStatPlayfab(stat));
		}
	}

	void EndWheelie()
	{
		int hundredths = Mathf.RoundToInt(wheelieBackTime * 100f);
		if (hundredths > gameStats[PlayerData.statsPlayfab_TW])
		{
			gameStats[PlayerData.statsPlayfab_TW] = hundredths;
			if (IsPlayer && ButtonsController.singleton && wheelieBackTime > 0.5f)
			{
				ButtonsController.singleton.PnlEvent(false, "lbl_wt", wheelieBackTime, PlayerData.GetStatPlayfab(PlayerData.statsPlayfab_TW) / 100f);
			}
		}
		wheelieBackTime = 0;
	}

	void UpdateBoost(float dt)
	{
		if (boost.time > 0)
		{
			boost.time -= dt;
			if (boost.time <= 0 && IsPlayer)
			{
				ButtonsController.OnBoostEnd();
				RegisterEvent(BikeReplay.Event.BoostEnd);
			}
		}
		else if (IsPlayer && !finished && ButtonsController.GetInput(inputBoost) > 0)
		{
			// OnBoostStart spends one boost, or only refreshes the buttons when none is left.
			bool owned = PlayerData.OwnedMoney(CurrencyType.BO) > 0;
			ButtonsController.OnBoostStart();
			if (owned)
			{
				boost = new Boost(boostSpeed, boostAcc, 0, boostTime);
				RegisterEvent(BikeReplay.Event.BoostStart);
			}
		}
	}

	void CheckLaps()
	{
		if (finished || !RaceHub.Hub || !RaceHub.RaceStart)
		{
			return;
		}
		if (RaceHub.TrackRewind(this))
		{
			rewindTimes++;
		}
		// Distance and endurance races end at their goal distance; every race at its last lap; the player's at its time limit.
		bool distanceReached = (RaceHub.Race.type == RaceType.Distance || RaceHub.Race.type == RaceType.Endurance) && transform.position.x > RaceHub.Race.goal[0];
		if (rewindTimes >= RaceHub.TrackLaps || IsPlayer && (RaceHub.RaceTime >= RaceHub.RaceTimeMax || distanceReached))
		{
			Finish();
		}
	}

	void Finish()
	{
		finished = true;
		EndWheelie();
		RegisterEvent(BikeReplay.Event.RaceEnd);
		RaceHub.BikeFinish(this);
	}

	void RegisterEvent(BikeReplay.Event evt)
	{
		if (IsPlayer && ghostController && ghostController.State == BikeGhostController.Ghost.Write)
		{
			ghostController.RegisterEvent(evt);
		}
	}

	void Crash(Vector3 at)
	{
		HeadCollision(at + transform.up);
		Fallen();
	}

	/// <summary>
	/// The rider's head hit something: he flies off the bike, which stops.
	/// </summary>
	public void HeadCollision(Vector2 point)
	{
		if (inRagdoll)
		{
			return;
		}
		inRagdoll = true;
		motorSpeed = 0;
		airborne = false;
		vy = 0;
		EndWheelie();
		SetVelocity(Vector2.zero, transform.eulerAngles.z);
		if (ragdollController)
		{
			ragdollController.SetRagdollOn(((Vector3)point - transform.position).normalized * 10f);
		}
	}

	/// <summary>
	/// After a fall the rider gets up and rides on from where he fell; in an endurance race the fall ends it.
	/// </summary>
	public void Fallen()
	{
		RegisterEvent(BikeReplay.Event.Fallen);
		if (IsPlayer && RaceHub.Hub && RaceHub.RaceStart && RaceHub.Race.type == RaceType.Endurance)
		{
			Finish();
			return;
		}
		StartCoroutine(GetUp());
	}

	IEnumerator GetUp()
	{
		yield return new WaitForSeconds(bikeStat.getupTime);
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, Ground(pos.x), pos.z);
		transform.rotation = Quaternion.identity;
		angle = pitch = 0;
		if (ragdollController)
		{
			ragdollController.SetRagdollOff();
		}
		inRagdoll = false;
		RegisterEvent(BikeReplay.Event.Getup);
	}

	/// <summary>
	/// Back to the start line, stopped, with fresh stats; the player's bike also brings the track back.
	/// </summary>
	public void ResetBike()
	{
		StopAllCoroutines();
		transform.position = lastPosition = startPosition;
		transform.rotation = Quaternion.identity;
		motorSpeed = angle = pitch = vy = bikeRot = wheelieBackTime = 0;
		airborne = finished = inRagdoll = false;
		rewindTimes = 0;
		boost = new Boost();
		foreach (string key in new List<string>(gameStats.Keys))
		{
			gameStats[key] = 0;
		}
		if (rigidbody2d)
		{
			SetVelocity(Vector2.zero, 0);
		}
		if (ragdollController && ragdollController.Ragdolled)
		{
			ragdollController.SetRagdollOff(0);
		}
		if (IsPlayer)
		{
			RaceHub.TrackReset();
			if (ghostController)
			{
				ghostController.ResetVars();
			}
		}
	}
}

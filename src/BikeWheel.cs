/*
 * Drives dust particles for one wheel from its ground contact. Outside scenes whose name contains
 * "Core", the particles are hidden and the component disables itself. Each FixedUpdate resets
 * burst counts to zero and stores the wheel's angle and x position. OnCollisionStay2D then raises
 * the burst counts from input and speed and marks the wheel as colliding.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BikeWheel : MonoBehaviour
{
	public BikeController bikeController;
	public ParticleSystem[] ps;
	public CircleCollider2D circleCollider;
	public GameObject wheelModel;

	private ParticleSystem.MainModule[] main;
	private ParticleSystem.EmissionModule[] emission;
	private ParticleBursts[] emissionBurst;
	
	private BikeController bike;
	private int colliding, collidingOld;
	/// <summary>
	/// colliding is set to 2 on contact and drops by 1 each physics step, so this stays true for a
	/// short while after contact ends.
	/// </summary>
	public bool Colliding => (colliding > 0 || collidingOld > 0);
	private float rot, pos, c;
	private float[] emissionMax;

	void Awake()
	{
		if(!SceneManager.GetActiveScene().name.Contains("Core")) {
			for(int i = 0; i < ps.Length; i++) {
				ps[i].gameObject.SetActive(false);
			}
			this.enabled = false;
			return;
		}
		bike = transform.parent.GetComponent<BikeController>();

		main = new ParticleSystem.MainModule[ps.Length];
		emission = new ParticleSystem.EmissionModule[ps.Length];
		emissionMax = new float[ps.Length];
		emissionBurst = new ParticleBursts[ps.Length];
		Color[] col = EnvData.GetParticleGroundColor(RaceHub.raceEnv);
		for(int i = 0; i < ps.Length; i++)
		{
			main[i] = ps[i].main;
			main[i].startColor = new ParticleSystem.MinMaxGradient(col[0], col[1]);

			emission[i] = ps[i].emission;
			emissionMax[i] = emission[i].rateOverTimeMultiplier;
			// Turns off continuous emission so that only the scaled bursts emit.
			emission[i].rateOverTimeMultiplier = 0;

			emissionBurst[i] = new ParticleBursts(emission[i]);
			// An intensity of 0 scales every burst's max count to 0; a negative time leaves burst
			// times unchanged.
			emissionBurst[i].SetBursts(0, -0.01f);
			emission[i].SetBursts(emissionBurst[i].bursts);
		}
	}

	void Start() {
		// Circumference of the collider; a radius of 0.5 gives about 3.14.
		c = circleCollider.radius * 2 * 3.1415926535f;
	}

	void FixedUpdate() {
		for(int i = 0; i < ps.Length; i++) {
			ps[i].transform.position = transform.position;
			emissionBurst[i].SetBursts(0, -0.01f);
			emission[i].SetBursts(emissionBurst[i].bursts);
		}
		collidingOld = colliding;
		colliding--;
		rot = transform.rotation.eulerAngles.z;
		pos = transform.position.x;
		wheelModel.transform.rotation = transform.rotation;
	}

	void OnCollisionStay2D(Collision2D collisionInfo) {
		foreach(ContactPoint2D p in collisionInfo.contacts) {
			float rotDif = Mathf.Abs(transform.rotation.eulerAngles.z - rot),
			      posDif = Mathf.Abs(transform.position.x - pos),
			      ossPosRot = Mathf.Abs(c/360 * rotDif - posDif) / Time.fixedDeltaTime;
			for(int i = 0; i < ps.Length; i++) {
				// Aims the particles along the contact normal, with the up vector chosen by facing
				// direction, then tilts them 90° about x.
				ps[i].transform.rotation = Quaternion.LookRotation(p.normal, bikeController.Direction.x > 0 ? Vector3.back : Vector3.forward) * Quaternion.Euler(new Vector3(90, 0, 0));
			}
			for(int i = 0; i < ps.Length; i++) {
				if(RaceHub.RaceState != RaceState.Countdown && RaceHub.RaceState != RaceState.Init) {
					// When accelerating, intensity is InputAcc + Speed, e.g. 1 + 10 gives 11 times
					// each burst's original max. When coasting above 0.5 it is |InputAcc| +
					// Speed/100; otherwise it is Speed/100.
					if(bike.InputAcc > 0)
						emissionBurst[i].SetBursts(bike.InputAcc+bike.Speed, -0.01f);
					else if(bike.Speed > 0.5f)
						emissionBurst[i].SetBursts(Mathf.Abs(bike.InputAcc)+bike.Speed/100f, -0.01f);
					else emissionBurst[i].SetBursts(bike.Speed/100f, -0.01f);
					emission[i].SetBursts(emissionBurst[i].bursts);
				}
			}
			colliding = 2;
		}
	}

	class ParticleBursts {
		public ParticleSystem.Burst[] bursts;
		public short[] emissionMax;
		public ParticleBursts(ParticleSystem.EmissionModule emission) {
			bursts = new ParticleSystem.Burst[emission.burstCount];
			emissionMax = new short[emission.burstCount];
			for(int i = 0; i < emission.burstCount; i++) {
				bursts[i] = emission.GetBurst(i);
				emissionMax[i] = bursts[i].maxCount;
			}
		}

		public void SetBursts(float intensity, float time = -0.01f) {
			for(int i = 0; i < bursts.Length; i++) {
				// Scales the count stored at construction, so repeated calls do not compound; the
				// cast truncates, e.g. 30 × 0.55 becomes 16.
				bursts[i].maxCount = (short)(emissionMax[i] * intensity);
				if(time > 0) bursts[i].time = time;
			}
		}
	}
}

/*
 * Idle menu animation that bobs the bike up and down along a looping curve and spins both wheels,
 * while pinning the wheels to their starting positions.
 */
using UnityEngine;

public class BikeMenuAnim : MonoBehaviour
{
	public Transform wheelFwd, wheelBck;
	public AnimationCurve bikeAnimY;
	public float wheelSpd = -3000;

	private float bikeAnimYTime;
	private Vector3 wheelFwdPos, wheelBckPos, bikePos;

	private void Start()
	{
		wheelFwdPos = wheelFwd.position;
		wheelBckPos = wheelBck.position;
		bikePos	= this.transform.position;
	}

	private void Update()
	{
		bikeAnimYTime += Time.deltaTime;
		// Wraps time by the last key's time so the curve loops; this needs the curve to have at
		// least one key.
		if(bikeAnimYTime > bikeAnimY.keys[bikeAnimY.length-1].time) bikeAnimYTime -= bikeAnimY.keys[bikeAnimY.length-1].time;
		transform.position = new Vector3(bikePos.x, bikePos.y + bikeAnimY.Evaluate(bikeAnimYTime), bikePos.z);

		// Both wheels take the front wheel's angle plus one step, so they stay in sync; at 60 fps,
		// -3000 is about -50° per frame.
		wheelFwd.rotation =
		wheelBck.rotation = Quaternion.Euler(wheelFwd.rotation.eulerAngles + Vector3.forward * wheelSpd * Time.deltaTime);
		// Restores the wheel positions captured in Start after rotating them.
		wheelFwd.position = wheelFwdPos;
		wheelBck.position = wheelBckPos;
	}
}

/*
 * Boost parameters. Add merges another boost by keeping the larger value of each field, so stacked
 * boosts do not sum.
 */
using UnityEngine;

public class Boost {
	public float speed;
	public float acc;
	public float time, timeTot;
	public float force;
	public Boost () {
		speed = 0;
		time = 0;
	}
	public Boost(float speed, float acc, float force, float time) {
		this.speed = speed;
		this.acc = acc;
		this.time = timeTot = time;
		this.force = force;
	}
	public void Add(Boost add) {
		if(add.speed > this.speed) speed = add.speed;
		if(add.acc > this.acc) acc = add.acc;
		// timeTot is reset only when the incoming time is longer; for example, 2 s left plus a 3 s
		// boost gives time and timeTot of 3.
		if(add.time > this.time) this.time = timeTot = add.time;
		if(add.force > this.force) force = add.force;
	}
}

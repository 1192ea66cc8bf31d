/*
 * Holds race-type sprites on a scene object; Awake stores the latest instance, and Ref reads any
 * public field of it by name through reflection.
 */
using UnityEngine;

public class ReferenceManager : MonoBehaviour {
    public static ReferenceManager Singleton { get; private set; }

	public Sprite racetypeDistance;
	public Sprite racetypeVersus;
	public Sprite racetypeTimeAttack;
	public Sprite racetypeEndurance;
	public Sprite racetypeTrick;
	public Sprite racetypeTrickDuel;

	private void Awake() {
		Singleton = this;
	}

	public static T Ref<T>(string name){
		return (T)Singleton.GetType().GetField(name).GetValue(Singleton);
	}
}

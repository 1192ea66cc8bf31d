/*
 * Keeps three copies of a track segment end to end along x and moves them forward on each
 * TrackRewind call. Init rebuilds the loft meshes once with realtime rebuilding off, applies
 * terrain textures and spawns the start gate when isTrack is set, then clones the whole object one
 * trackLenght ahead and one behind.
 */
using System.Collections.Generic;
using UnityEngine;
using MirzaBeig.ParticleSystems;

public class TrackRepeater : MonoBehaviour {

	public GameObject prefabFinish;
	public GameObject prefabStart;

	private TrackRepeater trackNext;
	private TrackRepeater trackPrev;

	public bool isTrack = true;
	public float trackLenght = 96;

	[HideInInspector]
	public int rewindTimes;

	private Vector3 prefabFinishOffset = new Vector3(0, -0.15f, 1.7f);
	private Quaternion prefabFinishRot = Quaternion.Euler(-90f, -90f, 0);
	[HideInInspector]
	public List<ParticleSystems> finishParticles;

	private Vector3 prefabStartOffset = new Vector3(2.5f, -0.15f, 1.7f);
	private Quaternion prefabStartRot = Quaternion.Euler(-90f, -90f, 0);

	private GameObject finishLine;

	public void Init(){

		if(isTrack){
			var shapeLoft = GetComponentsInChildren<MegaShapeLoft>();
			foreach(MegaShapeLoft item in shapeLoft){
				item.rebuild = true;
				item.BuildMeshFromLayersNew();
				item.realtime = false;
			}

			RaceHub.SetTerrainTextures(gameObject);

			Instantiate(prefabStart, prefabStartOffset, prefabStartRot);
		}

		// The clones copy this GameObject with its current field values; their own trackNext and
		// trackPrev stay unset unless Init runs on them.
		trackNext = Instantiate(gameObject, transform.position + Vector3.right*trackLenght, transform.rotation).GetComponent<TrackRepeater>();
		trackPrev = Instantiate(gameObject, transform.position - Vector3.right*trackLenght, transform.rotation).GetComponent<TrackRepeater>();
	}

	public void TrackRewind(Vector3 bikePos){
		rewindTimes++;

		// Position comes from the rewind count, not the current x: with trackLenght 96, the third
		// call puts this segment at x 288 and the clones at 384 and 192.
		Vector3 newPos = new Vector3(trackLenght*rewindTimes, transform.position.y, transform.position.z);
		gameObject.transform.position = newPos;

		trackNext.transform.position = newPos + Vector3.right*trackLenght;
		trackPrev.transform.position = newPos - Vector3.right*trackLenght;

		// Spawned at most once, when rewindTimes + 1 equals RaceHub.TrackLaps (the second rewind
		// of a three-lap race), on the next segment; its particle systems are paused at once.
		if(finishLine == null && isTrack && rewindTimes + 1 == RaceHub.TrackLaps) {
			finishLine = Instantiate(prefabFinish, trackNext.transform.position + prefabFinishOffset, prefabFinishRot) as GameObject;
			var particles = finishLine.GetComponent<ReferenceClass>().GetReferenceArray;
			finishParticles = new List<ParticleSystems>();
			for (int i = 0; i < particles.Length; i++)
			{
				finishParticles.Add(particles[i] as ParticleSystems);
				finishParticles[i].pause();
			}
		}
	}

}

/*
 * Turns a 2D hit on the rider's head into a crash on the root BikeController, but only while the
 * ragdoll is animated and no valid ghost replay is being read.
 */
using UnityEngine;

public class RiderHeadCollider : MonoBehaviour {

	private BikeController bikeController;

	private void Awake(){
		bikeController = transform.root.GetComponent<BikeController>();
	}

	private void OnCollisionEnter2D(Collision2D collision){
		if(bikeController.ragdollController.RagdollStateNow == RagdollState.Animated)
		if(bikeController.ghostController.State != BikeGhostController.Ghost.Read || !bikeController.ghostController.Replay.Valid){
			// The reported point sits 0.3 units out from the first contact along its normal.
			bikeController.HeadCollision(collision.contacts[0].point + collision.contacts[0].normal * 0.3f);
			bikeController.Fallen();
		}
	}
}

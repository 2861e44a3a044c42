/*
 * Fails the level on any collision except with objects tagged noHit.
 */
using UnityEngine;

[System.Serializable]
public class hitSomething : MonoBehaviour {
	public controlScript guiController;

	public virtual void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag=="noHit")
			return;
		
		// Repeated hits are harmless because fireFailed acts only once.
		guiController.fireFailed();
	}
}

/*
 * Ends the excavator's loading effect by stopping and hiding the sand particles and the bucket's
 * sand plane, then closing the bucket.
 */
using UnityEngine;

[System.Serializable]
public class handleAnimsT : MonoBehaviour {
	public GameObject excavatorAnimHolder;

	public GameObject sandParticleExcT;

	public GameObject bucketSandPlane;

	public virtual void doneLoading() {

		// Emission stops before the object is hidden.
		sandParticleExcT.GetComponent<ParticleEmitter>().emit=false;

		sandParticleExcT.SetActive(false);

		bucketSandPlane.SetActive(false);

		excavatorAnimHolder.GetComponent<Animation>().Play("bucketClose");
	}
}

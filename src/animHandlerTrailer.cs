/*
 * Drives the trailer's unloading animation as a sequence of handlers. Each handler plays the clip
 * whose name matches the next handler, and along the way it shows the particles and ground planes.
 * The last handler hands control back to Parkingspace.finishUnloading.
 */
using UnityEngine;

[System.Serializable]
public class animHandlerTrailer : MonoBehaviour {
	public Parkingspace parkingHandler;
	public GameObject trailerParticle;
	public GameObject grassPlaneBackObj;
	public GameObject grassPlaneBackObj2;

	public virtual void back2Open() {
		gameObject.GetComponent<Animation>().Play("backOpenAnim");
	}

	public virtual void backOpen() {
		// The particles and the first grass plane appear when the back opens; the plane's own
		// animation runs alongside the trailer's next clip.
		trailerParticle.SetActive(true);
		grassPlaneBackObj.SetActive(true);
		grassPlaneBackObj.GetComponent<Animation>().Play("groundPlaneAnim");
		gameObject.GetComponent<Animation>().Play("unloadPlaneAnim");
	}

	public virtual void unloadPlaneAnim() {
		// The second plane and the particles are hidden before the back closes again.
		grassPlaneBackObj2.SetActive(false);
		trailerParticle.SetActive(false);
		gameObject.GetComponent<Animation>().Play("backCloseAnim");
	}

	public virtual void backCloseAnim() {
		gameObject.GetComponent<Animation>().Play("back2CloseAnim");
	}

	public virtual void back2CloseAnim() {
		parkingHandler.finishUnloading();
	}
}

/*
 * Moves the rigidbody's centre of mass to a marker transform at start.
 */
using UnityEngine;

[System.Serializable]
public class setMass : MonoBehaviour {
	public Transform centerOfMass;

	public virtual void Start() {
		// localPosition is relative to the marker's parent, so it matches the body's space when
		// the marker is a direct child of this object.
		GetComponent<Rigidbody>().centerOfMass=centerOfMass.localPosition;
	}
}

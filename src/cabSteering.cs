/*
 * Turns the cab about its local Y axis by the steering wheel's angle, relative to its starting
 * rotation.
 */
using UnityEngine;

[System.Serializable]
public class cabSteering : MonoBehaviour {
	private Quaternion origRotation;
	public TouchSteering wheelDegree;

	public virtual void Start() {
		origRotation=transform.localRotation;
	}
	
	public virtual void Update() {
		// normalizedTurn × 360 recovers the wheel's angle in degrees; for example, 0.25 gives 90.
		transform.localRotation=origRotation*Quaternion.Euler(0,wheelDegree.normalizedTurn*360,0);
	}
}

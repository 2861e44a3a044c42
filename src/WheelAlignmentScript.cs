/*
 * Each physics step, matches a wheel mesh to its WheelCollider's orientation and steer angle, and
 * spins it about X as the wheel rolls.
 */
using UnityEngine;

[System.Serializable]
public class WheelAlignmentScript : MonoBehaviour {
public WheelCollider CorrespondingCollider;
	private float RotationValue=0.0f;	
	
	private int wheelRotation;
	
	
	public virtual void FixedUpdate() {
		transform.rotation=(CorrespondingCollider.transform.rotation)*(Quaternion.Euler(RotationValue,CorrespondingCollider.steerAngle,wheelRotation));
		// rpm × 360/60 gives 6 degrees per second per rpm. For example, at 100 rpm and 0.02 s per
		// step the wheel turns 12 degrees.
		RotationValue+=CorrespondingCollider.rpm*6*Time.deltaTime;
	}
}

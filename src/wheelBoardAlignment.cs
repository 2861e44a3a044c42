/*
 * Each physics step, copies a WheelCollider's rotation and steer angle onto this transform, with
 * no rolling spin.
 */
using UnityEngine;

[System.Serializable]
public class wheelBoardAlignment : MonoBehaviour {
public WheelCollider CorrespondingCollider;
	private float RotationValue=0.0f;	
	
	private int wheelRotation;
	
	
	public virtual void FixedUpdate() {
		// RotationValue is never advanced, so the mesh follows steering but does not roll.
		transform.rotation=(CorrespondingCollider.transform.rotation)*(Quaternion.Euler(RotationValue,CorrespondingCollider.steerAngle,wheelRotation));
	}
}

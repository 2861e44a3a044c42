/*
 * Each physics step, aligns a trailer wheel mesh with its WheelCollider, adds the roll spin, and
 * turns wheels on one side 180 degrees about Z.
 */
using UnityEngine;

[System.Serializable]
public class trailerWheelAlignment : MonoBehaviour {
public WheelCollider CorrespondingCollider;
	private float rotationValue=0.0f;
	private int wheelRotation;
	
	public virtual void Start() {
		// Only the three colliders named here get the 180 degree Z turn; every other collider gets
		// 0.
		if(CorrespondingCollider.name=="FlCT"||CorrespondingCollider.name=="RlCT"||CorrespondingCollider.name=="Rl2CT")
			wheelRotation=180;
		else
			wheelRotation=0;
	}
	
	public virtual void FixedUpdate() {
		transform.rotation=(CorrespondingCollider.transform.rotation)*(Quaternion.Euler(rotationValue,CorrespondingCollider.steerAngle,wheelRotation));
		// The spin grows by 6 degrees per second per rpm; for example, 50 rpm over a 0.02 s step
		// adds 6 degrees.
		rotationValue+=CorrespondingCollider.rpm*6*Time.deltaTime;
	}
}

using UnityEngine;

[System.Serializable]
public class DriveScript : MonoBehaviour {
	public WheelCollider[] frontWheels;
	public WheelCollider[] rearWheels;
	public float maxTorque=400.0f;
	public float maxSteerAngle=35.0f;
	public float maxBrakeTorque=2000.0f;
	public AudioSource brakeSound;

	public float gasInput=0.0f;
	public bool brakeInput=false;
	public float steeringInput=0.0f;
	public bool stopForLoading=false;

	/// <summary>
	/// Steers the front wheels and drives the rear ones; every wheel brakes while the brake is held or the
	/// truck is stopped for loading, which also cuts the motor.
	/// </summary>
	public virtual void FixedUpdate() {
		float brake=(brakeInput||stopForLoading)?maxBrakeTorque:0;
		foreach (WheelCollider wheel in frontWheels) {
			wheel.steerAngle=steeringInput*maxSteerAngle;
			wheel.brakeTorque=brake;
		}
		foreach (WheelCollider wheel in rearWheels) {
			wheel.motorTorque=stopForLoading?0:gasInput*maxTorque;
			wheel.brakeTorque=brake;
		}
	}

	public virtual void playBrakeSound() {
		brakeSound.Play();
	}
}

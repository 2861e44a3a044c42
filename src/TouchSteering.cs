/*
 * Turns touches on an on-screen wheel into a steering value. A repeating tick raycasts every touch
 * against the wheel's own collider and adds up the change in angle around the wheel's centre. It
 * limits the total, lets it spring back to zero on release, and writes the total divided by 360 to
 * DriveScript.steeringInput. cabSteering reads normalizedTurn from the same object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TouchInfos {
	public bool isTouched;
	public RaycastHit hitInfo;
	public Touch touchInfo;
	
	public TouchInfos(bool b,RaycastHit h,Touch t) {
		isTouched=b;
		hitInfo=h;
		touchInfo=t;
	}
	
	public TouchInfos(bool b) {
		isTouched=b;
	}
}

[System.Serializable]
public class TouchSteering : MonoBehaviour {
	public Camera camToUse;
	public DriveScript vehicleScript;
	/// <summary>
	/// Zero means no drag is in progress, so the first touched tick only records the start angle
	/// and does not turn the wheel.
	/// </summary>
	private float firstAngle=0.0f;
	private float previousAngle=0.0f;
	private float angleSum=0.0f;
	public float normalizedTurn=0.0f;
	public int MAX_ROTATION=360;
	private float SPRING=0.9f;
	private Transform myTransform;
	/// <summary>
	/// The divisor is fixed at 360 and does not follow MAX_ROTATION.
	/// </summary>
	private float ONE_UPON_MAX_ROTATION=1.0f/360;
	
	public virtual void Start() {
		myTransform=transform;
		// This ticks at 30 Hz, independent of the frame rate.
		InvokeRepeating("RotateWheelIfTouched",0.1f,1.0f/30);
	}
	
	public virtual void RotateWheelIfTouched() {
		var hit= new RaycastHit();
		TouchInfos touchInfos=isGameObjectTouched(name);
		if(touchInfos.isTouched) {
			hit=touchInfos.hitInfo;
			// Touches within 0.02 units of the centre are ignored, because the angle there jumps
			// sharply with tiny finger moves.
			if(Vector3.Distance(hit.point,myTransform.position)>0.02f) {
				if(firstAngle==0) {
					firstAngle=Mathf.Atan2((hit.point.x-myTransform.position.x),(hit.point.y-myTransform.position.y))*Mathf.Rad2Deg;
					previousAngle=(360+firstAngle)%360;
				} else {
					var currentAngle=(360+Mathf.Atan2((hit.point.x-myTransform.position.x),(hit.point.y-myTransform.position.y))*Mathf.Rad2Deg)%360;
					// A jump larger than 300 degrees means the finger crossed the 0/360 seam. For
					// example, previous 350 and current 10 gives -340, so the else branch adds
					// (360+10)-350 = +20.
					if(Mathf.Abs(currentAngle-previousAngle)<=300) {
						angleSum+=((currentAngle)-previousAngle);
					} else {
						if(currentAngle-previousAngle>=0)
							angleSum+=((currentAngle-360)-(previousAngle));
						else
                            angleSum += (360 + currentAngle) - (previousAngle);
					}
					angleSum=Mathf.Clamp(angleSum,-MAX_ROTATION,MAX_ROTATION);
					previousAngle=currentAngle;
				}
				
			}
		} else {
			firstAngle=0;
			previousAngle=0;
			// Each release tick keeps 90 percent of the total, so 100 becomes 90, then 81, and so
			// on. Once the total is under 1 it snaps to 0.
			angleSum=angleSum*SPRING;
			
			if(Mathf.Abs(angleSum)<1)
				angleSum=0;
		}
		// For example, an angleSum of 180 gives 0.5, and the clamp at ±360 limits the output to
		// ±1.
		normalizedTurn=angleSum*ONE_UPON_MAX_ROTATION;
		vehicleScript.steeringInput=normalizedTurn;
		myTransform.eulerAngles=new Vector3(0,0,-angleSum);
	}
	
	/// <summary>
	/// Returns the first touch whose nearest raycast hit is a collider with the given name. A touch
	/// blocked by another collider does not count.
	/// </summary>
	public virtual TouchInfos isGameObjectTouched(string objName) {
		foreach (Touch touch in Input.touches) {
			Vector2 pos = touch.position;
			var ray=camToUse.ScreenPointToRay(pos);
			var hit= new RaycastHit();
			if(Physics.Raycast(ray,out hit)) {
				if(hit.collider.gameObject.name==objName) {
					return new TouchInfos(true,hit,touch);
				}
			}
		}
		return new TouchInfos(false);
	}
	
	/// <summary>
	/// Returns true if at least one touch is active and a ray through the given position hits any
	/// collider.
	/// </summary>
	public virtual bool checkTouch(Vector2 position) {
		foreach (Touch touch in Input.touches) {
			var ray=camToUse.ScreenPointToRay(position);
			var hit= new RaycastHit();
			if(Physics.Raycast(ray,out hit)) {
				
				return true;
			}
		}
		
		return false;
	}
}

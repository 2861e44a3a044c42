/*
 * Couples the trailer to the truck on first contact. It makes the trailer a dynamic rigidbody,
 * removes its stand, and joins it to this body with a CharacterJoint. It also moves the camera
 * pivot onto the trailer and pulls the camera back. Unity runs the method as a coroutine, so the
 * hitch sound can play before its AudioSource is removed a second later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class attachTrailer : MonoBehaviour {
	private CharacterJoint trailerJoint;
	public Transform trailerModel;
	public bool isAttached=false;
	public GameObject support;
	public GameObject attachPointTrailer;
	public GameObject midPoint;
	public GameObject truckPlace;


	public GameObject mainCam;
	
	
	public virtual IEnumerator OnTriggerEnter(Collider  other) {
		
		// isAttached makes this run only once; later trailer contacts are ignored.
		if(other.tag=="Trailer"&&isAttached==false) {
			isAttached=true;
			// The trailer must stop being kinematic for the joint to pull it.
			trailerModel.GetComponent<Rigidbody>().isKinematic=false;
			support.SetActive(false);
			Destroy(truckPlace);
			trailerJoint=gameObject.AddComponent<CharacterJoint>();
			trailerJoint.connectedBody=trailerModel.GetComponent<Rigidbody>();
			trailerJoint.connectedAnchor=attachPointTrailer.transform.position;
			var limitSwing1=trailerJoint.swing1Limit;
			// Swing limits of 177 degrees on both axes let the trailer pivot almost freely behind
			// the truck.
			limitSwing1.limit=177;
			trailerJoint.swing1Limit=limitSwing1;
			var limitSwing2=trailerJoint.swing2Limit;
			limitSwing2.limit=177;
			trailerJoint.swing2Limit=limitSwing2;
			
			// The pivot now follows the trailer; its local z is then moved 2 units back.
			midPoint.transform.parent=trailerModel;
			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
			var midPointPosition=midPoint.transform.localPosition;
			midPointPosition.z-=2;
			midPoint.transform.localPosition=midPointPosition;
			//cameraRotation
			mainCam.GetComponent<cameraRotation>().distance=13;
			mainCam.GetComponent<cameraRotation>().min=13;
			mainCam.GetComponent<cameraRotation>().max=16;
			
			// The wait uses scaled time, so it lasts longer if time is frozen.
			yield return new WaitForSeconds(1);
			
			Destroy(GetComponent<AudioSource>());
			
		}
	}
}

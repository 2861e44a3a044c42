/*
 * Starts unloading once the truck sits fully in the bay. Trigger enter and exit events keep a
 * count of the ParkingTrigger colliders the truck overlaps. Update consumes the resulting flag
 * once to stop the vehicle, switch cameras and open the trailer. finishUnloading then reports the
 * win to controlScript.fireDone.
 */
using System;
using UnityEngine;


[System.Serializable]
public class Parkingspace : MonoBehaviour {
	private int parkingTriggerCount=0;

	public string nextLevelName;

	public controlScript controllerGui;

	public bool unloadNow=false;

	private bool setCamSettings;

	public DriveScript vehicleHandler;
	public GameObject backAnimHandler;
	public GameObject unloadCam;
	
	public virtual void OnTriggerEnter(Collider  coll) {
		
		if(coll.tag=="ParkingTrigger") {
			parkingTriggerCount++;
			// The test runs only on an increment, so the flag is set when the count rises to
			// exactly four; dropping below four and coming back sets it again.
			if(parkingTriggerCount==4)
				unloadNow=true;
			
		}
		
	}

	
	public virtual void OnTriggerExit(Collider  coll) {
		
		if(coll.tag=="ParkingTrigger")
			parkingTriggerCount--;
		
	}
	
	public virtual void Update() {
		
		if(unloadNow==true) {
			Destroy(backAnimHandler.GetComponent<MeshCollider>());
			vehicleHandler.stopForLoading=true;
			vehicleHandler.playBrakeSound();
			// The guard lets the camera swap happen only once, even if unloading is triggered
			// again.
			if(setCamSettings==false) {
				controllerGui.mainCamera.gameObject.SetActive(false);
				unloadCam.SetActive(true);
				setCamSettings=true;
			}
			backAnimHandler.GetComponent<Animation>().Play("back2OpenAnim");
			unloadNow=false;
		}
	}



	/// <summary>
	/// Called from animHandlerTrailer.back2CloseAnim, the last step of the trailer's unloading
	/// sequence.
	/// </summary>
	public virtual void finishUnloading() {
		controllerGui.fireDone();
	}
}

using UnityEngine;

[System.Serializable]
public class cameraRotation : MonoBehaviour {
	public Transform target;
	public float distance=10.0f;
	public float min=8.0f;
	public float max=12.0f;

	/// <summary>
	/// Keeps distance within [min, max] and places the camera that far behind and above the target,
	/// looking down along the target's heading.
	/// </summary>
	public virtual void LateUpdate() {
		distance=Mathf.Clamp(distance,min,max);
		var heading=Quaternion.Euler(20,Mathf.Atan2(target.forward.x,target.forward.z)*Mathf.Rad2Deg,0);
		transform.rotation=heading;
		transform.position=target.position-heading*Vector3.forward*distance;
	}
}

/*
 * Pins this body to a fixed local position while it is non-kinematic, and eases its local rotation
 * back to the rotation captured in Awake.
 */
using UnityEngine;

[System.Serializable]
public class CustomJoint : MonoBehaviour {
	public Rigidbody thisRigidbody;
	public Vector3 anchor;
	public bool anchorIsPosition = true;
	[System.NonSerialized]
	public Quaternion defaultRotation;
	[System.NonSerialized]
	public Quaternion lastRotation;
	public bool rotateToDefaultRot = true;
	
	public virtual void Awake () {
		thisRigidbody = GetComponent<Rigidbody>();
		if (anchorIsPosition) {
			anchor = transform.localPosition;
		}
		defaultRotation = transform.localRotation;
	}
	
	public virtual void LateUpdate (){
		if (!thisRigidbody.isKinematic) {
			transform.localPosition = anchor;
		}
		if (rotateToDefaultRot) {
			// Lerps from last frame's written value, so at 60 fps it closes about 3% of the
			// remaining angle each frame.
			transform.localRotation = Quaternion.Lerp(lastRotation, defaultRotation, Time.deltaTime * 2);
		}
		lastRotation = transform.localRotation;
	}

}

using UnityEngine;

public class FollowTransform : MonoBehaviour
{
	public Transform targetTransform;
	public bool faceForward = false;
	
	private Transform thisTransform;
	
	// Use this for initialization
	public virtual void Start ()
	{
		thisTransform = transform;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// targetTransform must be set before the first Update; rotation follows only when
		// faceForward is on.
		thisTransform.position = targetTransform.position;
		
		if (faceForward)
		{
			thisTransform.forward = targetTransform.forward;
		}
	}
}

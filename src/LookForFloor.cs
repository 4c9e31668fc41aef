/*
 * On start, snaps the object down onto a floor within 5 units below it, or moves it out of sight
 * to height -100 when no floor is found.
 */
using UnityEngine;

[System.Serializable]
public class LookForFloor : MonoBehaviour
{
	// Use this for initialization
	public virtual void Start ()
	{
		// Only layer 9 is hit.
		int mask = 1 << 9;
		RaycastHit info = new RaycastHit ();
		
		if (Physics.Raycast (transform.position, -Vector3.up, out info, 5, mask)) {
			float floorHeight = info.point.y;
			
			Vector3 myPos = transform.position;
			myPos.y = floorHeight;
			transform.position = myPos;
		} else {
			int hiddenHeight = -100;
			Vector3 myPos = transform.position;
			myPos.y = hiddenHeight;
			transform.position = myPos;
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
	}
}

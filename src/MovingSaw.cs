/*
 * Moves a saw back and forth along one world axis between two markers while spinning it.
 * moveProgress grows at moveSpeed per second; once it passes 1 it resets and flips moveDir between
 * 1 (start to end) and 2 (end to start). axisZ picks the Z axis instead of X.
 */
using UnityEngine;

[System.Serializable]
public class MovingSaw : MonoBehaviour
{
	public Transform startPos;
	public Transform endPos;
	public Transform saw;
	public Vector3 currentPos;
	public int moveDir = 1;
	/// <summary>
	/// Fraction of a leg covered per second; at 0.7 one leg takes about 1.43 s.
	/// </summary>
	public float moveSpeed = 0.7f;
	public float moveProgress = 0f;
	public bool axisZ = false;
	
	// Use this for initialization
	public virtual void Start ()
	{		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (!axisZ) {
			MoveSaw ();
		} else {
			MoveSawZ ();
		}
	}
	
	public virtual void MoveSaw ()
	{
		if (moveDir == 1) {
			float newPosX = Mathf.Lerp (startPos.position.x, endPos.position.x, moveProgress);
			Vector3 sawPos = saw.position;
			sawPos.x = newPosX;
			saw.position = sawPos;
			// Progress advances after the saw is placed, and any overshoot past 1 is dropped on
			// reset.
			moveProgress += (Time.deltaTime * moveSpeed);
			
			if (moveProgress > 1) {
				moveProgress = 0f;
				moveDir = 2;
			}
		} else if (moveDir == 2) {
			float newPosX = Mathf.Lerp (endPos.position.x, startPos.position.x, moveProgress);
			Vector3 sawPos = saw.position;
			sawPos.x = newPosX;
			saw.position = sawPos;
			moveProgress += (Time.deltaTime * moveSpeed);
			
			if (moveProgress > 1) {
				moveProgress = 0f;
				moveDir = 1;
			}
		}
		
		// Spins about its own up axis by an amount scaled by frame time, independent of travel.
		saw.RotateAround (saw.up, 2000 * Time.deltaTime);
	}
	
	
	public virtual void MoveSawZ ()
	{
		// Same as MoveSaw but on Z; the saw's other axes are left untouched.
		if (moveDir == 1) {
			float newPosZ = Mathf.Lerp (startPos.position.z, endPos.position.z, moveProgress);
			Vector3 sawPos = saw.position;
			sawPos.z = newPosZ;
			saw.position = sawPos;
			moveProgress += (Time.deltaTime * moveSpeed);
			
			if (moveProgress > 1) {
				moveProgress = 0f;
				moveDir = 2;
			}
		} else if (moveDir == 2) {
			float newPosZ = Mathf.Lerp (endPos.position.z, startPos.position.z, moveProgress);
			
			Vector3 sawPos = saw.position;
			sawPos.z = newPosZ;
			saw.position = sawPos;
			
			moveProgress += (Time.deltaTime * moveSpeed);
			
			if (moveProgress > 1) {
				moveProgress = 0f;
				moveDir = 1;
			}
		}
		
		saw.RotateAround (saw.up, 2000 * Time.deltaTime);
	}	
}

/*
 * Plays the door's open or close clip on the first child Animation; power-on opens the door and
 * power-off does nothing.
 */
using UnityEngine;

[System.Serializable]
public class CellDoor : MonoBehaviour
{	
	public Animation thisAnimation;	

	public virtual void Start()
	{		
		thisAnimation = GetComponentInChildren<Animation>();
	}
	
	public virtual void OpenDoor()
	{
		thisAnimation.CrossFade("CellDoorOpen");
	}
	
	public virtual void CloseDoor()
	{
		thisAnimation.CrossFade("CellDoorClose");
	}
	
	public virtual void TurnPowerOn()
	{
		OpenDoor();
	}
	
	public virtual void TurnPowerOff()
	{
		
	}
	
}

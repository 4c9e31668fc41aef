/*
 * A stab target that acts as an enemy. A front or back stab schedules OpenDoors half a second
 * later. OpenDoors opens the linked cell door and deactivates this object.
 */
using System;

[System.Serializable]
public class CellDoorsKnife : ProtoEnemy
{
	public UnityEngine.AnimationClip pAni;

	public CellDoor cellDoorScript;

	public CellDoorsKnife()
	{
	}

	public override System.Collections.IEnumerator FrontStab(UnityEngine.Transform shooter)
	{
		return BackStab(shooter);
	}

	public override System.Collections.IEnumerator BackStab(UnityEngine.Transform shooter)
	{
		Invoke("OpenDoors", 0.5f);
		// The stab coroutine is empty, so all of its effect comes from the delayed Invoke above.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override void OpenDoors()
	{
		cellDoorScript.OpenDoor();
		gameObject.SetActive(false);
	}

	public override UnityEngine.AnimationClip ReturnBackstabAnimation()
	{
		return pAni;
	}

	public override UnityEngine.AnimationClip ReturnFrontstabAnimation()
	{
		return pAni;
	}
}

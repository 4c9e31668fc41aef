using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

using System;
using System.Collections;
using System.Collections.Generic;

//Very glass cannon robot, hunts you up quickly, has a powerful melee attack and you can stab him in the back to kill him
[Serializable]
public class AmbushHitGuy : ArenaBot {
	//Animation triggers
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;
	
	
	//Return all the animations
	
	public override AnimationClip ReturnBackstabAnimation () {
		return backAni;
	}
	
	public override AnimationClip ReturnFrontstabAnimation () {
		return frontAni;
	}
	
	
	//Define the kill action
	public override void KillMain () {
		//Only if not dead, die
		if(mainDamageRec.dead)
			return;
		
		//Play the sound
		soundManager.DieSound();
		
		//Disable all actions
		currentAction = Wait;
		
		//Stop the agent and disable it afterwards
		if(navAgent.isActiveAndEnabled)
			navAgent.Stop();
		
		// Disabled even when the agent was already inactive, so it cannot resume pathing after
		// death.
		navAgent.enabled = false;
		
		//Stop the function loops
		CancelInvoke();
	}

	/// <summary>
	/// Empty on purpose, so this mob never spawns a blood death effect.
	/// </summary>
	public override void BloodyKill () {
		//This particular mob has no blood death
	}

	//Define the frontstab reaction
	public override IEnumerator FrontStab (Transform shooter) {
		//Exit the function if dead
		if(mainDamageRec.dead)
			yield break;
		
		//Disable all actions
		currentAction = Wait;
		
		//Stop the agent and disable it afterwards
		if(navAgent.enabled)
			navAgent.Stop();
		
		// The agent stays off during the stab so it does not fight the position lerp toward the
		// shooter.
		navAgent.enabled = false;
		
		//Stop all the animation
		thisAnimation.Stop();
		
		//Cross fade the animation
		thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
		
		//Lerp the given pos to the player
		LerpPosRotInv(shooter);
		
		//Wait for the hit animation to end
		yield return new WaitForSeconds(thisAnimation[frontStabAnimation.name].length * 0.9f);
		
		//Kill by default if no option is given
		//Otherwise perform set actions
		if(stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly) {
			thisAnimation.Stop();
			mainDamageRec.Kill();
			mainDamageRec.GenerateBlood();
			ReviveAnimations();
		} else {
			//Reactivate the agent
			navAgent.enabled = true;
			navAgent.Resume();
			
			ReviveAnimations();
			Follow();
		}
	}
}

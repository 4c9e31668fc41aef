using UnityEngine;

// The stab and hearing half of Zil: nothing else lowers the boss's health.
public partial class Zil {

	/// <summary>
	/// Each stab costs a quarter of the health: the boss bleeds, drops a grenade and strikes back,
	/// or dies when nothing is left.
	/// </summary>
	public void BackStab(Transform shooter) {
		if(health <= 0) return;
		soundMngr.audioSrc.PlayOneShot(backstabSound);
		GenerateBlood();
		health -= defaultHealth / 4;
		if(health <= 0){ Kill(); }else{ GetStabbed(); }
	}

	/// <summary>
	/// Only a calm, living boss reacts to noise; once panicking, shooting or stabbed it keeps to its action.
	/// </summary>
	public bool BotCanHear() {
		return health > 0 && currentAction == (currActive)IdlingProcess;
	}
}

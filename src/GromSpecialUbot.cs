using UnityEngine;


[System.Serializable]
public class GromSpecialUbot : Ubot {
	
	public AnimationClip throwGrenadeAnimation;
	
	// grenade stuff
	[HideInInspector]
	public Transform hand;
	[HideInInspector]
	public GameObject grenade;
	[HideInInspector]
	public Grenade grenadeScript;
	[HideInInspector]
	public float grenadeSpeed = 8f;
	[HideInInspector]
	public float lastGrenadeTime = 0;
	
	public override void  Start (){
		// find anims and send to animation manager
		aniManager.AssignCustomAnimation(throwGrenadeAnimation, 30);
		
		// grenada hand
		hand = transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/Bone");
		// grenada
		grenade = Resources.Load("Prefabs/Weapons/Grenade", typeof(GameObject)) as GameObject;
		// One grenade is made per bot and reused for every throw; it stays hidden until thrown.
		grenade = Instantiate(grenade, hand.position, Quaternion.identity);
		grenadeScript = grenade.GetComponent<Grenade>();
		grenadeScript.MakeFullyInactive();
		
	}
	
	public override void  AimWeapon (){
		
		int strategyRoll = Random.Range(0,100);
		// About 40% of aim calls throw a grenade, but never within 10 seconds of the last throw.
		if(strategyRoll<40 && Time.time - lastGrenadeTime > 10){
			// throw a grenade
			ThrowGrenade( 8.0f );
		}
		else{
			currentAction = Wait;
			if(navAgent.enabled)
				navAgent.Stop();
			
			// start aim animation
			aniManager.AnimateAiming();
			
			aniManager.currentAnimation = aniManager.Aimed;
			lastMoveTimer.Reset();
			currentAction = AimingProcess;
		}
			
	}
	
	public override void ThrowGrenade (  float speed  ){
		// set time last attack to current time&
		lastGrenadeTime = Time.time;
		if(navAgent.enabled)
			navAgent.Stop();
		
		// set animation
		aniManager.thisAnimation.CrossFade("GSpecThrowGrenade",0.1f);
		
		
		// controll timing
		lastMoveTimer.Reset();
		// set grenade speed
		grenadeSpeed = speed;
		currentAction = ThrowingGrenade;
	}
	
	public override void ThrowingGrenade (){
		// rotate entire body to target
		RotateToTarget();
		
		// shoot exactly in middle of attack anim
		if(lastMoveTimer.Seconds()>aniManager.thisAnimation["GSpecThrowGrenade"].length*0.5f){
			// throw grenade
			grenade.transform.position = hand.position;
			grenadeScript.MakeActive();
			// The 0.3 upward part makes an arc; with speed 8 the impulse is about 8.36 long.
			grenadeScript.Throw((transform.forward+new Vector3(0,0.3f,0))*grenadeSpeed);
			
			currentAction = EndThrowingGrenade;
		}
	}
	
	public override void EndThrowingGrenade (){
		if(lastMoveTimer.Seconds()>aniManager.thisAnimation["GSpecThrowGrenade"].length){
			
			StartPursuit();
			
			// rewind animation in time default state
			aniManager.thisAnimation["GSpecThrowGrenade"].normalizedTime = 0;
		}
	}
	
	public override void  KillMain (){
		// Guarded by dead so the drop roll and cleanup run once per bot.
		if(!mainDamageRec.dead)
		{	
			aniManager.ReleaseHeadTarget();
			currentAction = Wait;
			
			navAgent.enabled = false;
			
			// roll a dice, if we have Weapon - drop it, if grenades - drop it
			int dropRoll = Random.Range(0,100);
			// A roll of 51 to 99 drops the bot's weapon; 0 to 50 drops grenades, so grenades are a
			// little more likely.
			if(dropRoll>50){
				globalPool.DropWeapon((int)weaponScript.weaponType,transform.position);
			}
			else {
				globalPool.DropWeapon(9,transform.position);// DROP GRENADES
			}
			
			
			
			CancelInvoke();
			currentAction = Wait;
		}
	}
	
	
}

/*
 * Drives a legacy Animation component for the player character. Awake looks up sibling components
 * and spine bones, and gives the built-in clips their layers and blend modes. Each Update then
 * recomputes the ground-plane velocity and calls whichever locomotion routine currentAnimation
 * holds (Free by default); those routines weight the stay, walk, run, backward and strafe clips by
 * speed and direction. LateUpdate runs after the clips are sampled and turns the spine toward the
 * camera while zoomed. The remaining public methods swap weapon clips or restart single clips for
 * firing, reloading, pickups, grenades, melee, healing and falls.
 */
using UnityEngine;

[System.Serializable]
public class AnimationController : MonoBehaviour {
	
	public AnimationClip weaponStayAnimation;
	public AnimationClip weaponWalkAnimation;
	public AnimationClip weaponRunAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public AnimationClip pickUpAnimation;
	public AnimationClip holdAnimation;
	public AnimationClip putDownAnimation;
	[System.NonSerialized]
	public PlayerStateMachine state;
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	[System.NonSerialized]
	public SoundManager soundManager;
	[System.NonSerialized]
	public Animation thisAnimation;
	[System.NonSerialized]
	public System.Action currentAnimation;
	[System.NonSerialized]
	public CharacterController charCont;
	[System.NonSerialized]
	public Vector3 horizontalVelocity;
	[System.NonSerialized]
	public Transform spine;
	[System.NonSerialized]
	public Transform chest;
	[System.NonSerialized]
	public Transform neck;
	[System.NonSerialized]
	public Transform shoulderL;
	[System.NonSerialized]
	public Transform shoulderR;
	/// <summary>
	/// Maps raw horizontal speed (not a normalized value) to the SoundManager step delay in Free.
	/// </summary>
	public AnimationCurve stepSoundSync;
	[System.NonSerialized]
	public float lastEulerAnglesY;
	public Transform virtualSpine;
	[System.NonSerialized]
	public float tilt;

	/// <summary>
	/// Spine rotation as sampled from the clips this frame, captured in LateUpdate before it is
	/// overwritten.
	/// </summary>
	public Quaternion spineAniRotation;
	public float spineAniXRotation;
	/// <summary>
	/// Blend weight between the animated spine and the camera direction, kept in [0, 1] and moving
	/// 4 per second, so a full change takes 0.25 s.
	/// </summary>
	public float spineInfluence = 1.0f;
	public bool shrinkNeck;
	
	public AnimationController (){
		// Assigned here so the delegate already holds a routine when the first Update runs.
		currentAnimation = Free;
	}
	
	/// <summary>
	/// Expects SoundManager, CharacterController, PlayerStateMachine, MotorMotionInput and
	/// Animation on the same object, plus every clip named below; a missing one leaves a null that
	/// fails when it is used.
	/// </summary>
	public virtual void Awake (){
		soundManager = GetComponent(typeof(SoundManager)) as SoundManager;
		charCont = GetComponent(typeof(CharacterController)) as CharacterController;
		state = GetComponent(typeof(PlayerStateMachine)) as PlayerStateMachine;
		motionInput = GetComponent(typeof(MotorMotionInput)) as MotorMotionInput;
		thisAnimation = GetComponent(typeof(Animation)) as Animation;
		// Bones are found by fixed hierarchy paths, so renaming rig bones breaks both Awake and
		// LateUpdate.
		chest = transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2");
		neck = transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2/Neck");
		// The shoulders are searched under chest, so chest must resolve first.
		shoulderL = chest.Find("LeftShoulder");
		shoulderR = chest.Find("RightShoulder");
		spine = transform.Find("/Player/metarig/Hips/Spine/Spine1");
		horizontalVelocity = charCont.velocity;
		// Higher layers take weight before lower ones. Stay on 0 is the base, run on 2 and walk,
		// backward and strafe on 4 override it, and ReplaceAnimations puts weapon clips on 1, 3
		// and 5 between them.
		thisAnimation["RickDefaultStay"].layer = 0 ;
		thisAnimation["RickDefaultRun"].layer = 2 ;
		thisAnimation["RickDefaultWalk"].layer = 4 ;
		thisAnimation["RickBackwards"].layer = 4 ;
		thisAnimation["RickStrafe"].layer = 4 ;
		thisAnimation["RickPickUp"].layer = 6 ;
		// The hit clip is additive on layer 99, plays once and is limited to the spine and its
		// children, so it adds onto whatever pose the body has.
		thisAnimation["RickGetHit"].blendMode= AnimationBlendMode.Additive ;
		thisAnimation["RickGetHit"].layer = 99 ;
		thisAnimation["RickGetHit"].wrapMode = WrapMode.Once;
		thisAnimation["RickGetHit"].AddMixingTransform(spine);
		// The tilt clips are additive, so Free can lean the current pose without replacing it.
		thisAnimation["TiltRight"].blendMode = AnimationBlendMode.Additive ;
		thisAnimation["TiltLeft"].blendMode = AnimationBlendMode.Additive ;
		// Seeds the yaw so the first Free call sees no turn and produces no tilt.
		lastEulerAnglesY = transform.eulerAngles.y ;
		thisAnimation["RickAimGrenade"].layer = 10 ;
		thisAnimation["RickAimGrenade"].AddMixingTransform(spine);
		thisAnimation["RickThrowGrenade"].layer = 11 ;
		thisAnimation["RickUseHealthpackInj"].layer = 30 ;
		thisAnimation["RickUseHealthpackInj"].AddMixingTransform(chest);
		// The fall clips on layers 31 to 33 sit above the grenade and weapon layers but below the
		// pickup layers 49 to 51 and the action layer 100.
		thisAnimation["Falling"].layer = 31 ;
		thisAnimation["FallEnd"].layer = 32 ;
		thisAnimation["FallingToDeath"].layer = 33 ;
		thisAnimation.Play("RickDefaultStay" );
	}
	
	public virtual void Update (){
		// The vertical speed is dropped so that jumping or falling does not count as walking or
		// running.
		horizontalVelocity = new Vector3(charCont.velocity.x, 0, charCont.velocity.z);
		// Must come after the velocity update, because every locomotion routine reads
		// horizontalVelocity.
		currentAnimation();
	}

	/// <summary>
	/// Runs after animation sampling, so the rotation written here overrides the clip's spine pose
	/// for this frame.
	/// </summary>
	public virtual void LateUpdate (){
		spineAniRotation = spine.rotation;
		// The offset is undone after the blend. At influence 0 the two offsets cancel and the
		// spine keeps its animated rotation; at influence 1 it becomes camDir times the inverse
		// offset.
		spineAniRotation *= Quaternion.Euler(0, 0, 90);
		if (motionInput.zoomed  )  {
			// At 60 fps each frame adds about 0.067, so full aim is reached after 0.25 s; the
			// clamp keeps the value in [0, 1].
			spineInfluence += Time.deltaTime * 4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1.0f);
		}
		else {
			spineInfluence -= Time.deltaTime * 4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1.0f);
		}
		Quaternion camDir = MotorMotionInput.cameraHolder.rotation ;
		// Fixed offset of -20 degrees pitch and 20 degrees yaw, applied in camera space before
		// blending.
		camDir *= Quaternion.Euler(-20, 20, 0);
		Quaternion spineDir = Quaternion.Lerp(spineAniRotation, camDir, spineInfluence);
		
		spineDir *= Quaternion.Euler(0, 0, -90);
		spine.rotation = spineDir ;
		// The scale is forced every frame; nothing in this class restores it once shrinkNeck is
		// cleared.
		if (shrinkNeck  )  {
			neck.localScale = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Fades out the backward, strafe and aim clips that the other routines may have left on, then
	/// picks a speed band.
	/// </summary>
	public virtual void Free (){
		thisAnimation.Blend("RickBackwards" , 0 , 0.2f);
		thisAnimation.Blend("RickStrafe" , 0 , 0.2f);
		if (aimAnimation  )  {
			thisAnimation.Blend(aimAnimation.name , 0 , 0.2f);
		}
		// Run band. The clips play at speed/6, so 6 units/s gives normal speed. The default run
		// weight is speed/4 (0.75 at 3 units/s) and the weapon run weight is speed/6 (0.5 at 3
		// units/s).
		if (horizontalVelocity.magnitude > 2 )  {
			soundManager.autoplaySteps = true ;
			var runMagnitude = horizontalVelocity.magnitude  / 6 ;
			thisAnimation["RickDefaultRun"].speed = runMagnitude ;
			// weaponRunAnimation and weaponWalkAnimation must be assigned before Free runs, or
			// reading their names fails.
			thisAnimation[weaponRunAnimation.name].speed = runMagnitude;
			
			thisAnimation.Blend("RickDefaultWalk" , 0 , 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name , 0 , 0.2f);
			thisAnimation.Blend("RickDefaultRun" , horizontalVelocity.magnitude / 4 , 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name , horizontalVelocity.magnitude / 6 , 0.2f);
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude );
			soundManager.volumeChange = horizontalVelocity.magnitude /6;
		}
		else if (horizontalVelocity.magnitude > 0.1f )  {
			soundManager.autoplaySteps = true ;
			var walkMagnitude = horizontalVelocity.magnitude /2;
			thisAnimation["RickDefaultWalk"].speed = walkMagnitude * 1.8f;
			thisAnimation[weaponWalkAnimation.name].speed = walkMagnitude;
			
			thisAnimation.Blend("RickDefaultWalk" , 1 , 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name , 1 , 0.2f);
			thisAnimation.Blend("RickDefaultRun" , 0 , 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name , 0 , 0.2f);
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude );
			soundManager.volumeChange = horizontalVelocity.magnitude /6;
		}
		else  {
			// At 0.1 units/s or less, footsteps stop and stay takes over.
			soundManager.autoplaySteps = false ;
			thisAnimation.Blend("RickDefaultRun" , 0 , 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name , 0 , 0.2f);
			thisAnimation.Blend("RickDefaultWalk" , 0 , 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name , 0 , 0.2f);
			thisAnimation.CrossFade("RickDefaultStay" , 0.2f);
		}
		
		//tilt animation
		tilt = Mathf.DeltaAngle(lastEulerAnglesY, transform.eulerAngles.y) ;
		// tilt first holds the yaw change in [-180, 180] degrees. Turning 5 degrees at 4 units/s
		// gives 5/20*4 = 1, a full lean; at zero speed it is 0 however fast the body turns.
		tilt = Mathf.Clamp((tilt/20) * horizontalVelocity.magnitude, -1.0f, 1.0f);
		thisAnimation.Blend("TiltRight" , -tilt , 0.1f);
		thisAnimation.Blend("TiltLeft" , tilt , 0.1f);
		
		// Only Free updates this, so after time in another routine, the first Free call sees the
		// whole turn made in the meantime.
		lastEulerAnglesY = transform.eulerAngles.y ;
	}

	/// <summary>
	/// Turns off footstep autoplay, zeroes run and tilt, then chooses clips by the angle between
	/// velocity and the body's facing.
	/// </summary>
	public virtual void SideWalks (){
		soundManager.autoplaySteps = false ;
		thisAnimation.Blend("RickDefaultRun" , 0 , 0.2f);
		thisAnimation.Blend("TiltRight" , 0 , 0.1f);
		thisAnimation.Blend("TiltLeft" , 0 , 0.1f);
		
		// Vector3.Angle returns 0 to 180. Under 45 from forward plays walk, over 120 plays
		// backward, and between them only strafe is left. Moving straight right gives 90 and 0, so
		// only strafe plays.
		var forwardAngle = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
		var rightAngle = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
		if (horizontalVelocity.magnitude > 0.2f )  {
			if (forwardAngle < 45 )  {
				thisAnimation.CrossFade("RickDefaultWalk");
			}
			else if (forwardAngle > 120 )  {
				thisAnimation.CrossFade("RickBackwards");
			}
			else {
				thisAnimation.Blend("RickDefaultWalk" , 0 , 0.3f);
				thisAnimation.Blend("RickBackwards" , 0 , 0.3f);
			}
			
			if (rightAngle < 50 )  {
				thisAnimation.Blend("RickStrafe" , 1 , 0.3f);
				// Strafe speed is speed/1.2, so 2.4 units/s plays it at 2. Over 110 from right
				// (moving left), the same clip plays reversed with a negative speed.
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude / 1.2f;
			}
			else if (rightAngle > 110 )  {
				thisAnimation.Blend("RickStrafe" , 1 , 0.3f);
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude / 1.2f;
			}
			else {
				thisAnimation.Blend("RickStrafe" , 0 , 0.3f);
			}
			
			// Walk and backward speed equal the raw ground speed, unlike the scaled speeds in
			// Free.
			thisAnimation["RickDefaultWalk"].speed = horizontalVelocity.magnitude ;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude ;
		}
		else  {
			thisAnimation.Blend("RickDefaultWalk" , 0 , 0.2f);
			thisAnimation.Blend("RickBackwards" , 0 , 0.2f);
			thisAnimation.Blend("RickStrafe" , 0 , 0.2f);
		}
	}

	/// <summary>
	/// Uses the same angle bands as SideWalks but plays run for forward motion and fades aim out
	/// over 1 s while the camera is locked; it leaves footstep autoplay and tilt unchanged.
	/// </summary>
	public virtual void NonTriggerWalks (){
		if (aimAnimation && state.cameraIsLocked)  {
			thisAnimation.Blend(aimAnimation.name , 0 , 1.0f);
		}
		var forwardAngle = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
		var rightAngle = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
		if (horizontalVelocity.magnitude > 0.2f )  {
			if (forwardAngle < 45 )  {
				thisAnimation.CrossFade("RickDefaultRun");
			}
			else if (forwardAngle > 120 )  {
				thisAnimation.CrossFade("RickBackwards");
			}
			else {
				thisAnimation.Blend("RickDefaultRun" , 0 , 0.3f);
				thisAnimation.Blend("RickBackwards" , 0 , 0.3f);
			}
			
			if (rightAngle < 50 )  {
				thisAnimation.Blend("RickStrafe" , 1 , 0.3f);
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude / 1.2f;
			}
			else if (rightAngle > 110 )  {
				thisAnimation.Blend("RickStrafe" , 1 , 0.3f);
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude / 1.2f;
			}
			else {
				thisAnimation.Blend("RickStrafe" , 0 , 0.3f);
			}
			
			// Forward run is scaled like Free (speed/6), while backward plays at the raw speed.
			var runMagnitude = horizontalVelocity.magnitude  / 6 ;
			thisAnimation["RickDefaultRun"].speed = runMagnitude ;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude ;
		}
		else  {
			thisAnimation.Blend("RickDefaultRun" , 0 , 0.2f);
			thisAnimation.Blend("RickBackwards" , 0 , 0.2f);
			thisAnimation.Blend("RickStrafe" , 0 , 0.2f);
		}
	}

	/// <summary>
	/// A null argument leaves that slot as it is. A new stay, walk or run clip first fades out the
	/// current one, so those slots must already hold a clip. Layers: stay 1 on chest, run 3 and
	/// walk 5 on the shoulders, aim 10, shoot 11 and reload 12 on chest. Stay and run get their
	/// mixing transforms on every call, even if unchanged; stay is always cross-faded in and reload
	/// re-added.
	/// </summary>
	public virtual void ReplaceAnimations (AnimationClip stay,AnimationClip walk, AnimationClip run, AnimationClip aim, AnimationClip shoot, AnimationClip reload){
		if (stay  )  {
			if (weaponStayAnimation != stay )  {
				thisAnimation.Blend(weaponStayAnimation.name , 0 , 0.2f);
				thisAnimation.AddClip(stay , stay.name );
				weaponStayAnimation = stay ;
				thisAnimation[weaponStayAnimation.name].layer = 1 ;
			}
			thisAnimation[weaponStayAnimation.name].AddMixingTransform(chest);
			thisAnimation.CrossFade(weaponStayAnimation.name , 0.2f);
		}
		if (walk && weaponWalkAnimation != walk  )  {
			thisAnimation.Blend(weaponWalkAnimation.name , 0 , 0.2f);
			thisAnimation.AddClip(walk , walk.name );
			weaponWalkAnimation = walk ;
			thisAnimation[weaponWalkAnimation.name].layer = 5 ;
			thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderR);
			thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderL);
		}
		if (run )  {
			if (weaponRunAnimation != run )  {
				thisAnimation.Blend(weaponRunAnimation.name , 0 , 0.2f);
				thisAnimation.AddClip(run , run.name );
				weaponRunAnimation = run ;
				thisAnimation[weaponRunAnimation.name].layer = 3 ;
			}
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderR);
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderL);
		}
		if (aim && aimAnimation != aim  )  {
			thisAnimation.AddClip(aim , aim.name );
			aimAnimation = aim ;
			thisAnimation[aimAnimation.name].AddMixingTransform(chest);
			thisAnimation[aimAnimation.name].layer = 10 ;
		}
		if (shoot && shootAnimation != shoot  )  {
			thisAnimation.AddClip(shoot , shoot.name );
			shootAnimation = shoot ;
			thisAnimation[shootAnimation.name].AddMixingTransform(chest);
			thisAnimation[shootAnimation.name].layer = 11 ;
		}
		if (reload )  {
			thisAnimation.AddClip(reload , reload.name );
			reloadAnimation = reload ;
			thisAnimation[reloadAnimation.name].AddMixingTransform(chest);
			thisAnimation[reloadAnimation.name].layer = 12 ;
		}
	}
	
	public virtual void AnimateFire (){
		// Rewinding and a zero fade restart the shot at once so quick shots are not smeared together.
		thisAnimation[shootAnimation.name].normalizedTime = 0;
		thisAnimation.CrossFade(shootAnimation.name , 0) ;
	}

	/// <summary>
	/// Restarts reload from its first frame; EndReloading fades it back out over 0.1 s.
	/// </summary>
	public virtual void AnimateReloading (){
		thisAnimation[reloadAnimation.name].normalizedTime = 0;
		thisAnimation.CrossFade(reloadAnimation.name , 0.2f) ;
	}

	public virtual void EndReloading (){
		thisAnimation.Blend(reloadAnimation.name , 0 , 0.1f) ;
	}
	
	public virtual void AnimateGettingHit (){
		// The additive spine clip Awake sets up, restarted for each hit.
		thisAnimation["RickGetHit"].normalizedTime = 0;
		thisAnimation.CrossFade("RickGetHit", 0.1f) ;
	}

	/// <summary>
	/// Layer 6 clip set up in Awake; EndPickUp fades it back to zero.
	/// </summary>
	public virtual void AnimatePickUp (){
		thisAnimation["RickPickUp"].normalizedTime = 0;
		thisAnimation.CrossFade("RickPickUp", 0.2f) ;
	}

	public virtual void EndPickUp (){
		thisAnimation.Blend("RickPickUp", 0, 0.2f) ;
	}
	
	/// <summary>
	/// FrontStab exists only after SetFrontStabAnimation has added it.
	/// </summary>
	public virtual void AnimateFrontMeleeAttack (){
		var randomNum = Random.Range(0,2) ;
		thisAnimation["FrontStab"].normalizedTime = 0;
		thisAnimation.CrossFade("FrontStab" , 0.2f) ;
	}
	
	/// <summary>
	/// BackStab exists only after SetBackStabAnimation has added it.
	/// </summary>
	public virtual void AnimateBackMeleeAttack (){
		thisAnimation["BackStab"].normalizedTime = 0;
		thisAnimation.CrossFade("BackStab", 0.2f) ;
	}
	
	/// <summary>
	/// Layer 100 is the highest used here, so the action overrides every other layer while it fades
	/// in; the overload below takes the fade time.
	/// </summary>
	public virtual void AnimateAction(AnimationClip ani){
		thisAnimation.AddClip(ani , ani.name);
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name , 0.2f);
	}
	
	public virtual void AnimateAction (AnimationClip ani , float fadeTime){
		thisAnimation.AddClip(ani , ani.name);
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name , fadeTime);
	}

	public virtual void AnimateGrenadeAim (){
		thisAnimation.CrossFade("RickAimGrenade", 0.2f) ;
	}

	/// <summary>
	/// A zero fade snaps aim off and starts the throw from its beginning, with no blend between the
	/// two.
	/// </summary>
	public virtual void AnimateGrenadeThrow (){
		thisAnimation.Blend("RickAimGrenade" , 0 , 0f ) ;
		thisAnimation["RickThrowGrenade"].normalizedTime = 0;
		thisAnimation.CrossFade("RickThrowGrenade", 0f) ;
	}
	
	/// <summary>
	/// The same clip is added twice: under its own name on layer 50 for the whole body, and as hold
	/// on layer 49 limited to the chest. Both start at once; SetOnlyHoldAnimation later fades the
	/// full-body copy so only the chest hold remains.
	/// </summary>
	public virtual void SetPickUpAnimation (AnimationClip aniclip){
		thisAnimation.AddClip(aniclip , aniclip.name);
		pickUpAnimation = aniclip ;
		thisAnimation.AddClip(aniclip , "hold") ;
		thisAnimation["hold"].layer = 49 ;
		thisAnimation[pickUpAnimation.name].layer = 50 ;
		thisAnimation["hold"].AddMixingTransform(chest);
		thisAnimation.CrossFade(pickUpAnimation.name , 0);
		thisAnimation.CrossFade("hold" , 0);
	}

	/// <summary>
	/// Registers the clip under a fixed name on layer 10, the name AnimateBackMeleeAttack plays.
	/// </summary>
	public virtual void SetBackStabAnimation (AnimationClip stabAni){
		thisAnimation.AddClip(stabAni , "BackStab");
		thisAnimation["BackStab"].layer = 10 ;
	}
	
	public virtual void SetFrontStabAnimation (AnimationClip stabAni){
		thisAnimation.AddClip(stabAni , "FrontStab");
		thisAnimation["FrontStab"].layer = 10 ;
	}
	
	public virtual void SetOnlyHoldAnimation (){
		thisAnimation.Blend(pickUpAnimation.name , 0 , 0.3f);
	}

	/// <summary>
	/// Reads pickUpAnimation and putDownAnimation, so SetPickUpAnimation and PutDownAnimation must
	/// have run first. It disables the pickup state, drops hold at once, rewinds pickup for next
	/// time and fades out the put-down clip.
	/// </summary>
	public virtual void BlendOutHoldAnimation (){
		thisAnimation[pickUpAnimation.name].enabled = false ;
		thisAnimation.Blend("hold" , 0 , 0f);
		thisAnimation[pickUpAnimation.name].normalizedTime = 0 ;
		thisAnimation.Blend(putDownAnimation.name , 0 , 0.2f);
	}

	/// <summary>
	/// Layer 51 is above both pickup copies, so the put-down clip overrides them while it plays.
	/// </summary>
	public virtual void PutDownAnimation (AnimationClip aniclip){
		thisAnimation.AddClip(aniclip , aniclip.name);
		putDownAnimation = aniclip ;
		thisAnimation[putDownAnimation.name].layer = 51 ;
		thisAnimation.CrossFade(putDownAnimation.name , 0.1f);
	}

	public virtual void HealAnimation (){
		thisAnimation.CrossFade("RickUseHealthpackInj", 0.2f);
	}

	public virtual void StartFalling (){
		thisAnimation.CrossFade("Falling", 0.1f);
	}

	public virtual void StartFallingToDeath (){
		// Uses a 1 s fade, far slower than the other fall transitions.
		thisAnimation.CrossFade("FallingToDeath", 1.0f);
	}

	/// <summary>
	/// Fades Falling out and cross-fades into the landing clip, which is on the layer above it.
	/// </summary>
	public virtual void StopFalling (){
		thisAnimation.Blend("Falling", 0, 0.1f);
		thisAnimation.CrossFade("FallEnd", 0.1f);
	}
}

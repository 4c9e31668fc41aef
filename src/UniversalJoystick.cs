using UnityEngine;
using System;
using UnityEngine.UI;



[System.Serializable]
public partial class UniversalJoystick : MonoBehaviour {	
	
	
	[System.NonSerialized]
	public static MotorMotionInput motionInput;
	// get cached components
	[System.NonSerialized]
	public WeaponController weaponScript;
	[System.NonSerialized]
	public PlayerStateMachine state;
	[System.NonSerialized]
	public GameObject player;
	// joystick refrences:
	[System.NonSerialized]
	public static Transform joystickFrame; // joystick screen frame
	[System.NonSerialized]
	public Transform joystickButton; // joystick button
	[System.NonSerialized]
	public static GUITexture joystickButtonGui;
	[System.NonSerialized]
	public Transform joystickArea; // joystick screen area
	[System.NonSerialized]
	public Transform aimArea; // screen aim area
	[System.NonSerialized]
	public Transform aimButton; // button for fine aim
	public GUITexture aimButtonGui;
	[System.NonSerialized]
	public Texture2D aimButtonAimTexture;
	[System.NonSerialized]
	public Texture2D aimButtonStabTexture;
	[System.NonSerialized]
	public int lastAimButtonStatus = 10;
	
	[System.NonSerialized]
	public Transform actionButton;
	[System.NonSerialized]
	public Transform actionArea;
	[System.NonSerialized]
	public GUITexture actionButtonGui;
	
	[System.NonSerialized]
	public Transform grenadeButton;
	[System.NonSerialized]
	public GUITexture grenadeButtonGui;
	
	[System.NonSerialized]
	public Transform weaponChangeButton;
	
	// internal constants
	[System.NonSerialized]
	public Vector2 frameCenter;
	[System.NonSerialized]
	public Vector2 buttonCenter;	
	[System.NonSerialized]
	public float joystickHalfsize;	
	// data holders:
	[System.NonSerialized]
	public static Vector2 joystickData;
	[System.NonSerialized]
	public static bool inMovement;
	[System.NonSerialized]
	public static bool inTouchpad;
	
	
	[System.NonSerialized]
	public static bool inAiming;
	public bool inActionAiming = false; // aiming for action button
	
	public bool touchTheScreen = false; // touch mode ?
	
	public bool changingWeapon = false;
	public float weaponChangeSensivity;
	
	// Data fields:
	//only android touch pads has it
	[System.NonSerialized]
	public Vector2 direction;
	public float sensivity = 2f;//when touch pad set 5 because very small range
	
	
	// IOS touch pads
	// Data fields:
	//only show pads has it
	public float viewSensivity = 2f;
	public float aimSensivity = 1f;
	
	public bool joyTriggerAim = false;
	
	[System.NonSerialized]
	public Vector2 aimingData;
	
	
	// change weapon status
	[System.NonSerialized]
	public bool switchingWeapon = false;
	
	// caching gui
	public InGameGUI mainGui;
	
	
	public ControlKeys controlKeys;
	
	[System.NonSerialized]
	public static int moveTouchId = -1; // moving finger id
	[System.NonSerialized]
	public static int aimTouchId = -1; // camera finger id
	
	
	public virtual void  Awake (){
		if(PlayerPrefs.HasKey("LookSens"))
			viewSensivity = PlayerPrefs.GetFloat("LookSens");
		if(PlayerPrefs.HasKey("AimSens"))
			aimSensivity = PlayerPrefs.GetFloat("AimSens");
		
		// Move sensitivity starts equal to look sensitivity, so a stored LookSens value also sets
		// the touch pad scale used by CalculateAimingData.
		sensivity = viewSensivity;
		
		
		mainGui = transform.root.gameObject.GetComponent<InGameGUI>();
		
		// find others scripts and save links
		player = GameObject.Find("Player");
		// motionInput is static, so the last instance to wake sets it for all, and StopJoystick
		// uses it without an instance.
		motionInput = player.GetComponent("MotorMotionInput") as MotorMotionInput;
			
		weaponScript = player.GetComponent("WeaponController") as WeaponController;
		state = player.GetComponent("PlayerStateMachine") as PlayerStateMachine;
		
		// findind joystick buttons
		joystickFrame = transform.Find("JoystickFrame");
		joystickButton = transform.Find("JoystickButton");
		joystickButtonGui =joystickButton.GetComponent<GUITexture>();
		joystickArea = transform.Find("JoystickArea");
		aimArea = transform.Find("AimArea");
		aimButton = transform.Find("AimButton");
		aimButtonGui =aimButton.GetComponent<GUITexture>();
		
		aimButtonAimTexture = Resources.Load("Textures/Gui/AimButton") as Texture2D;
		aimButtonStabTexture = Resources.Load("Textures/Gui/StabButton") as Texture2D;
		
		actionButton = transform.Find("ActionButton");
		actionArea = transform.Find("ActionArea");
		actionButtonGui = actionButton.GetComponent<GUITexture>();
		
		grenadeButton = transform.Find("GrenadeButton");
		grenadeButtonGui = grenadeButton.GetComponent<GUITexture>();
		
		weaponChangeButton = transform.root.Find("/_global/Gui/Onscreen/WeaponIcon");
		Resize.WidthRelative( joystickFrame, true );
		Resize.WidthRelative( joystickButton, true );
		Resize.WidthRelative( joystickArea, true );
		Resize.WidthRelative( aimArea, true );
		Resize.WidthRelative( aimButton, true );
		Resize.WidthRelative( actionButton, true );
		Resize.WidthRelative( actionArea, true );
		Resize.WidthRelative( grenadeButton, true );
		
		
		// calculate useful constants
		joystickHalfsize = joystickFrame.GetComponent<GUITexture>().pixelInset.width/2;
		
		// setting weapon change touch sens
		weaponChangeSensivity = Screen.width/100;
		
		// init input params
		inMovement = false;
		moveTouchId = -1;
		inTouchpad = false;
		inAiming = false;
		aimTouchId = -1;
	}
	
	public virtual void  Start (){
		// set aiming parametres
		SetAimingData();
	}
	
	public virtual void SetAimingData (){
		aimingData.x = motionInput.cameraVector.x;
		aimingData.y = motionInput.cameraVector.y;
	}
	
	public virtual void  Update (){
		if(Application.platform == RuntimePlatform.IPhonePlayer){	
			if(!mainGui.pauseStatus){
				KeyBoardInput();
				AimButtonStatus();
				ActionButtonStatus();
				GrenadeButtonStatus();
				OnScreenJoystick();
				// On iPhone the mouse and hardware joystick branches never run; only the touch aim
				// values are pushed to the camera.
				if(touchTheScreen)
					motionInput.cameraVector= new Vector3(aimingData.x, aimingData.y, 0);
			}
			
		}
		else{
			if(!mainGui.pauseStatus){
				KeyBoardInput();
				AimButtonStatus();
				ActionButtonStatus();
				GrenadeButtonStatus();
				OnScreenJoystick();
				if(touchTheScreen){
					// manage touch pad	
					motionInput.cameraVector=new Vector3(aimingData.x, aimingData.y, 0);
				}
				else{ // only desktop
					// Mouse look only runs when not in touch mode, so the touch pad and mouse
					// never both write the camera vector.
					MouseInput();
				}
				JoystickInput();
			}
		}
	}
	
	public virtual bool  IsTouchInsideList ( Vector2 touchPos ,   Transform element  ){
		return element.GetComponent<GUITexture>().pixelInset.Contains(touchPos);
	}
	
	public virtual void  CalculateJoystickData (){
		// A dead player always gets a zero vector, so keyboard input alone still moves the motor
		// through KeyBoardInput.
		if(state.damage.dead){
			joystickData = new Vector2(0, 0);
			return;
		}
		float dx = (buttonCenter.x - frameCenter.x)/joystickHalfsize;
		float dy = (buttonCenter.y - frameCenter.y)/joystickHalfsize;
		dx = Mathf.Clamp(dx,-1,1);
		dy = Mathf.Clamp(dy,-1,1);
		// Each axis is clamped to -1..1 and then scaled by 1.5, so full tilt on one axis gives 1.5
		// and a diagonal gives about 2.12.
		joystickData = new Vector2(dx*1.5f,dy*1.5f);
		
		// The button fades as it moves off center: magnitude 0 gives alpha 1, and 1 or more gives
		// alpha 0 or below.
		float alpha = 1 - joystickData.magnitude;
		
		Color buttonColor = joystickButtonGui.color;
		buttonColor.a =  alpha;
		joystickButtonGui.color = buttonColor;
	}
	
	// calculate true delta, if delta from last frame is using
	public virtual Vector2 CalculateDelta (  Touch touch  ){
		// Scales the touch delta to this frame's length, so a touch sampled over twice the frame
		// time counts half; a zero touch time gives NaN or infinity and falls back to 1.
		float ddTime = Time.deltaTime/touch.deltaTime;
		if(float.IsNaN(ddTime) || float.IsInfinity(ddTime))
			ddTime = 1;
		
		Vector2 truedelta = touch.deltaPosition*ddTime;
		return truedelta;
	}
	
	// calculate aim delta for android version
	public virtual void CalculateAimingData (){
		// find pixel per degree
		float ppd = Screen.width/360.0f;
		float dx = motionInput.cameraVector.x + direction.x/ppd*sensivity;
		// The y term is subtracted so dragging up lowers the camera's x-axis angle value, not
		// raises it.
		float dy = motionInput.cameraVector.y - direction.y/ppd*sensivity;
		
		aimingData = new Vector2(dx, dy);	
	}
	
	////////// FUNCTIONS /////////
	// get keyboard input
	public virtual void KeyBoardInput (){
		
		// Keyboard axes and the on-screen joystick add together, so the combined vector can go
		// past 1.5 per axis.
		motionInput.movementVector = new Vector3(Input.GetAxis("Horizontal")+joystickData.x, 
												 Input.GetAxis("Vertical")+joystickData.y, 
												 0);
		
		
		
		//SPEED RELATED OPERATIONS
		// manage left shift run action
		if(Input.GetKeyDown(KeyCode.LeftShift)){
			state.SetSpeed( 1.5f );
		}
		
		// release shift
		if(Input.GetKeyUp(KeyCode.LeftShift)){
			state.FreeRun();
		}
		
		// action button
		if(Input.GetKeyDown("f")){
			CommitAction();
		}
		
		// grenade aim mode (not in aim mode, not semi lock state, have grenades)
		if (Input.GetKey("g") && !inAiming && !state.semiLockedState && state.weaponCont.grenades>0) {
			state.AimCamera();
			state.weaponCont.AimGrenade();
			inActionAiming = true;
		}
		// grenade disaim
		if(Input.GetKeyUp("g") && inActionAiming && !inTouchpad && !inAiming ){
			inActionAiming = false;
			state.CameraDisaim();
			state.GrenadeDisaim();
		}
		
		// RELOAD;
		if (Input.GetKeyDown("r") && !inActionAiming) {
			state.TryToReload();
		}
		
		// WEAPON SWITCH
		if(Input.GetKeyDown("q")){
			state.WeaponSwitchState();
		}
		
		// HEALTH PACK
		if(Input.GetKeyDown(controlKeys.healKey.keyboardKey) ){
			HealAction();
		}
		
		
	}
	
	
	public virtual void AimButtonStatus (){
		if(!state.semiLockedState && !state.lockedState) {// active only in normal gaming process
			
			// activate only only not semilocked state
			if( !state.weaponCont.FoundEnemyToStab() && state.weaponCont.currentWeapon==0 ){
				aimButtonGui.enabled = false;
			}
			else {
				aimButtonGui.enabled = true;
			}
		}
		else {
			aimButtonGui.enabled = false;// inside semilock state it is disabled
			return;
		}
		
		
		if(state.weaponCont.FoundEnemyToStab()){
			// lastAimButtonStatus caches the texture shown (0 stab, 1 aim), so the texture is only
			// swapped on a change; the start value 10 makes the first call always set it.
			if(lastAimButtonStatus!=0){
				aimButtonGui.enabled = true;
				aimButtonGui.texture = aimButtonStabTexture;
				lastAimButtonStatus = 0;
			}
		}
		else if(lastAimButtonStatus!=1){
			aimButtonGui.texture = aimButtonAimTexture;
			aimButtonGui.enabled = true;
			lastAimButtonStatus = 1;
		}
	}
	
	
	public virtual void ActionButtonStatus (){
		if(weaponScript.actionButtonIsActive){
			actionButtonGui.enabled = true;
		}
		else{
			actionButtonGui.enabled = false;
		}
	}
	public virtual void GrenadeButtonStatus (){
		// it is active only when there is a grenades in army and hide if we are in mechanoid or goliath mode
		// and disable grenade mode is state is semilocked (weak view)
		if(!state.semiLockedState){
			if(weaponScript.grenades>0){
				grenadeButtonGui.enabled = true;
			}
			else{
				grenadeButtonGui.enabled = false;
			}
		}
		else{
			grenadeButtonGui.enabled = false;
		}
		
	}
	
	
	// check for camera state variables before aim
	public virtual void  CheckBeforeAim (){
		state.AimButtonAction(); // try to aim if view is zoomed
	}
	
	public virtual void SetLookSensivity ( float newValue  ){
		viewSensivity = newValue;
		// Changing look sensitivity also replaces the live sensitivity, even while aiming with a
		// different value.
		sensivity = newValue;
		PlayerPrefs.SetFloat("LookSens", newValue);
	}
		
	public virtual void SetAimSensivity ( float newValue  ){
		aimSensivity = newValue;
		
		PlayerPrefs.SetFloat("AimSens", newValue);
	}
	
	public virtual void  HealAction (){
		state.weaponCont.UseHealthPack();
	}
	
	public virtual void  OnDisable (){
		StopJoystick();
	}
	
	/// <summary>
	/// Static so any script can stop movement; it clears touch ids but leaves inAiming set.
	/// </summary>
	public static void  StopJoystick (){
		joystickData = new Vector2(0, 0);
		motionInput.movementVector = new Vector3(0, 0, 0);
		joystickFrame.GetComponent<GUITexture>().enabled = false;
		joystickButtonGui.enabled = false;
		inMovement = false;
		moveTouchId = -1;
		inTouchpad = false;
		aimTouchId = -1;
	}
	
	
	public virtual void  LookByPlayerSight (){
		// get player look vector and set current camera rotation(camera!) like it
		Debug.Log("reset camera");
		motionInput.SetCameraRotation(player.transform.rotation);
		SetAimingData();
	}
	
	public virtual void  TryToDisaim (){
		// it also must stop aim, if we working with androud device
		// if we are in aim 
		
		if(inAiming){
			inAiming = false;
			
			// Aiming may have swapped in a different sensitivity; this puts look sensitivity back.
			sensivity = viewSensivity; // restore sens
			state.CameraDisaim(); // camera disaim
			weaponScript.trigger = false;
		}
		else if(inActionAiming){// if we are in grenade mode
			inActionAiming = false;
			state.CameraDisaim();
			state.GrenadeDisaim();
		}
			
	}
}

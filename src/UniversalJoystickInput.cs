using UnityEngine;

// The input half of UniversalJoystick: the on-screen joystick, buttons and touch pad, the mouse, the
// gamepad keys, and the action the player commits. Aiming zooms in and aims the held weapon every frame
// while the aim input is held; the weapon fires while the fire input is held, or by itself in trigger mode.
public partial class UniversalJoystick {

	[System.NonSerialized]
	public int actionTouchId = -1; // finger on the action or grenade button

	public virtual void OnScreenJoystick (){
		foreach (Touch touch in Input.touches) {
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			if (touch.fingerId == moveTouchId) {
				if (ended) {
					StopJoystick();
				}
				else {
					Vector2 offset = touch.position - frameCenter;
					if (offset.magnitude > joystickHalfsize)
						offset = offset / offset.magnitude * joystickHalfsize;
					buttonCenter = frameCenter + offset;
					PlaceGui(joystickButton, buttonCenter);
					CalculateJoystickData();
				}
			}
			else if (touch.fingerId == aimTouchId) {
				if (ended) {
					aimTouchId = -1;
					inTouchpad = false;
					direction = Vector2.zero;
				}
				else {
					direction = CalculateDelta(touch);
				}
			}
			else if (touch.fingerId == actionTouchId) {
				if (ended) {
					actionTouchId = -1;
					if (inActionAiming)
						TryToDisaim(); // lifting the finger throws the grenade
				}
			}
			else if (touch.phase == TouchPhase.Began) {
				TouchBegan(touch);
			}
		}
		if (touchTheScreen) {
			CalculateAimingData();
			direction = Vector2.zero;
			AimInput(aimTouchId >= 0 && !inTouchpad, aimTouchId >= 0 && !inTouchpad);
		}
	}

	public virtual void TouchBegan (Touch touch){
		if (!inMovement && IsTouchInsideList(touch.position, joystickArea)) {
			moveTouchId = touch.fingerId;
			inMovement = true;
			frameCenter = touch.position;
			buttonCenter = touch.position;
			PlaceGui(joystickFrame, frameCenter);
			PlaceGui(joystickButton, buttonCenter);
			joystickFrame.GetComponent<GUITexture>().enabled = true;
			joystickButtonGui.enabled = true;
		}
		else if (aimButtonGui.enabled && IsTouchInsideList(touch.position, aimButton)) {
			CheckBeforeAim();
			aimTouchId = touch.fingerId; // the finger on the aim button also turns the camera
			inTouchpad = false;
		}
		else if (actionButtonGui.enabled && IsTouchInsideList(touch.position, actionButton)) {
			actionTouchId = touch.fingerId;
			CommitAction();
		}
		else if (grenadeButtonGui.enabled && IsTouchInsideList(touch.position, grenadeButton)) {
			actionTouchId = touch.fingerId;
			if (!inAiming && !state.semiLockedState && state.weaponCont.grenades > 0) {
				state.AimCamera();
				state.weaponCont.AimGrenade();
				inActionAiming = true;
			}
		}
		else if (weaponChangeButton && IsTouchInsideList(touch.position, weaponChangeButton)) {
			state.WeaponSwitchState();
		}
		else if (aimTouchId < 0 && IsTouchInsideList(touch.position, aimArea)) {
			aimTouchId = touch.fingerId;
			inTouchpad = true;
		}
	}

	// centres a screen element's inset on a point
	public virtual void PlaceGui (Transform element, Vector2 center){
		GUITexture gui = element.GetComponent<GUITexture>();
		Rect inset = gui.pixelInset;
		gui.pixelInset = new Rect(center.x - inset.width / 2, center.y - inset.height / 2, inset.width, inset.height);
	}

	public virtual void MouseInput (){
		motionInput.cameraVector.x += Input.GetAxis("Mouse X") * sensivity;
		motionInput.cameraVector.y -= Input.GetAxis("Mouse Y") * sensivity;
		// the right button aims (or stabs an enemy in reach), the left one aims and fires
		if (Input.GetMouseButtonDown(1))
			CheckBeforeAim();
		AimInput(Input.GetMouseButton(1) || Input.GetMouseButton(0), Input.GetMouseButton(0));
	}

	public virtual void JoystickInput (){
		if (Input.GetKeyDown(controlKeys.healKey.joystickKey))
			HealAction();
		if (Input.GetKeyDown(controlKeys.resetView.joystickKey))
			LookByPlayerSight();
	}

	// aims while aimHeld; otherwise leaves the aim and zooms the camera back out
	public virtual void AimInput (bool aimHeld, bool fireHeld){
		if (aimHeld && !inActionAiming && !state.semiLockedState) {
			if (!inAiming) {
				inAiming = true;
				sensivity = aimSensivity;
			}
			state.AimCamera();
			weaponScript.trigger = fireHeld || state.triggerIsOn;
			if (weaponScript.aimAction != null)
				weaponScript.aimAction();
		}
		else {
			if (inAiming)
				TryToDisaim();
			if (!state.cameraIsLocked && !inActionAiming)
				motionInput.GetFar();
		}
	}

	// runs the action Search chose while it offers one (the action button is shown); the grenade (the
	// action with nothing near) is aimed first and thrown on the next commit
	public virtual void CommitAction (){
		if (inActionAiming) {
			TryToDisaim();
			return;
		}
		if (weaponScript.action == null || (state.lockedState && !state.semiLockedState))
			return; // a press while an action plays is not a second use
		bool grenade = weaponScript.action.Method.Name == "AimGrenade";
		if (!grenade && !weaponScript.actionButtonIsActive)
			return; // Search leaves the last action set by a weapon already held
		if (grenade) {
			if (inAiming || state.semiLockedState || weaponScript.grenades <= 0)
				return;
			state.AimCamera();
			inActionAiming = true;
		}
		weaponScript.action();
	}
}

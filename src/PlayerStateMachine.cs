/*
 * Drives the player character through per-frame state delegates layered over its motor, animation
 * and weapon components. Update first applies any external follow or timed yaw rotation and reads
 * debug keys. It then runs two delegates: the shared static currentAction, which scripts a camera
 * fly-out and return, and the per-instance currentAction2, which cycles through fall detection,
 * falling, landing and recovery. Most actions set lockedState, turn off motor control, start an
 * animation and schedule the matching release with Invoke after the clip length. Awake must run
 * before any other member, since it fills the static stateMachine reference and the component
 * fields the rest reads.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerStateMachine : MonoBehaviour
{
    [NonSerialized]
    public CharacterController charCont;
    [NonSerialized]
    public CharacterMotor charMot;
    [NonSerialized]
    public MotorMotionInput motion;
    [NonSerialized]
    public AnimationController aniCont;
    [NonSerialized]
    public WeaponController weaponCont;
    [NonSerialized]
    public GameObject @global;
    [NonSerialized]
    public InGameGUI inGameGui;
    [NonSerialized]
    public UniversalJoystick joystick;
    [NonSerialized]
    public PlayerDamageReciever damage;
    [NonSerialized]
    public int lastWeaponSlot;
    [NonSerialized]
    public static PlayerStateMachine stateMachine;
    [NonSerialized]
    public bool updateExternalPosition;
    [NonSerialized]
    public bool updateExternalRotation;
    [NonSerialized]
    public Transform externalTransform;
    [NonSerialized]
    public bool lockPhysics;
    [NonSerialized]
    public GameObject externalCaller;
    [NonSerialized]
    public static Action currentAction = new Action(Wait);
    [NonSerialized]
    public bool aimed;
    [NonSerialized]
    public bool lockedState;
    [NonSerialized]
    public bool semiLockedState;
    [NonSerialized]
    public float maxRunSpeed = 5f;
    [NonSerialized]
    public Timer rotationTimer;
    [NonSerialized]
    public float rotationTime;
    [NonSerialized]
    public bool needRotation;
    [NonSerialized]
    public Quaternion rotationTarget;
    [NonSerialized]
    public static Timer cameraTimer;
    [NonSerialized]
    public static Transform cameraDestObj;
    [NonSerialized]
    public static float cameraTimeToMove;
    [NonSerialized]
    public static float cameraTimeToHold;
    public AnimationCurve cameraMoveCurve;
    /// <summary>
    /// Per-instance fall-handling step run by Update after currentAction; each fall method replaces
    /// it with the next step.
    /// </summary>
    public Action currentAction2;
    public RaycastHit fallHit;
    public Timer fallTimer = new Timer();
    public float fallDamage;
    public Vector3 fallPosition;
    public Vector3 lastVelocity;
    public bool cameraIsLocked;
    public bool triggerIsOn = true;
    public PlayerStateMachine()
    {
        maxRunSpeed = 5f;
        // The fall cycle starts at CheckForFalling; the timers are created again in Awake.
        currentAction2 = new Action(CheckForFalling);
        fallTimer = new Timer();
        triggerIsOn = true;
    }
    public static void Wait()
    {
    }
    public virtual void Awake()
    {
        stateMachine = gameObject.GetComponent<PlayerStateMachine>();
        rotationTimer = new Timer();
        cameraTimer = new Timer();
        fallTimer = new Timer();
        // Both lookups assume a scene object named _global with a Gui/Joystick child; Find returns
        // null otherwise and the following member access throws.
        @global = GameObject.Find("_global");
        inGameGui = @global.GetComponent<InGameGUI>();
        damage = GetComponent<PlayerDamageReciever>();
        charMot = (CharacterMotor)GetComponent("CharacterMotor");
        weaponCont = (WeaponController)GetComponent("WeaponController");
        motion = (MotorMotionInput)GetComponent("MotorMotionInput");
        aniCont = (AnimationController)GetComponent("AnimationController");
        charCont = GetComponent<CharacterController>();
        joystick = @global.transform.Find("Gui/Joystick").gameObject.GetComponent<UniversalJoystick>();
        // FreeRun comes last because it uses charMot and aniCont, which must already be assigned.
        FreeRun();
    }
    public virtual void Update()
    {
        if (updateExternalPosition || updateExternalRotation)
        {
            ExternalPositionChange();
        }
        if (needRotation)
        {
            RotatingOvetTime();
        }
        // Editor-only sprint: holding v triples the speed caps, e.g. 5 to 15, and releasing it
        // restores maxRunSpeed.
        if (Application.isEditor && Input.GetKey("v"))
        {
            SetSpeed(maxRunSpeed * 3);
        }
        else if (Application.isEditor && Input.GetKeyUp("v"))
        {
            SetSpeed(maxRunSpeed);
        }
        // These run on every frame the key is held, not only on the press, so the mode switch
        // repeats while the key is down.
        if (Input.GetKey("c"))
        {
            FPSMode();
        }
        if (Input.GetKey("x"))
        {
            TPSMode();
        }
        // The camera delegate is static and the fall delegate belongs to this instance, so a
        // camera move and a fall can both progress in the same frame.
        currentAction();
        currentAction2();
    }
    public virtual void CheckForFalling()
    {
        // Casts from one unit above the feet straight down for 2 units against layer mask 512,
        // which selects only layer 9. Finding no ground while moving down faster than 0.2 per
        // second starts the fall timer and hands over to CheckForPreFallTime.
        if (!Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 2f, 512))
        {
            if (!(charCont.velocity.y >= -0.2f))
            {
                fallTimer.Reset();
                currentAction2 = new Action(CheckForPreFallTime);
            }
        }
    }
    public virtual void CheckForPreFallTime()
    {
        // Uses a shorter 1.5 ray; a fall is confirmed only after more than 0.5 seconds without
        // ground and with downward speed above 0.2. Ground or a stop ends the check through
        // EndFallState(0), which deals no damage.
        if (!Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 1.5f, 512)
            && charCont.velocity.y <= -0.1f)
        {
            if (!(fallTimer.Seconds() <= 0.5f))
            {
                if (!(charCont.velocity.y >= -0.2f))
                {
                    FallState();
                }
            }
        }
        else
        {
            EndFallState(0f);
        }
    }
    public virtual void FallState()
    {
        // Stores the start height so CheckRealFallTime can measure the drop; aiming is cancelled
        // and control and state stay locked until UnlockingFall.
        fallPosition = transform.position;
        fallDamage = 0;
        stateMachine.CameraDisaim();
        charMot.canControl = false;
        LockState();
        aniCont.StartFalling();
        currentAction2 = new Action(CheckRealFallTime);
    }
    public virtual void CheckRealFallTime()
    {
        // Drops of 3 units or less cost nothing; beyond that, damage is six per unit of the whole
        // drop, e.g. a 10-unit drop gives 60. Above 100, which needs more than about 16.7 units,
        // the death animation starts.
        if (!(fallPosition.y - transform.position.y <= 3))
        {
            fallDamage = (fallPosition.y - transform.position.y) * 6;
        }
        if (!(fallDamage <= 100))
        {
            aniCont.StartFallingToDeath();
        }
        // Landing means ground within 1.5 units or vertical speed above -0.1; damage under 100
        // goes through EndFallState, while 100 or more kills the player and keeps the landing
        // velocity in lastVelocity.
        if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 1.5f, 512)
           || !(charCont.velocity.y <= -0.1f))
        {
            if (!(fallDamage >= 100))
            {
                EndFallState(fallDamage);
            }
            else
            {
                lastVelocity = charCont.velocity;
                damage.Kill();
                damage.deadByFall = true;
            }
        }
    }
    public virtual void EndFallState(float idamage)
    {
        if (!(idamage <= 0))
        {
            // The hit point is placed one unit above the feet.
            DamageParams damageParams = new DamageParams(transform, transform.position + new Vector3(0, 1, 0), 200, idamage);
            damage.GetDamage(damageParams);
        }
        // Control stays off here and comes back in UnlockingFall once the landing animation has
        // had time to play.
        charMot.canControl = false;
        aniCont.StopFalling();
        currentAction2 = new Action(UnlockingFall);
    }
    public virtual void UnlockingFall()
    {
        // fallTimer is not reset on landing, so this compares the time since the fall was first
        // detected with the FallEnd clip length.
        if (!(fallTimer.Seconds() <= aniCont.thisAnimation["FallEnd"].length))
        {
            UnlockState();
            charMot.canControl = true;
            currentAction2 = new Action(CheckForFalling);
        }
    }
    public virtual void FreeRun()
    {
        // Common return to plain running: clears aim, restores maxRunSpeed on all three axes and
        // sets the free animation.
        aimed = false;
        SetSpeed(maxRunSpeed);
        aniCont.currentAnimation = new Action(aniCont.Free);
    }
    public virtual void AimButtonAction()
    {
        // Stabbing only goes ahead when the weapon controller reports a target.
        if (!lockedState && charMot.canControl && weaponCont.FoundEnemyToStab())
        {
            weaponCont.StabEnemy();
        }
    }
    public virtual void FrontMeleeAttack()
    {
        if (!lockedState && charMot.canControl)
        {
            LockState();
            charMot.movement.velocity = Vector3.zero;
            charMot.canControl = false;
            // Swaps the current weapon for slot 0 during the stab; EndMeleeAttacks, scheduled
            // after the FrontStab clip length, swaps them back and releases the lock.
            weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
            weaponCont.weapons[0].gameObject.SetActive(true);
            aniCont.AnimateFrontMeleeAttack();
            Invoke("EndMeleeAttacks", aniCont.thisAnimation["FrontStab"].length);
        }
    }
    public virtual void BackMeleeAttack()
    {
        if (!lockedState && charMot.canControl)
        {
            LockState();
            charMot.movement.velocity = Vector3.zero;
            charMot.canControl = false;
            weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
            weaponCont.weapons[0].gameObject.SetActive(true);
            aniCont.AnimateBackMeleeAttack();
            // Same as the front attack but timed on the BackStab clip.
            Invoke("EndMeleeAttacks", aniCont.thisAnimation["BackStab"].length);
        }
    }
    public virtual void EndMeleeAttacks()
    {
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
        weaponCont.weapons[0].gameObject.SetActive(false);
        charMot.canControl = true;
        UnlockState();
    }
    public virtual void RotateToOverTime(Quaternion rot, float time)
    {
        // Only records the request; Update calls RotatingOvetTime each frame while needRotation is
        // set.
        rotationTimer.Reset();
        rotationTime = time;
        rotationTarget = rot;
        needRotation = true;
    }
    public virtual void RotatingOvetTime()
    {
        if (!(rotationTimer.Seconds() >= rotationTime))
        {
            // The slerp starts from the current rotation each frame with t equal to elapsed over
            // total, so the turn closes faster than linear. For example, with 0.3 seconds, at 0.15
            // seconds half of the remaining angle is covered. Only yaw is copied, so pitch and
            // roll are kept.
            Quaternion slerped = Quaternion.Slerp(transform.rotation, rotationTarget, rotationTimer.Seconds() / rotationTime);
            float yAngle = slerped.eulerAngles.y;
            Quaternion rotation = transform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.y = yAngle;
            rotation.eulerAngles = euler;
            transform.rotation = rotation;
        }
        else
        {
            // When time runs out the last frame's rotation stands; it is not snapped to
            // rotationTarget.
            needRotation = false;
        }
    }
    public virtual void AimCamera()
    {
        if (!lockedState && charMot.canControl)
        {
            // In close camera mode the walk animation and speeds set by CloseCameraMode are kept;
            // otherwise aiming slows the player to 1.5 with the side-walk animation.
            if (!cameraIsLocked)
            {
                aniCont.currentAnimation = new Action(aniCont.SideWalks);
                SetSpeed(1.5f);
            }
            aimed = true;
            motion.GetNear();
            inGameGui.ShowCross();
        }
    }
    public virtual void CloseCameraMode()
    {
        aniCont.currentAnimation = new Action(aniCont.NonTriggerWalks);
        cameraIsLocked = true;
        motion.GetNearNoZoom();
        inGameGui.ShowCross();
        // Only the sideways and backwards caps drop to 2.5; the forward cap keeps its last value.
        charMot.movement.maxSidewaysSpeed = 2.5f;
        charMot.movement.maxBackwardsSpeed = 2.5f;
    }
    public virtual void FarCameraMode()
    {
        cameraIsLocked = false;
        // With cameraIsLocked cleared, the AimCamera then CameraDisaim pair ends in CameraDisaim's
        // free-run branch, hiding the cross whenever aimed is set at that point.
        FreeRun();
        AimCamera();
        CameraDisaim();
    }
    public virtual void FPSMode()
    {
        CloseCameraMode();
        motion.fpsMode = true;
        MotorMotionInput.cameraHolder.position = motion.playerHead.position;
        aniCont.shrinkNeck = true;
    }
    public virtual void TPSMode()
    {
        // When triggerIsOn is false, camera mode and speeds are left as they are; only the FPS
        // flags are cleared.
        if (triggerIsOn)
        {
            FarCameraMode();
        }
        motion.fpsMode = false;
        aniCont.shrinkNeck = false;
    }
    public virtual void TriggerMode(bool val)
    {
        triggerIsOn = val;
    }
    public virtual void CameraDisaim()
    {
        // Does nothing unless aiming; in close mode it only clears zoom and leaves the cross
        // shown.
        if (aimed)
        {
            if (!cameraIsLocked)
            {
                inGameGui.HideCross();
                FreeRun();
            }
            else
            {
                motion.zoomed = false;
            }
            aimed = false;
        }
    }
    public virtual void GrenadeDisaim()
    {
        // Runs only when not aiming and does not check lockedState; the unlock comes at 80% of the
        // throw clip, e.g. a 1.5-second clip unlocks after 1.2 seconds.
        if (!aimed)
        {
            LockState();
            charMot.canControl = false;
            aniCont.AnimateGrenadeThrow();
            weaponCont.ThrowGrenade();
            Invoke("UnlockAfterGrenadeDisaim", aniCont.thisAnimation["RickThrowGrenade"].length * 0.8f);
        }
    }
    public virtual void UnlockAfterGrenadeDisaim()
    {
        // Fades the throw clip's weight to zero over 0.2 seconds before free running resumes.
        aniCont.thisAnimation.Blend("RickThrowGrenade", 0, 0.2f);
        charMot.canControl = true;
        UnlockState();
        FreeRun();
    }
    public virtual void SetSpeed(float speed)
    {
        charMot.movement.maxForwardSpeed = speed;
        charMot.movement.maxSidewaysSpeed = speed;
        charMot.movement.maxBackwardsSpeed = speed;
    }
    public virtual void TryToReload()
    {
        // DontRequireReceiver keeps SendMessage from logging an error when the weapon has no
        // CheckBullets handler.
        weaponCont.weapons[weaponCont.currentWeapon].SendMessage("CheckBullets", SendMessageOptions.DontRequireReceiver);
    }
    public virtual void ReloadState()
    {
        if (!lockedState && charMot.canControl)
        {
            // The lock is released only by EndReloading, which must be called once the reload
            // finishes.
            LockState();
            weaponCont.weapons[weaponCont.currentWeapon].SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
            aniCont.AnimateReloading();
        }
    }
    public virtual void EndReloading()
    {
        aniCont.EndReloading();
        UnlockState();
    }
    public virtual void ExternalAction(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
    {
        // Refused while locked; the Forced variants skip that check. After SendToEndAction,
        // control stays off until EndExternalAction is called.
        if (!lockedState)
        {
            LockState();
            charMot.canControl = false;
            weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
            aniCont.AnimateAction(ani);
            externalCaller = caller;
            // externalCaller is overwritten by each call, so a later action redirects the pending
            // EndAction message.
            Invoke("SendToEndAction", time);
        }
    }
    public virtual void ExternalActionForced(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
    {
        LockState();
        charMot.canControl = false;
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
        aniCont.AnimateAction(ani);
        externalCaller = caller;
        Invoke("SendToEndAction", time);
    }
    public virtual void ExternalAction(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
    {
        if (!lockedState)
        {
            LockState();
            charMot.canControl = false;
            weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
            aniCont.AnimateAction(ani, fadeTime);
            externalCaller = caller;
            Invoke("SendToEndAction", time);
        }
    }
    public virtual void ExternalActionForced(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
    {
        LockState();
        charMot.canControl = false;
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
        aniCont.AnimateAction(ani, fadeTime);
        externalCaller = caller;
        Invoke("SendToEndAction", time);
    }
    public virtual void SendToEndAction()
    {
        // Tells the caller the action is over, then releases the lock; motor control is left off
        // for the caller to restore through EndExternalAction.
        externalCaller.SendMessage("EndAction", SendMessageOptions.DontRequireReceiver);
        UnlockState();
    }
    public virtual void EndExternalAction(bool hideWeapon)
    {
        // The argument becomes the weapon's active state, so true shows the weapon again.
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(hideWeapon);
        charMot.canControl = true;
        UnlockState();
    }
    public virtual void PlaceRelativeExternal(Transform external, bool position, bool rotation)
    {
        externalTransform = external;
        updateExternalPosition = position;
        updateExternalRotation = rotation;
    }
    public virtual void ExternalPositionChange()
    {
        if (updateExternalPosition)
        {
            // Moves 5 × deltaTime of the remaining distance each frame, about 8% at 60 frames per
            // second, so it eases in and never quite arrives; StopExternalPositionChange ends it.
            // Rotation follows yaw only.
            transform.position = Vector3.Lerp(transform.position, externalTransform.position, Time.deltaTime * 5);
        }
        if (updateExternalRotation)
        {
            Quaternion slerped = Quaternion.Slerp(transform.rotation, externalTransform.rotation, Time.deltaTime * 5);
            float yAngle = slerped.eulerAngles.y;
            Quaternion rotation = transform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.y = yAngle;
            rotation.eulerAngles = euler;
            transform.rotation = rotation;
        }
    }
    public virtual void StopExternalPositionChange()
    {
        updateExternalPosition = false;
        updateExternalRotation = false;
        // ExternalPositionChange reads externalTransform whenever either flag is set, so both
        // flags are cleared with it.
        externalTransform = null;
    }
    public virtual void FireState()
    {
        if (!lockedState && charMot.canControl)
        {
            weaponCont.Fire();
        }
    }
    public virtual void WeaponSwitchState()
    {
        // Switching is also blocked while aiming.
        if (!lockedState && !aimed && charMot.canControl)
        {
            weaponCont.SwitchWeapon();
        }
    }
    public virtual void LockState()
    {
        lockedState = true;
    }
    public virtual void UnlockState()
    {
        lockedState = false;
    }
    public virtual void KillMain()
    {
        // Disabling this component stops Update, so fall checks and any camera sequence stop too.
        joystick.enabled = false;
        charMot.canControl = false;
        aniCont.enabled = false;
        weaponCont.enabled = false;
        enabled = false;
    }
    public virtual void DisablePlayerAndCameraControl()
    {
        motion.enabled = false;
    }
    public virtual void EnablePlayerAndCameraControl()
    {
        motion.enabled = true;
    }
    /// <summary>
    /// Picking up leaves lockedState set and the weapon hidden until ReleaseObject. HoldObject only
    /// gives movement back, at speed 2, with semiLockedState marking the carry.
    /// </summary>
    public virtual void StartPickObject(AnimationClip aniclip)
    {
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
        LockState();
        charMot.canControl = false;
        aniCont.SetPickUpAnimation(aniclip);
        Invoke("HoldObject", aniclip.length);
        SetSpeed(2);
        semiLockedState = true;
    }
    public virtual void HoldObject()
    {
        charMot.canControl = true;
        aniCont.SetOnlyHoldAnimation();
    }
    public virtual void StartPutDownObject(AnimationClip aniclip)
    {
        // Restores full speed before control is removed; ReleaseObject, after the put-down clip,
        // shows the weapon and clears both locks.
        SetSpeed(maxRunSpeed);
        LockState();
        charMot.canControl = false;
        Invoke("ReleaseObject", aniclip.length);
        aniCont.PutDownAnimation(aniclip);
    }
    public virtual void ReleaseObject()
    {
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
        aniCont.BlendOutHoldAnimation();
        charMot.canControl = true;
        UnlockState();
        semiLockedState = false;
    }
    public virtual void StartHealing()
    {
        // Healing locks state but leaves motor control on; EndHealing, after the
        // RickUseHealthpackInj clip, shows the weapon and unlocks.
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
        LockState();
        aniCont.HealAnimation();
        Invoke("EndHealing", aniCont.thisAnimation["RickUseHealthpackInj"].length);
    }
    public virtual void EndHealing()
    {
        weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
        UnlockState();
    }
    /// <summary>
    /// Static entry point acting through the stateMachine instance. It freezes input, movement and
    /// GUI, then detaches the camera from its holder so it can fly to the destination. It also
    /// starts the MovingCamera, CameraWait and CameraBack sequence in currentAction.
    /// </summary>
    public static void MoveCameraTo(Transform destination, float timeToMove, float timeToHold)
    {
        stateMachine.LockState();
        stateMachine.CameraDisaim();
        stateMachine.DisablePlayerAndCameraControl();
        UniversalJoystick.StopJoystick();
        stateMachine.joystick.TryToDisaim();
        stateMachine.charMot.movement.velocity = Vector3.zero;
        stateMachine.motion.motor.canControl = false;
        LevelControl.guiHolder.gameObject.SetActive(false);
        cameraDestObj = destination;
        cameraTimeToMove = timeToMove;
        cameraTimeToHold = timeToHold;
        cameraTimer.Reset();
        MotorMotionInput.cameraObject.parent = null;
        currentAction = new Action(MovingCamera);
    }
    public static void MovingCamera()
    {
        if (!(cameraTimer.Seconds() >= cameraTimeToMove))
        {
            // The curve maps elapsed over move time, 0 to 1, to blend progress, so its shape sets
            // the easing between holder pose and destination.
            float progress = stateMachine.cameraMoveCurve.Evaluate(cameraTimer.Seconds() / cameraTimeToMove);
            MotorMotionInput.cameraObject.position = Vector3.Lerp(MotorMotionInput.cameraHolder.position, cameraDestObj.position, progress);
            MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(MotorMotionInput.cameraHolder.rotation, cameraDestObj.rotation, progress);
        }
        else
        {
            // The timer is reset so the hold and the return each measure their own durations.
            cameraTimer.Reset();
            currentAction = new Action(CameraWait);
        }
    }
    public static void CameraWait()
    {
        if (!(cameraTimer.Seconds() <= cameraTimeToHold))
        {
            cameraTimer.Reset();
            // The camera is parented back to its holder before the return; CameraBack still sets
            // its world pose each frame.
            MotorMotionInput.cameraObject.parent = MotorMotionInput.cameraHolder;
            currentAction = new Action(CameraBack);
        }
    }
    public static void CameraBack()
    {
        if (!(cameraTimer.Seconds() >= cameraTimeToMove))
        {
            float progress = stateMachine.cameraMoveCurve.Evaluate(cameraTimer.Seconds() / cameraTimeToMove);
            MotorMotionInput.cameraObject.position = Vector3.Lerp(cameraDestObj.position, MotorMotionInput.cameraHolder.position, progress);
            MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(cameraDestObj.rotation, MotorMotionInput.cameraHolder.rotation, progress);
        }
        else
        {
            // Restores movement, GUI and input, clears the lock and parks the sequence on Wait.
            stateMachine.LockState();
            stateMachine.motion.motor.canControl = true;
            LevelControl.guiHolder.gameObject.SetActive(true);
            stateMachine.EnablePlayerAndCameraControl();
            stateMachine.UnlockState();
            currentAction = new Action(Wait);
        }
    }
}

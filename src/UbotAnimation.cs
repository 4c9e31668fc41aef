/*
 * Drives a bot's legacy Animation component from its NavMeshAgent. ManualSetup or
 * ManualSetupLegacy finds the Animation and sound components and registers the standard clips on
 * fixed layers, adding optional clips only when assigned. Each Update copies the agent velocity
 * and runs the currentAnimation delegate: Free, the default, blends idle, walk, run, strafe and
 * lean clips and sets step sounds, while Aimed drives the Turn clip. LateUpdate bends the head
 * toward headTarget after animation is applied. The other methods cross-fade single clips, and
 * ReviveAnimations fades the stabs and returns to Free.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class UbotAnimation : MonoBehaviour
{
    /// <summary>
    /// When set, Reload is restricted to the spine and its children, so the legs keep their
    /// locomotion clips while reloading.
    /// </summary>
    public bool additiveReload = true;

    [NonSerialized]
    public Animation thisAnimation;

    /// <summary>
    /// Per-frame routine Update calls, Free by default and after ReviveAnimations; Update calls it
    /// without a null check, so it must never be null.
    /// </summary>
    [NonSerialized]
    public Action currentAnimation;

    [NonSerialized]
    public Vector3 horizontalVelocity;

    [NonSerialized]
    public NavMeshAgent navigate;

    [Header("Body Parts")]
    public Transform spine;

    public Transform lLeg;

    public Transform rLeg;

    public Transform head;

    /// <summary>
    /// While set, LateUpdate turns the head toward this transform.
    /// </summary>
    public Transform headTarget;

    /// <summary>
    /// Head rotation from the previous LateUpdate and the start of each frame's smoothing lerp;
    /// HeadStartPointTo seeds it with the current head rotation.
    /// </summary>
    [NonSerialized]
    public Quaternion lastHeadRotation;

    [NonSerialized]
    public float headAngle;

    /// <summary>
    /// Body yaw at the previous Free or Aimed call, used to measure per-frame turning for the lean
    /// and Turn clips.
    /// </summary>
    [NonSerialized]
    public float lastEulerAnglesY;

    [NonSerialized]
    public float tilt;

    /// <summary>
    /// Speed thresholds Free compares and divides by; HitGuy copies its own walk and run speeds
    /// here.
    /// </summary>
    [NonSerialized]
    public float walkSpeed = 1f;

    [NonSerialized]
    public float runSpeed = 3f;

    [NonSerialized]
    public SoundManager soundManager;

    /// <summary>
    /// Maps movement speed to the delay between footstep sounds.
    /// </summary>
    public AnimationCurve stepSoundSync;

    public StandartUbotAnimations standartAnimations;

    public UbotAnimation()
    {
        currentAnimation = Free;
    }

    public virtual void ManualSetup()
    {
        thisAnimation = GetComponent<Animation>();
        soundManager = GetComponent<AISoundManager>();
        // Bones left unassigned are looked up by lowercase rig paths; assigned ones are kept.
        if(!spine)
        {
            spine = transform.Find("metarig/hips/spine");
        }

        if(!head)
        {
            head = transform.Find("metarig/hips/spine/chest/neck/head");
        }

        if(!lLeg)
        {
            lLeg = transform.Find("metarig/hips/thigh_L");
        }

        if(!rLeg)
        {
            rLeg = transform.Find("metarig/hips/thigh_R");
        }

        AssignAnimations();
    }

    public virtual void ManualSetupLegacy()
    {
        // Like ManualSetup, but keeps the bone fields exactly as already set; HitGuy fills them
        // before calling this.
        thisAnimation = GetComponent<Animation>();
        soundManager = GetComponent<AISoundManager>();
        AssignAnimations();
    }

    public virtual void Start()
    {
        // Update reads this agent every frame, so a NavMeshAgent must be on the same object.
        navigate = GetComponent<NavMeshAgent>();
    }

    public virtual void Update()
    {
        horizontalVelocity = navigate.velocity;
        currentAnimation();
    }

    public virtual void AssignAnimations()
    {
        // These base clips are added unconditionally, while aim, shoot, reload, turn and strafe
        // below are added only when assigned.
        thisAnimation.AddClip(standartAnimations.stay, "Stay");
        thisAnimation.AddClip(standartAnimations.walk, "Walk");
        thisAnimation.AddClip(standartAnimations.run, "Run");
        thisAnimation.AddClip(standartAnimations.turnAroundRight, "TurnARight");
        thisAnimation.AddClip(standartAnimations.turnAroundLeft, "TurnALeft");
        thisAnimation.AddClip(standartAnimations.runToStop, "RunToStop");
        if(standartAnimations.aim)
        {
            thisAnimation.AddClip(standartAnimations.aim, "Aim");
            thisAnimation["Aim"].speed = 0.7f;
            // In legacy Animation higher layers take weight first, so Aim on 12 overrides the
            // locomotion layers 0 to 4.
            thisAnimation["Aim"].layer = 12;
        }

        if(standartAnimations.shoot)
        {
            thisAnimation.AddClip(standartAnimations.shoot, "Shoot");
            thisAnimation["Shoot"].layer = 13;
        }

        if(standartAnimations.reload)
        {
            thisAnimation.AddClip(standartAnimations.reload, "Reload");
            thisAnimation["Reload"].layer = 14;
            thisAnimation["Reload"].wrapMode = WrapMode.Once;
            if(additiveReload)
            {
                thisAnimation["Reload"].AddMixingTransform(spine);
            }
        }
        thisAnimation.AddClip(standartAnimations.backStab, "BackStab");
        thisAnimation.AddClip(standartAnimations.frontStab, "FrontStab");
        thisAnimation.AddClip(standartAnimations.getHit01, "GetHit0");
        thisAnimation.AddClip(standartAnimations.getHit02, "GetHit1");
        if(standartAnimations.turn)
        {
            thisAnimation.AddClip(standartAnimations.turn, "Turn");
            thisAnimation["Turn"].layer = 14;
            // Turn and Strafe affect only the legs through mixing transforms, leaving the upper
            // body to other layers.
            thisAnimation["Turn"].AddMixingTransform(lLeg);
            thisAnimation["Turn"].AddMixingTransform(rLeg);
        }

        if(standartAnimations.strafe)
        {
            thisAnimation.AddClip(standartAnimations.strafe, "Strafe");
            thisAnimation["Strafe"].AddMixingTransform(lLeg);
            thisAnimation["Strafe"].AddMixingTransform(rLeg);
            thisAnimation["Strafe"].layer = 3;
        }

        thisAnimation.AddClip(standartAnimations.tiltLeft, "TiltLeft");
        thisAnimation.AddClip(standartAnimations.tiltRight, "TiltRight");
        thisAnimation.AddClip(standartAnimations.hearSound, "HearSound");
        // Layer order: Stay 0, walk and turn-arounds 1, Run 2, Strafe 3, RunToStop 4, HearSound
        // 11, aim to reload 12 to 14, hits 15, stabs 20, so a stab overrides everything else.
        thisAnimation["Stay"].layer = 0;
        thisAnimation["Run"].layer = 2;
        thisAnimation["Walk"].layer = 1;
        thisAnimation["TurnARight"].layer = 1;
        thisAnimation["TurnALeft"].layer = 1;
        thisAnimation["RunToStop"].layer = 4;  
        thisAnimation["BackStab"].layer = 20;
        thisAnimation["FrontStab"].layer = 20;
        thisAnimation["GetHit0"].layer = 15;
        thisAnimation["GetHit1"].layer = 15;
        thisAnimation["HearSound"].layer = 11;
        // The lean clips are additive, so they bend whatever pose lies beneath instead of
        // replacing it.
        thisAnimation["TiltRight"].blendMode = AnimationBlendMode.Additive;
        thisAnimation["TiltLeft"].blendMode = AnimationBlendMode.Additive;
        thisAnimation.Play("Stay");
        // Seeds the yaw baseline so the first measured tilt isn't a jump from 0.
        lastEulerAnglesY = transform.eulerAngles.y;
    }

    public virtual void AssignCustomAnimation(AnimationClip newAnimation, int layer)
    {
        // Keyed by the clip's own name, which is the name callers cross-fade by.
        thisAnimation.AddClip(newAnimation, newAnimation.name);
        thisAnimation[newAnimation.name].layer = layer;
    }

    public virtual void ReplaceAnimation(AnimationClip newAnimation, string oldAnimationName)
    {
        // Nothing changes when the same clip is already there; otherwise the clip is swapped under
        // the old state name and the state moves to layer 2 whatever its layer was.
        if(newAnimation != thisAnimation[oldAnimationName].clip)
        {
            thisAnimation.RemoveClip(thisAnimation[oldAnimationName].clip);
            thisAnimation.AddClip(newAnimation, oldAnimationName);
            thisAnimation[oldAnimationName].layer = 2;
        }
    }

    public virtual void HeadStartPointTo(Transform target)
    {
        headTarget = target;
        lastHeadRotation = head.rotation;
    }

    public virtual void ReleaseHeadTarget()
    {
        headTarget = null;
    }

    public virtual void LateUpdate()
    {
        // Runs in LateUpdate, so the rotation set here replaces the head pose the animation wrote
        // this frame.
        if(headTarget)
        {
            headAngle = Vector3.Angle(headTarget.position - head.position, transform.forward);
            // Only targets within 70 degrees of the body's forward are tracked; beyond that the
            // head eases back toward its animated pose.
            if(headAngle < 70)
            {
                // Aims 1.6 units above the target's origin, then an extra -90 degree roll about z
                // is applied to the look rotation.
                Vector3 lookPos = headTarget.position + new Vector3(0f, 1.6f, 0f) - head.position;
                Quaternion rot = Quaternion.LookRotation(lookPos);
                rot *= Quaternion.Euler(0f, 0f, -90f);
                // Lerps from last frame's result with t = deltaTime * 20, about 0.33 at 60 fps;
                // Lerp clamps t, so at 20 fps or below the head snaps straight to the look
                // rotation.
                head.rotation = Quaternion.Lerp(lastHeadRotation, rot, Time.deltaTime * 20);
            }
            else
            {
                head.rotation = Quaternion.Lerp(lastHeadRotation, head.rotation, Time.deltaTime * 10);
            }

            // Stored so next frame's lerp starts from this result rather than from the animated
            // pose.
            lastHeadRotation = head.rotation;
        }
    }

    public virtual void Free()
    {
        // Turn is faded out whenever Free runs, since only Aimed gives it weight.
        if(standartAnimations.turn)
        {
            thisAnimation.Blend("Turn", 0f, 0.3f);
        }

        // Angle between movement and facing, 0 when moving straight ahead.
        float frontForce = Vector3.Angle(horizontalVelocity, transform.forward);
        // The angle to transform.right is under 50 degrees when moving right and over 110 when
        // moving left. Leftward movement plays Strafe with negative speed, so the same clip runs
        // backwards. Without a Strafe clip it counts as 90, so no strafe branch runs.
        float sideForce = standartAnimations.strafe ? Vector3.Angle(horizontalVelocity, transform.right) : 90f;
        int walkDirection = 1;
        // Above walkSpeed + 0.1 (1.1 with defaults) the bot counts as running; Run weight and
        // speed scale with speed over runSpeed, e.g. 2.4 / 3 = 0.8.
        if(horizontalVelocity.magnitude > walkSpeed + 0.1f)
        {
            if(sideForce < 50)
            {
                thisAnimation.Blend("Strafe", horizontalVelocity.magnitude / runSpeed, 0.3f);
                thisAnimation["Strafe"].speed = horizontalVelocity.magnitude / runSpeed;
            }
            else if(sideForce > 110)
            {
                thisAnimation.Blend("Strafe", horizontalVelocity.magnitude / runSpeed, 0.3f);
                thisAnimation["Strafe"].speed = -horizontalVelocity.magnitude / runSpeed;
            }
            else
            {
                thisAnimation.Blend("Strafe", 0f, 0.3f);
            }

            thisAnimation["Run"].speed = horizontalVelocity.magnitude / runSpeed;
            thisAnimation.Blend("Run", horizontalVelocity.magnitude * (1 / runSpeed), 0.2f);
            if(soundManager)
            {
                soundManager.autoplaySteps = true;
                // Step delay comes from the curve, and step volume rises with speed, e.g. 0.5 at
                // speed 3.
                soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
                soundManager.volumeChange = horizontalVelocity.magnitude / 6;
            }
        }
        else if(horizontalVelocity.magnitude > 0.1f)
        {
            if(frontForce < 45)
            {
                walkDirection = 1;
            }
            else if(frontForce > 120)
            {
                walkDirection = -1;
            }

            if(sideForce < 50)
            {
                thisAnimation.Blend("Strafe", horizontalVelocity.magnitude, 0.3f);
                thisAnimation["Strafe"].speed = horizontalVelocity.magnitude;
            }
            else if(sideForce > 110)
            {
                thisAnimation.Blend("Strafe", horizontalVelocity.magnitude, 0.3f);
                thisAnimation["Strafe"].speed = -horizontalVelocity.magnitude;
            }
            else
            {
                thisAnimation.Blend("Strafe", 0f, 0.3f);
            }

            // Walk plays at full weight with its speed scaled by speed over walkSpeed, e.g. 0.5 /
            // 1 plays at half speed, while Run fades out.
            thisAnimation["Walk"].speed = horizontalVelocity.magnitude / walkSpeed;
            thisAnimation.Blend("Walk", 1, 0.2f);
            thisAnimation.Blend("Run", 0, 0.2f);
            if(soundManager)
            {
                soundManager.autoplaySteps = true;
                soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
                soundManager.volumeChange = horizontalVelocity.magnitude / 6;
            }
        }
        else
        {
            if(soundManager)
            {
                // Below 0.1 the bot counts as standing: footsteps stop and the locomotion clips
                // fade, leaving Stay on layer 0.
                soundManager.autoplaySteps = false;
            }
            thisAnimation.Blend("Run", 0f, 0.2f);
            thisAnimation.Blend("Walk", 0f, 0.2f);
            thisAnimation.Blend("Strafe", 0f, 0.2f);
        }

        // DeltaAngle gives the signed yaw change since last frame within -180 to 180, e.g. 359 to
        // 1 is 2 degrees, not -358.
        tilt = Mathf.DeltaAngle(lastEulerAnglesY, transform.eulerAngles.y);
        // Scaled by speed and clamped, e.g. 1.5 degrees at speed 2 gives 1.0; a standing bot gets
        // no lean.
        tilt = Mathf.Clamp(tilt / 3 * horizontalVelocity.magnitude, -1f, 1f);
        // The two lean clips get opposite-signed values of the same tilt.
        thisAnimation.Blend("TiltRight", -tilt, 0.3f);
        thisAnimation.Blend("TiltLeft", tilt, 0.3f);
        lastEulerAnglesY = transform.eulerAngles.y;
    }

    public virtual void Aimed()
    {
        if(soundManager)
        {
            soundManager.autoplaySteps = false;
        }
        thisAnimation.Blend("TiltRight", 0f, 0.1f);
        thisAnimation.Blend("TiltLeft", 0f, 0.1f);
        // Doubles the yaw change and clamps it to -1..1; Turn is used unconditionally here, so
        // Aimed needs a turn clip assigned.
        tilt = Mathf.DeltaAngle(lastEulerAnglesY, transform.eulerAngles.y) * 2;
        tilt = Mathf.Clamp(tilt, -1f, 1f);
        // Turn plays at half the tilt with the opposite sign, and its weight grows with how fast
        // the bot turns.
        thisAnimation["Turn"].speed = -tilt * 0.5f;
        thisAnimation.Blend("Turn", Mathf.Abs(tilt), 0.2f);
        lastEulerAnglesY = transform.eulerAngles.y;
    }

    public virtual void AnimateBackStab()
    {
        // Rewound so a repeated stab replays the whole clip instead of resuming partway.
        thisAnimation["BackStab"].normalizedTime = 0f;
        thisAnimation.CrossFade("BackStab", 0.2f);
    }

    public virtual void AnimateFrontStab()
    {
        thisAnimation["FrontStab"].normalizedTime = 0f;
        thisAnimation.CrossFade("FrontStab", 0.2f);
    }

    public virtual void ReviveAnimations()
    {
        thisAnimation.Blend("BackStab", 0f, 0.2f);
        thisAnimation.Blend("FrontStab", 0f, 0.2f);
        // Hands per-frame control back to Free.
        currentAnimation = Free;
    }

    public virtual void AnimateGettingHit()
    {
        int animationId;
        // Int Range excludes 2, so the result is 0 or 1, matching GetHit0 and GetHit1.
        animationId = UnityEngine.Random.Range(0, 2);
        thisAnimation.CrossFade("GetHit" + animationId, 0.2f);
    }

    public virtual void AnimateSoundReaction()
    {
        thisAnimation.CrossFade("HearSound", 0.2f);
    }

    public virtual void AnimateAiming()
    {
        thisAnimation.CrossFade("Aim", 0.2f);
    }

    public virtual void AnimateShoot()
    {
        thisAnimation.CrossFade("Shoot", 0.1f);
    }

    public virtual void AnimateDisaim()
    {
        thisAnimation.Blend("Aim", 0f, 0.3f);
    }

    public virtual void AnimateReloading()
    {
        thisAnimation.CrossFade("Reload", 0.1f);
    }

    public virtual float GetTurnTime()
    {
        // The right turn's length serves for both directions.
        return thisAnimation["TurnARight"].length;
    }

    public virtual void AnimateTurnAround(int side)
    {
        // A side of 0 plays neither clip.
        if(side > 0)
        {
            thisAnimation.CrossFade("TurnARight", 0.1f);
        }

        if(side < 0)
        {
            thisAnimation.CrossFade("TurnALeft", 0.1f);
        }
    }

    public virtual void AnimateStoppng()
    {
        thisAnimation.CrossFade("RunToStop", 0.2f);
    }

    public virtual void Main()
    {
    }
}

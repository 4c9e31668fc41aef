/*
 * Drives an allied bot that stays near the player and attacks nearby enemies through a small state
 * machine. Update calls whatever method currentAction points at every frame, and each state method
 * moves on by reassigning that delegate. Awake caches the components, animation clips and
 * direction array that Start and every state then use. The base SupportBot idles and follows the
 * player, but its attack does nothing. SupportHeavy and SupportSpecial replace the attack with an
 * aim, fire and reload cycle that casts damage rays from shoulder height: seven rays per shot for
 * SupportHeavy, one for SupportSpecial.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the shared state machine, movement animation and helpers; the shooting behaviour is left
/// to subclasses.
/// </summary>
[Serializable]
public class SupportBot : ProtoEnemy
{
    [HeaderAttribute("Animations")]
    public AnimationClip stayAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] getHitAnimations;
    public AnimationClip[] attackAnimations;
    public AnimationClip playerStabAnimation;
    [NonSerialized]
    public Animation thisAnimation;
    [NonSerialized]
    public Vector3 horizontalVelocity;
    [HideInInspector]
    public MainDamageReciever mainDamageRec;
    [HideInInspector]
    public NavMeshAgent navAgent;
    [NonSerialized]
    public AISoundManager soundManager;
    /// <summary>
    /// Current state method. Update invokes it every frame, and states change by reassigning it.
    /// </summary>
    [NonSerialized]
    public Action currentAction;
    /// <summary>
    /// Measures the time since aiming began; AimingProcess waits on it.
    /// </summary>
    [HideInInspector]
    public Timer lastMoveTimer;
    [NonSerialized]
    public Transform thisTransform;
    /// <summary>
    /// Layer mask handed to AIHelper.FoundBotEnemy when looking for targets.
    /// </summary>
    [HideInInspector]
    public int enemies;
    [HideInInspector]
    public int level;
    /// <summary>
    /// Restarted by Idle and whenever following starts.
    /// </summary>
    [NonSerialized]
    public Timer searchTimer;
    [HeaderAttribute("Bot settings")]
    public float walkSpeed;
    public float runSpeed;
    public float animationSpeedcorrection;
    public float runAnimationSpeedcorrection;
    public float viewDistance;
    public float attackDistance;
    [NonSerialized]
    public bool damageDone;
    [NonSerialized]
    public Timer lastActionTimer;
    [NonSerialized]
    public Transform followTarget;
    /// <summary>
    /// Leash radius around the player. Beyond it, Idling and InAiming break off to follow.
    /// </summary>
    [NonSerialized]
    public float maxDistanceFromPlayer;
    /// <summary>
    /// Enemy chosen by InStraightView. Aiming, rotation and melee damage all read it.
    /// </summary>
    [NonSerialized]
    public Transform targetObject;
    [HeaderAttribute("Attack")]
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
    public AnimationClip reloadAnimation;
    [NonSerialized]
    public Transform fleshLight;
    [NonSerialized]
    public Light flash;
    [NonSerialized]
    public Transform muzzle;
    [NonSerialized]
    public Renderer muzzleRenderer;
    public Transform spine;
    public Transform weapon;
    public AudioClip weaponSound;
    public AudioClip weaponReloadSound;
    public AudioSource sound;
    /// <summary>
    /// Seconds since the previous shot, as computed by the latest CanShoot call.
    /// </summary>
    [NonSerialized]
    public float canShoot;
    public int damage;
    /// <summary>
    /// Half-width of the random sideways and vertical jitter on the central ray.
    /// </summary>
    public float disaccuracy;
    [NonSerialized]
    public float lastShotTime;
    /// <summary>
    /// Minimum number of seconds between shots.
    /// </summary>
    public float customFireRate;
    /// <summary>
    /// Ray offsets for one shot. Slot 0 is the jittered central ray and any further slots are
    /// spread rays; the array length sets how many rays each shot casts.
    /// </summary>
    [NonSerialized]
    public Vector3[] directions;
    /// <summary>
    /// Shots left before Fire switches to reloading.
    /// </summary>
    [NonSerialized]
    public int bulletsLeft;
    /// <summary>
    /// Set by TurretMode. Once set, Idle and FollowPlayerPos route into TurretMode instead of
    /// moving.
    /// </summary>
    [NonSerialized]
    public bool turretMode;

    /// <summary>
    /// Fields marked NonSerialized keep these defaults, while the other public fields can be
    /// replaced by values saved in the scene or prefab. Starting currentAction at Wait keeps Update
    /// harmless before Start picks a real state. A lastShotTime of -10 lets the very first CanShoot
    /// call pass.
    /// </summary>
    public SupportBot()
    {
        currentAction = new Action(this.Wait);
        enemies = 8192;
        level = 512;
        walkSpeed = 1f;
        runSpeed = 4f;
        animationSpeedcorrection = 1f;
        runAnimationSpeedcorrection = 1f;
        viewDistance = 10f;
        attackDistance = 1f;
        maxDistanceFromPlayer = 5.5f;
        damage = 5;
        disaccuracy = 0.5f;
        lastShotTime = -10f;
        customFireRate = 0.7f;
        bulletsLeft = 2;
    }

    public override void Wait()
    {
    }

    /// <summary>
    /// The order matters. AssignOwnVariables creates the one-slot directions array and finds the
    /// weapon parts, and LegacyAwake runs afterwards so that subclasses can replace bulletsLeft and
    /// directions, as SupportHeavy does with seven slots.
    /// </summary>
    public override void Awake()
    {
        this.AssignAnimations();
        this.AssignOwnVariables();
        this.LegacyAwake();
    }

    /// <summary>
    /// Unity runs this after Awake, so the agent and timers already exist. setBotUp reads the
    /// player from LevelControl, and Idle is the first real state.
    /// </summary>
    public override void Start()
    {
        this.setBotUp();
        this.LegacyStart();
        this.Idle();
    }

    public override void LegacyAwake()
    {
    }

    public override void LegacyStart()
    {
    }

    /// <summary>
    /// Runs the current state, then matches the walk and run blend to the agent's actual velocity,
    /// so the animation follows movement in every state.
    /// </summary>
    public override void Update()
    {
        currentAction.Invoke();
        this.WalkAnimationController();
    }

    /// <summary>
    /// Registers each clip on the Animation component on its own layer: stay 0, run 1, walk 2, aim
    /// 5, shoot 6, reload 7 and hits 40. Higher layers take weight first, so a hit or a shot plays
    /// over locomotion. Attack clips keep the default layer.
    /// </summary>
    public override void AssignAnimations()
    {
        this.thisAnimation = this.GetComponent<Animation>();
        if (this.stayAnimation)
        {
            this.thisAnimation.AddClip(this.stayAnimation, this.stayAnimation.name);
            this.thisAnimation[this.stayAnimation.name].layer = 0;
            this.thisAnimation.CrossFade(this.stayAnimation.name);
        }
        if (this.walkAnimation)
        {
            this.thisAnimation.AddClip(this.walkAnimation, this.walkAnimation.name);
            this.thisAnimation[this.walkAnimation.name].layer = 2;
        }
        if (this.runAnimation)
        {
            this.thisAnimation.AddClip(this.runAnimation, this.runAnimation.name);
            this.thisAnimation[this.runAnimation.name].layer = 1;
        }
        if (this.getHitAnimations.Length > 0)
        {
            for (int index = 0; index < this.getHitAnimations.Length; ++index)
            {
                this.thisAnimation.AddClip(this.getHitAnimations[index], this.getHitAnimations[index].name);
                this.thisAnimation[this.getHitAnimations[index].name].layer = 40;
                // Additive hit clips are added on top of the current pose instead of replacing it,
                // so a flinch can play while the bot walks.
                this.thisAnimation[this.getHitAnimations[index].name].blendMode = AnimationBlendMode.Additive;
            }
        }
        if (this.attackAnimations.Length > 0)
        {
            for (int index = 0; index < this.attackAnimations.Length; ++index)
                this.thisAnimation.AddClip(this.attackAnimations[index], this.attackAnimations[index].name);
        }
        if (this.aimAnimation)
        {
            this.thisAnimation.AddClip(this.aimAnimation, this.aimAnimation.name);
            this.thisAnimation[this.aimAnimation.name].layer = 5;
        }
        if (this.shootAnimation)
        {
            this.thisAnimation.AddClip(this.shootAnimation, this.shootAnimation.name);
            this.thisAnimation[this.shootAnimation.name].layer = 6;
        }
        // Reload is the last clip registered, so a missing reload clip simply ends the method
        // here.
        if (!this.reloadAnimation)
            return;
        this.thisAnimation.AddClip(this.reloadAnimation, this.reloadAnimation.name);
        this.thisAnimation[this.reloadAnimation.name].layer = 7;
        // The reload clip drives only the spine and its children, which leaves the legs free to
        // stand or walk during a reload.
        this.thisAnimation[this.reloadAnimation.name].AddMixingTransform(this.spine, true);
    }

    /// <summary>
    /// Caches sibling components and the weapon's children. The weapon needs children named Muzzle
    /// and Flash; the muzzle child needs a Renderer and the flash child a Light, both of which the
    /// subclasses use for the shot flash.
    /// </summary>
    public override void AssignOwnVariables()
    {
        this.mainDamageRec = this.GetComponent<MainDamageReciever>();
        this.navAgent = this.GetComponent<NavMeshAgent>();
        this.soundManager = this.GetComponent<AISoundManager>();
        this.thisTransform = this.GetComponent<Transform>();
        this.searchTimer = new Timer();
        this.lastActionTimer = new Timer();
        this.directions = new Vector3[1];
        this.muzzle = this.weapon.Find("Muzzle");
        this.muzzleRenderer = this.muzzle.GetComponent<Renderer>();
        this.fleshLight = this.weapon.Find("Flash");
        this.flash = this.fleshLight.GetComponent<Light>();
        this.sound = this.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Picks run, walk or neither from the agent's speed. With walkSpeed 1 and runSpeed 4, at 4
    /// units/s the run clip plays at speed 1 and full weight, and at 2 units/s at speed 0.5 and
    /// weight 0.5. Between 0.2 and 1.1 units/s the walk clip plays at full weight with speed v /
    /// walkSpeed × 1.5, so 0.8 units/s gives 1.2. Below 0.2 units/s both clips fade out.
    /// </summary>
    public override void WalkAnimationController()
    {
        this.horizontalVelocity = this.navAgent.velocity;
        if (this.horizontalVelocity.magnitude > this.walkSpeed + 0.1f)
        {
            // The run clip's playback scale is multiplied by animationSpeedcorrection, and the
            // walk clip's scale below by runAnimationSpeedcorrection.
            this.thisAnimation[this.runAnimation.name].speed = this.horizontalVelocity.magnitude / this.runSpeed * this.animationSpeedcorrection;
            this.thisAnimation.Blend(this.runAnimation.name, this.horizontalVelocity.magnitude * (1f / this.runSpeed), 0.2f);
            this.thisAnimation.Blend(this.walkAnimation.name, 0.0f, 0.4f);
        }
        else if (this.horizontalVelocity.magnitude > 0.2f)
        {
            this.thisAnimation[this.walkAnimation.name].speed = this.horizontalVelocity.magnitude / this.walkSpeed * 1.5f * this.runAnimationSpeedcorrection;
            this.thisAnimation.Blend(this.walkAnimation.name, 1f, 0.5f);
            this.thisAnimation.Blend(this.runAnimation.name, 0.0f, 0.2f);
        }
        else
        {
            // Standing still turns off automatic footsteps. The sound manager may be absent, so it
            // is tested first.
            if (this.soundManager)
                this.soundManager.autoplaySteps = false;
            this.thisAnimation.Blend(this.runAnimation.name, 0.0f, 0.2f);
            this.thisAnimation.Blend(this.walkAnimation.name, 0.0f, 0.4f);
        }
    }

    /// <summary>
    /// Returns an empty enumerator, so running this as a coroutine finishes at once. FrontStab
    /// below behaves the same way.
    /// </summary>
    public override System.Collections.IEnumerator BackStab(Transform shooter)
    {
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public override System.Collections.IEnumerator FrontStab(Transform shooter)
    {
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public override void BloodyKill()
    {
    }

    /// <summary>
    /// Runs the death sequence once, returning early if the damage receiver already marks the bot
    /// dead. Otherwise it parks the state machine on Wait, stops and disables the agent, cancels
    /// pending Invoke calls and destroys the object five seconds later.
    /// </summary>
    public override void KillMain()
    {
        if (this.mainDamageRec.dead)
            return;
        this.soundManager.DieSound();
        this.currentAction = new Action(this.Wait);
        // Stop is called only while the agent is active, but the agent is disabled either way.
        if (this.navAgent.isActiveAndEnabled)
            this.navAgent.Stop();
        this.navAgent.enabled = false;
        this.CancelInvoke();
        Destroy(this.gameObject, 5f);
    }

    /// <summary>
    /// Only re-enables the agent. currentAction is not changed, so it stays as KillMain left it.
    /// </summary>
    public override void MainRevive()
    {
        this.navAgent.enabled = true;
    }

    public override void GetHit(Transform shooter)
    {
        if (this.mainDamageRec.dead)
            return;
        // Random.Range with integers excludes the upper bound, so with three hit clips the index
        // is 0, 1 or 2. At least one hit clip is required.
        this.thisAnimation.CrossFade(this.getHitAnimations[UnityEngine.Random.Range(0, this.getHitAnimations.Length)].name, 0.1f);
        this.soundManager.HitSound();
    }

    public override void ReviveAnimations()
    {
    }

    /// <summary>
    /// The follow target is the current player, and the agent always moves at runSpeed; walking
    /// versus running is chosen later from the actual velocity.
    /// </summary>
    public override void setBotUp()
    {
        this.FindFollowTarget();
        this.navAgent.speed = this.runSpeed;
    }

    public override void FindFollowTarget()
    {
        this.followTarget = LevelControl.player.transform;
    }

    /// <summary>
    /// Halts the agent and restarts the search timer, then enters Idling, or TurretMode once turret
    /// mode is set. A turret bot therefore never resumes following through Idle.
    /// </summary>
    public override void Idle()
    {
        this.navAgent.Stop();
        this.searchTimer.Reset();
        if (!this.turretMode)
            this.currentAction = new Action(this.Idling);
        else
            this.TurretMode();
    }

    /// <summary>
    /// The leash is checked first: beyond maxDistanceFromPlayer the bot starts following. The
    /// attack check still runs in the same frame, so in the armed subclasses a visible enemy within
    /// attackDistance replaces the following state with aiming. InAttackRadius is reached only
    /// after InStraightView has succeeded and set targetObject.
    /// </summary>
    public override void Idling()
    {
        if (Vector3.Distance(this.thisTransform.position, this.followTarget.position) > this.maxDistanceFromPlayer)
            this.FollowPlayerPos();
        if (!this.InStraightView() || !this.InAttackRadius())
            return;
        this.BotAttack();
    }

    /// <summary>
    /// Fades out the aim pose, re-enables the agent (KillMain disables it) and steers toward the
    /// player's current position. A turret bot goes straight back to TurretMode, which stops the
    /// agent again.
    /// </summary>
    public override void FollowPlayerPos()
    {
        this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.3f);
        this.navAgent.enabled = true;
        this.searchTimer.Reset();
        if (this.navAgent.isActiveAndEnabled)
        {
            this.navAgent.Resume();
            this.navAgent.SetDestination(this.followTarget.position);
        }
        if (!this.turretMode)
            this.currentAction = new Action(this.FollowingPlayer);
        else
            this.TurretMode();
    }

    /// <summary>
    /// Re-sends the destination every frame because the player keeps moving. The tolerance of 5
    /// passed to ArrivedAtPosition sits just under the 5.5 leash that Idling uses to start
    /// following again.
    /// </summary>
    public override void FollowingPlayer()
    {
        this.navAgent.SetDestination(this.followTarget.position);
        if (!AIHelper.ArrivedAtPosition(this.thisTransform.position, this.followTarget.position, 5f))
            return;
        this.Idle();
    }

    /// <summary>
    /// Looks for an enemy using the enemies mask and the "Gangster" tag within viewDistance. On
    /// success the helper's static enemy becomes targetObject, which the range check, rotation,
    /// melee and aim all read. On failure targetObject keeps its previous value.
    /// </summary>
    public override bool InStraightView()
    {
        if (AIHelper.FoundBotEnemy(this.thisTransform, this.viewDistance, 180f, this.enemies, "Gangster"))
        {
            if (AIHelper.enemy != this.targetObject)
                this.targetObject = AIHelper.enemy;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads targetObject from the last successful InStraightView, so InStraightView must run
    /// first.
    /// </summary>
    public override bool InAttackRadius()
    {
        return AIHelper.ArrivedAtPosition(this.thisTransform.position, this.targetObject.position, this.attackDistance);
    }

    /// <summary>
    /// The base attack hands off to MakeSimpleAttack, which does nothing; the armed subclasses
    /// override BotAttack to start aiming.
    /// </summary>
    public override void BotAttack()
    {
        this.MakeSimpleAttack();
    }

    public override void MakeSimpleAttack()
    {
    }

    /// <summary>
    /// Melee damage lands only within 2 units of the target. The hit point is 1.5 units above the
    /// target's pivot, and the damage goes through SendMessage, so the target is expected to have a
    /// GetDamage method that takes DamageParams.
    /// </summary>
    public override void HurtTarget()
    {
        if (Vector3.Distance(this.transform.position, this.targetObject.position) >= 2f)
            return;
        this.soundManager.MeleeHit();
        DamageParams damageParams = new DamageParams(this.transform, this.targetObject.position + new Vector3(0.0f, 1.5f, 0.0f), 50, this.damage);
        this.targetObject.SendMessage("GetDamage", damageParams);
    }

    /// <summary>
    /// Turns only around the vertical axis. It slerps from the current rotation toward facing the
    /// target by Time.deltaTime × 5 (about 0.08 per frame at 60 fps) and copies just the yaw, so
    /// pitch and roll stay put. Called every frame, it eases in rather than snapping. It does
    /// nothing without a target and always returns false.
    /// </summary>
    public override bool RotateToTarget()
    {
        if (this.targetObject)
        {
            Quaternion view = new Quaternion();
            view.SetLookRotation(this.targetObject.position - this.transform.position);
            view = Quaternion.Slerp(this.transform.rotation, view, Time.deltaTime * 5f);
            float targetYaw = view.eulerAngles.y;
            Quaternion rotation = this.transform.rotation;
            Vector3 eulerAngles = rotation.eulerAngles;
            eulerAngles.y = targetYaw;
            rotation.eulerAngles = eulerAngles;
            this.transform.rotation = rotation;
        }
        return false;
    }

    /// <summary>
    /// Disables every collider on this object and its children. Fire calls it before casting rays
    /// and TurnCollidersOn afterwards, so the bot's own colliders cannot stop its shots.
    /// </summary>
    public override void TurnCollidersOff()
    {
        int index = 0;
        Component[] componentArray = this.transform.GetComponentsInChildren(typeof (Transform));
        for (int length = componentArray.Length; index < length; ++index)
        {
            if (componentArray[index].GetComponent<Collider>())
                componentArray[index].GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Re-enables every collider in the hierarchy, including any that were already disabled before
    /// Fire began.
    /// </summary>
    public override void TurnCollidersOn()
    {
        int index = 0;
        Component[] componentArray = this.transform.GetComponentsInChildren(typeof (Transform));
        for (int length = componentArray.Length; index < length; ++index)
        {
            if (componentArray[index].GetComponent<Collider>())
                componentArray[index].GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Disabling this component destroys the whole bot, so the bot cannot be paused by disabling it
    /// and re-enabling it later.
    /// </summary>
    public override void OnDisable()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Latches turret mode. The bot stops moving and from then on only stands and shoots.
    /// </summary>
    public override void TurretMode()
    {
        this.turretMode = true;
        this.currentAction = new Action(this.StayAndShoot);
        this.navAgent.Stop();
    }

    /// <summary>
    /// The same attack check as Idling but without the leash, so a turret bot ignores the player's
    /// distance.
    /// </summary>
    public override void StayAndShoot()
    {
        if (!this.InStraightView() || !this.InAttackRadius())
            return;
        this.BotAttack();
    }

    /// <summary>
    /// Both stab queries return the same clip.
    /// </summary>
    public override AnimationClip ReturnBackstabAnimation()
    {
        return this.playerStabAnimation;
    }

    public override AnimationClip ReturnFrontstabAnimation()
    {
        return this.playerStabAnimation;
    }
}

/// <summary>
/// Fires seven rays per shot from an eight-shot magazine; six of those rays spread around the aim
/// line.
/// </summary>
[Serializable]
public class SupportHeavy : SupportBot
{
    /// <summary>
    /// Forward component of the spread rays. Fire picks an integer from 11 to 16 around the default
    /// value of 14.
    /// </summary>
    [HideInInspector]
    public int shootRadius;

    public SupportHeavy()
    {
        this.shootRadius = 14;
    }

    /// <summary>
    /// Runs after AssignOwnVariables, so this seven-slot array replaces the one-slot default.
    /// </summary>
    public override void LegacyAwake()
    {
        this.bulletsLeft = 8;
        this.directions = new Vector3[7];
    }

    public override void BotAttack()
    {
        this.AimWeapon();
    }

    /// <summary>
    /// Stops the agent if it is enabled, starts the aim clip and restarts lastMoveTimer, then hands
    /// over to AimingProcess.
    /// </summary>
    public override void AimWeapon()
    {
        this.currentAction = new Action(this.Wait);
        if (this.navAgent.enabled)
            this.navAgent.Stop();
        this.thisAnimation.CrossFade(this.aimAnimation.name, 0.2f);
        this.lastMoveTimer.Reset();
        this.currentAction = new Action(this.AimingProcess);
    }

    /// <summary>
    /// Keeps turning toward the target until 1.5 times the aim clip's length has passed since
    /// AimWeapon; for a 0.4 s clip that is 0.6 s. InAiming then takes over.
    /// </summary>
    public override void AimingProcess()
    {
        this.RotateToTarget();
        if (this.lastMoveTimer.Seconds() <= this.thisAnimation[this.aimAnimation.name].length * 1.5f)
            return;
        this.currentAction = new Action(this.InAiming);
    }

    /// <summary>
    /// Keeping close to the player takes priority over shooting. Once the player is beyond
    /// maxDistanceFromPlayer (5.5 by default), the bot breaks off and follows even if a target is
    /// in sight, unless it holds its ground in turret mode.
    /// </summary>
    public override void InAiming()
    {
        if (!this.turretMode && Vector3.Distance(this.thisTransform.position, this.followTarget.position) > this.maxDistanceFromPlayer)
        {
            this.FollowPlayerPos();
        }
        else
        {
            if (this.InStraightView())
            {
                this.lastMoveTimer.Reset();
                if (!this.InAttackRadius())
                {
                    // The target is seen but out of range, so the bot drops the aim pose and
                    // returns to Idle, which may follow or attack again.
                    this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.5f);
                    this.Idle();
                    return;
                }
                this.RotateToTarget();
                // CanShoot also records the shot time, so a true result counts as a shot.
                if (this.CanShoot())
                {
                    this.thisAnimation.CrossFade(this.shootAnimation.name, 0.0f);
                    // The aim vector is not normalised: its length is the distance to the target,
                    // and Fire adds the direction offsets to it.
                    this.Fire(this.targetObject.position - this.thisTransform.position);
                }
            }
            else
            {
                // The target is lost, so the bot lowers the weapon and idles.
                this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.5f);
                this.Idle();
            }
        }
    }

    /// <summary>
    /// Rate limiter. With customFireRate 0.7 and a previous shot at 3.0 s, a call at 3.5 s gives
    /// 0.5 and returns false; a call at 3.8 s gives 0.8, returns true and makes 3.8 the new shot
    /// time.
    /// </summary>
    public override bool CanShoot()
    {
        this.canShoot = Time.time - this.lastShotTime;
        if (this.canShoot > this.customFireRate)
        {
            this.lastShotTime = Time.time;
            return true;
        }
        return false;
    }

    /// <summary>
    /// With ammo left, casts one ray per directions slot, up to 30 units against layer mask 2560.
    /// Hits on other layers send GetDamage with this bot, the hit point, 20 and damage, and
    /// colliders without a receiver are ignored. It then flashes, plays the shot sound and spends
    /// one bullet. With no ammo it reloads instead and casts no ray.
    /// </summary>
    public override void Fire(Vector3 aimDirection)
    {
        if (this.bulletsLeft > 0)
        {
            int layerMask = 2560;
            Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
            // Shoulder height is measured along the bot's own up axis, so a tilted bot still fires
            // from its upper body.
            Vector3 shoulder = this.thisTransform.rotation * new Vector3(0.0f, 1.6f, 0.0f) + this.thisTransform.position;
            Vector3 origin = aimRotation * new Vector3(0.0f, 0.0f, 0.0f) + shoulder;
            RaycastHit raycastHit = new RaycastHit();
            // Central ray: local forward with its sideways and vertical parts each jittered within
            // ±disaccuracy (±0.5 by default), then converted to world space.
            this.directions[0] = this.thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), 1f));
            this.TurnCollidersOff();
            // Six spread rays lean up, down and toward four diagonals. The side components have a
            // size between disaccuracy and 1, so 0.5 to 1 by default, and the forward part is the
            // random spread value.
            if (this.directions.Length > 1)
            {
                int spread = UnityEngine.Random.Range(this.shootRadius - 3, this.shootRadius + 3);
                this.directions[1] = this.transform.TransformDirection(0.0f, UnityEngine.Random.Range(this.disaccuracy, 1f), spread);
                this.directions[2] = this.transform.TransformDirection(0.0f, UnityEngine.Random.Range(-this.disaccuracy, -1f), spread);
                this.directions[3] = this.transform.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1f), 0.4f, spread);
                this.directions[4] = this.transform.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1f), -0.4f, spread);
                this.directions[5] = this.transform.TransformDirection(UnityEngine.Random.Range(-this.disaccuracy, -1f), 0.4f, spread);
                this.directions[6] = this.transform.TransformDirection(UnityEngine.Random.Range(-this.disaccuracy, -1f), -0.4f, spread);
            }
            for (int i = 0; i < this.directions.Length; ++i)
            {
                // Each offset is added to the unnormalised aim vector, so its effect shrinks with
                // distance. With a target 10 units ahead, a sideways jitter of 0.5 on a forward
                // total of 11 bends the ray by about 2.6 degrees.
                if (Physics.Raycast(origin, aimDirection + this.directions[i], out raycastHit, 30f, layerMask))
                {
                    // Hits on layer 9 deal no damage and do not end the loop.
                    if (raycastHit.collider.gameObject.layer == 9)
                        continue;
                    DamageParams damageParams = new DamageParams(this.thisTransform, raycastHit.point, 20, this.damage);
                    raycastHit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
                }
            }
            // Colliders come back on whether or not any ray hit.
            this.TurnCollidersOn();
            this.TurnLightOn();
            if (this.weaponSound && this.sound)
                this.sound.PlayOneShot(this.weaponSound);
            // With eight bullets, the ninth call that passes CanShoot reloads instead of firing.
            --this.bulletsLeft;
        }
        else
            this.Reload();
    }

    /// <summary>
    /// Plays the reload sound at half volume, the spine-only reload clip and a "Reload" clip on the
    /// weapon if it has an Animation. It refills to eight at once and then waits in Reloading.
    /// </summary>
    public override void Reload()
    {
        if (this.weaponReloadSound && this.sound)
            this.sound.PlayOneShot(this.weaponReloadSound, 0.5f);
        this.thisAnimation.CrossFade(this.reloadAnimation.name);
        Animation animation = this.weapon.GetComponent<Animation>();
        if (animation)
            animation.CrossFade("Reload");
        this.bulletsLeft = 8;
        this.lastActionTimer.Reset();
        this.currentAction = new Action(this.Reloading);
    }

    /// <summary>
    /// Returns to Idle once the reload clip's length has passed since Reload.
    /// </summary>
    public override void Reloading()
    {
        if (this.lastActionTimer.Seconds() <= this.thisAnimation[this.reloadAnimation.name].length)
            return;
        this.Idle();
    }

    /// <summary>
    /// Restarts the flash. CancelInvoke drops the pending TurnLightOff from the previous shot (and
    /// any other pending Invoke on this component), so each shot gets a full 0.05 s flash. The
    /// muzzle mesh gets a random roll from 0 to 359 degrees so that repeated flashes differ.
    /// </summary>
    public override void TurnLightOn()
    {
        this.CancelInvoke();
        this.flash.enabled = true;
        int angle = UnityEngine.Random.Range(0, 360);
        Vector3 euler = this.muzzle.localEulerAngles;
        euler.z = angle;
        this.muzzle.localEulerAngles = euler;
        this.muzzleRenderer.enabled = true;
        this.Invoke("TurnLightOff", 0.05f);
    }

    /// <summary>
    /// Hides the flash light and the muzzle mesh; TurnLightOn schedules this through Invoke.
    /// </summary>
    public override void TurnLightOff()
    {
        this.flash.enabled = false;
        this.muzzleRenderer.enabled = false;
    }
}

/// <summary>
/// Uses the same aim, fire and reload cycle as SupportHeavy, but with a twelve-shot magazine and a
/// single jittered ray per shot, because it keeps the one-slot directions array.
/// </summary>
[Serializable]
public class SupportSpecial : SupportBot
{
    /// <summary>
    /// Only the magazine size changes; directions keeps its single slot.
    /// </summary>
    public override void LegacyAwake()
    {
        this.bulletsLeft = 12;
    }

    public override void BotAttack()
    {
        this.AimWeapon();
    }

    /// <summary>
    /// Stops the agent if it is enabled, raises the weapon and starts timing the aim from now.
    /// </summary>
    public override void AimWeapon()
    {
        this.currentAction = new Action(this.Wait);
        if (this.navAgent.enabled)
            this.navAgent.Stop();
        this.thisAnimation.CrossFade(this.aimAnimation.name, 0.2f);
        this.lastMoveTimer.Reset();
        this.currentAction = new Action(this.AimingProcess);
    }

    /// <summary>
    /// Turns toward the target for 1.5 aim-clip lengths, then hands over to InAiming.
    /// </summary>
    public override void AimingProcess()
    {
        this.RotateToTarget();
        if (this.lastMoveTimer.Seconds() <= this.thisAnimation[this.aimAnimation.name].length * 1.5f)
            return;
        this.currentAction = new Action(this.InAiming);
    }

    /// <summary>
    /// Checks the leash first unless in turret mode. It then shoots while the target stays visible
    /// and within attackDistance; losing the target or seeing it leave range sends the bot back to
    /// Idle.
    /// </summary>
    public override void InAiming()
    {
        if (!this.turretMode && Vector3.Distance(this.thisTransform.position, this.followTarget.position) > this.maxDistanceFromPlayer)
        {
            this.FollowPlayerPos();
        }
        else
        {
            if (this.InStraightView())
            {
                this.lastMoveTimer.Reset();
                if (!this.InAttackRadius())
                {
                    this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.5f);
                    this.Idle();
                    return;
                }
                this.RotateToTarget();
                if (this.CanShoot())
                {
                    this.thisAnimation.CrossFade(this.shootAnimation.name, 0.0f);
                    this.Fire(this.targetObject.position - this.thisTransform.position);
                }
            }
            else
            {
                this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.5f);
                this.Idle();
            }
        }
    }

    /// <summary>
    /// The same rate limit as SupportHeavy: a true result also stamps the shot time.
    /// </summary>
    public override bool CanShoot()
    {
        this.canShoot = Time.time - this.lastShotTime;
        if (this.canShoot > this.customFireRate)
        {
            this.lastShotTime = Time.time;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts one ray per shot, because the loop runs over the single directions slot. Range,
    /// origin, damage and the layer-9 rule match SupportHeavy.
    /// </summary>
    public override void Fire(Vector3 aimDirection)
    {
        if (this.bulletsLeft > 0)
        {
            int layerMask = 2560;
            Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
            Vector3 shoulder = this.thisTransform.rotation * new Vector3(0.0f, 1.6f, 0.0f) + this.thisTransform.position;
            Vector3 origin = aimRotation * new Vector3(0.0f, 0.0f, 0.0f) + shoulder;
            RaycastHit raycastHit = new RaycastHit();
            this.directions[0] = this.thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), 1f));
            this.TurnCollidersOff();
            for (int i = 0; i < this.directions.Length; ++i)
            {
                if (Physics.Raycast(origin, aimDirection + this.directions[i], out raycastHit, 30f, layerMask))
                {
                    if (raycastHit.collider.gameObject.layer == 9)
                        continue;
                    DamageParams damageParams = new DamageParams(this.thisTransform, raycastHit.point, 20, this.damage);
                    raycastHit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
                }
            }
            this.TurnCollidersOn();
            this.TurnLightOn();
            if (this.weaponSound && this.sound)
                this.sound.PlayOneShot(this.weaponSound);
            // Twelve shots are fired, then the thirteenth allowed shot reloads instead.
            --this.bulletsLeft;
        }
        else
            this.Reload();
    }

    /// <summary>
    /// Refills to twelve and waits out the reload clip in Reloading.
    /// </summary>
    public override void Reload()
    {
        if (this.weaponReloadSound && this.sound)
            this.sound.PlayOneShot(this.weaponReloadSound, 0.5f);
        this.thisAnimation.CrossFade(this.reloadAnimation.name);
        Animation animation = this.weapon.GetComponent<Animation>();
        if (animation)
            animation.CrossFade("Reload");
        this.bulletsLeft = 12;
        this.lastActionTimer.Reset();
        this.currentAction = new Action(this.Reloading);
    }

    public override void Reloading()
    {
        if (this.lastActionTimer.Seconds() <= this.thisAnimation[this.reloadAnimation.name].length)
            return;
        this.Idle();
    }

    /// <summary>
    /// The same flash restart as SupportHeavy: it cancels the pending shutoff, rolls the muzzle and
    /// shows both for 0.05 s.
    /// </summary>
    public override void TurnLightOn()
    {
        this.CancelInvoke();
        this.flash.enabled = true;
        int angle = UnityEngine.Random.Range(0, 360);
        Vector3 euler = this.muzzle.localEulerAngles;
        euler.z = angle;
        this.muzzle.localEulerAngles = euler;
        this.muzzleRenderer.enabled = true;
        this.Invoke("TurnLightOff", 0.05f);
    }

    public override void TurnLightOff()
    {
        this.flash.enabled = false;
        this.muzzleRenderer.enabled = false;
    }
}

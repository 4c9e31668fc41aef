/*
 * Drives an enemy that idles, walks between patrol points, chases targets it detects on the
 * NavMesh and blows itself up when it gets within 2 units of one. Update calls whichever method
 * currentAction holds each frame while the damage receiver reports the bomber alive. Each state
 * method either stays put or hands control on by reassigning currentAction. lastActionTimer is the
 * shared clock: transitions reset it, and later checks compare its Seconds against actionTime or a
 * clip length. Patrol walks first turn toward the path through TurningToPath, then switch to
 * nextAction. Locomotion blending runs every frame from the agent's velocity, even after death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
  public class SquareHeadBomber : MonoBehaviour
  {
     public AnimationClip walkAnimation;

     public AnimationClip runAnimation;

     public AnimationClip stayAnimation;

     public AnimationClip soundReaction;

     public AnimationClip hit;

     public AnimationClip[] turns;

     public AnimationClip meeleeDeath;

     [System.NonSerialized]
    public Transform spine;
     [System.NonSerialized]
    public Transform thisTransform;
     [HideInInspector]
    public Transform blobShadow;
     [System.NonSerialized]
    public Animation thisAnimation;
    /// <summary>
    /// Update invokes this state method each frame, so a state change is just a reassignment of
    /// this field.
    /// </summary>
    public System.Action currentAction;
    /// <summary>
    /// TurningToPath switches to this state once the turn toward the path has finished.
    /// </summary>
    public System.Action nextAction;
     [System.NonSerialized]
    public Timer lastActionTimer;
     [System.NonSerialized]
    public float actionTime;
     [System.NonSerialized]
    public bool patrolAutoSearch;
     [System.NonSerialized]
    public GameObject patrolPoints;
     [System.NonSerialized]
    public Transform targetObject;
     [HideInInspector]
    public int enemies;
     [HideInInspector]
    public bool completelyCalm;
     [System.NonSerialized]
    public NavMeshAgent navAgent;
     [System.NonSerialized]
    public NavMeshPath path;
     [System.NonSerialized]
    public Vector3 nextPoint;
     [System.NonSerialized]
    public Vector3 destinationPosition;
     [System.NonSerialized]
    public Quaternion lastRotation;
     [System.NonSerialized]
    public float completeTurnTime;
     [System.NonSerialized]
    public float turnToPathSpeed;
     [System.NonSerialized]
    public Quaternion lookRot;
     [HideInInspector]
    public bool damageDone;
     [System.NonSerialized]
    public int damage;
     [HideInInspector]
    public int level;
     [System.NonSerialized]
    public int viewDistance;
    public Transform lightObj;
    public float explosionRadius;
    public GameObject explosionParticles;
     [System.NonSerialized]
    public int layer;
     [System.NonSerialized]
    public float explosionFalloff;
    /// <summary>
    /// Only MainRevive clears this, so a revived bomber can explode again.
    /// </summary>
    public bool alreadyExplode;
     [System.NonSerialized]
    public float runSpeed;
     [System.NonSerialized]
    public float walkSpeed;
     [System.NonSerialized]
    public Vector3 horizontalVelocity;
    public MainDamageReciever mainDamageRec;
    public AudioSource audioSrc;
    public AudioClip[] reactionSounds;
    public AudioClip[] getHitSounds;
    public AudioClip[] deathSounds;
    /// <summary>
    /// Set by makeEnemyRun and consumed only by IdlingProcess, so it stays pending until the bomber
    /// next idles.
    /// </summary>
    public bool enemyMustRun;

     /// <summary>
     /// Awake runs after these defaults and overwrites walkSpeed with a random 0.8 to 1.2 and
     /// runSpeed with 6, so the speeds set here never reach gameplay.
     /// </summary>
     public SquareHeadBomber()
     {
        currentAction = IdlingProcess;
        nextAction = IdlingProcess;
        actionTime = 5f;
        patrolAutoSearch = true;
        enemies = 8448;
        completelyCalm = true;
        completeTurnTime = 1f;
        turnToPathSpeed = 10f;
        damage = 5;
        level = 512;
        viewDistance = 20;
        explosionRadius = 5f;
        layer = 6400;
        explosionFalloff = 1.5f;
        runSpeed = 4f;
        walkSpeed = 1f;
       }

    /// <summary>
    /// SetPatrolPoints measures distances from thisTransform, so it has to run after the component
    /// lookups.
    /// </summary>
    public virtual void Awake()
    {
        explosionParticles = (GameObject)Resources.Load("Prefabs/Particles/BomberExplosion");
        lightObj = transform.Find("Light");
        thisAnimation = GetComponent<Animation>();
        thisTransform = GetComponent<Transform>();
        audioSrc = GetComponent<AudioSource>();
        mainDamageRec = GetComponent<MainDamageReciever>();
        lastActionTimer = new Timer();
        navAgent = GetComponent<NavMeshAgent>();
        blobShadow = transform.Find("metarig/BlobShadowProjector");
        path = new NavMeshPath();
        walkSpeed = Random.Range(0.8f, 1.2f);
        runSpeed = 6f;
        SetPatrolPoints();
    }

    public virtual void makeEnemyRun()
    {
        enemyMustRun = true;
    }

    public virtual void Start()
    {
        AssignAnimations();
        Idle();
    }

    public virtual void Update()
    {
        if (!mainDamageRec.dead)
        {
            currentAction();
        }
        // Runs whether or not the bomber is dead, so locomotion blending keeps following the
        // agent's velocity.
        WalkAnimationController();
    }

    /// <summary>
    /// Each clip is stored under its own name on its own layer. Death (10), hit (6) and sound
    /// reaction (4) therefore override walk, run and idle when cross-faded. For turns,
    /// completeTurnTime ends up as the length of the last clip in the array, and keeps its earlier
    /// value if the array is empty.
    /// </summary>
    public virtual void AssignAnimations()
    {
        spine = transform.Find("metarig/hips/spine");
        thisAnimation.AddClip(walkAnimation, walkAnimation.name);
        thisAnimation[walkAnimation.name].layer = 1;
        thisAnimation.AddClip(runAnimation, runAnimation.name);
        thisAnimation[runAnimation.name].layer = 2;
        thisAnimation.AddClip(meeleeDeath, meeleeDeath.name);
        thisAnimation[meeleeDeath.name].layer = 10;
        thisAnimation.AddClip(stayAnimation, stayAnimation.name);
        thisAnimation[stayAnimation.name].layer = 0;
        thisAnimation.AddClip(soundReaction, soundReaction.name);
        thisAnimation[soundReaction.name].layer = 4;
        thisAnimation.AddClip(hit, hit.name);
        thisAnimation[hit.name].layer = 6;
        for (int t = 0; t < turns.Length; t++)
        {
            thisAnimation.AddClip(turns[t], turns[t].name);
            thisAnimation[turns[t].name].layer = 0;
            completeTurnTime = thisAnimation[turns[t].name].length;
        }
    }

    /// <summary>
    /// Used as currentAction to freeze the state machine while dying or dead.
    /// </summary>
    public virtual void Wait()
    {
    }

    /// <summary>
    /// Re-enables and clears the agent, restarts the timer and picks 2 to 5 seconds of idling
    /// before IdlingProcess starts a patrol walk.
    /// </summary>
    public virtual void Idle()
    {
        completelyCalm = true;
        navAgent.enabled = true;
        navAgent.ResetPath();
        navAgent.Resume();
        thisAnimation.CrossFade(stayAnimation.name, 0.5f);
        lastActionTimer.Reset();
        SetRandomActionTime(2f, 5f);
        currentAction = IdlingProcess;
        navAgent.speed = walkSpeed;
    }

    public virtual void IdlingProcess()
    {
        // A forced run targets the Player's current position. FoundEnemy still runs in the same
        // frame, and if it succeeds it restarts the pursuit toward the enemy it found.
        if (enemyMustRun)
        {
            enemyMustRun = false;
            targetObject = GameObject.Find("Player").transform;
            destinationPosition = targetObject.position;
            StartPursuit();
        }
        if (FoundEnemy())
        {
            StartPursuit();
        }
        else if (lastActionTimer.Seconds() > actionTime)
        {
            WalkAround();
        }
    }

    /// <summary>
    /// If no patrol group is set yet, the nearest one is chosen first.
    /// </summary>
    public virtual void WalkAround()
    {
        if (!patrolPoints)
        {
            SetPatrolPoints();
        }
        lastActionTimer.Reset();
        navAgent.enabled = true;
        // Integer Random.Range excludes its upper bound, so any child index from 0 to childCount -
        // 1 can be picked.
        targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
        destinationPosition = targetObject.position;
        SetTurningData();
        // TurningToPath resets the timer again when the turn ends, so the 4 to 6 second walk is
        // counted from the start of movement, not from the start of the turn.
        currentAction = TurningToPath;
        nextAction = WalkAroundProcess;
        SetRandomActionTime(4f, 6f);
    }

    public virtual void WalkAroundProcess()
    {
        if (FoundEnemy())
        {
            StartPursuit();
        }
        else if (lastActionTimer.Seconds() > actionTime)
        {
            Idle();
        }
    }

    /// <summary>
    /// Sound from its own transform is ignored, which includes its own LoudSphere. Only a calm
    /// bomber reacts, and only to a panicForce of at least 1.
    /// </summary>
    public virtual void HearSound(SoundParemeters sound)
    {
        if (mainDamageRec.dead)
        {
            return;
        }
        if (sound.source != thisTransform && completelyCalm && sound.panicForce >= 1)
        {
            GetConfused();
        }
    }

    /// <summary>
    /// Once the reaction clip has played, Confusion starts a pursuit toward whatever
    /// destinationPosition currently holds, which may be a patrol point or the last target seen.
    /// </summary>
    public virtual void GetConfused()
    {
        completelyCalm = false;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        thisAnimation.CrossFade(soundReaction.name, 0.1f);
        lastActionTimer.Reset();
        currentAction = Confusion;
        audioSrc.PlayOneShot(reactionSounds[Random.Range(0, reactionSounds.Length)]);
    }

    public virtual void Confusion()
    {
        if (lastActionTimer.Seconds() > soundReaction.length)
        {
            StartPursuit();
        }
    }

    /// <summary>
    /// Runs the melee death as a coroutine so it can wait partway through the death clip.
    /// </summary>
    public virtual void BackStab(Transform shooter)
    {
        StartCoroutine(FrontStab(shooter));
    }

    /// <summary>
    /// Does nothing if already dead. Otherwise it freezes the state machine and disables the agent.
    /// At 70% of the death clip it stops all animations, kills and bleeds through the damage
    /// receiver, and blends the death clip toward zero weight over 0.2 seconds.
    /// </summary>
    public virtual IEnumerator FrontStab(Transform shooter)
    {
        if (!mainDamageRec.dead)
        {
            currentAction = Wait;
            if (navAgent.enabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            thisAnimation.CrossFade(meeleeDeath.name);
            yield return new WaitForSeconds(thisAnimation[meeleeDeath.name].length * 0.7f);
            thisAnimation.Stop();
            mainDamageRec.Kill();
            mainDamageRec.GenerateBlood();
            thisAnimation.Blend(meeleeDeath.name, 0f, 0.2f);
        }
    }

    /// <summary>
    /// Interrupts any state with the hit clip and a random hit sound. GettingHit resumes the chase
    /// once the clip's length has passed.
    /// </summary>
    public virtual void GetHit(Transform shooter)
    {
        if (mainDamageRec.dead)
        {
            return;
        }
        lastActionTimer.Reset();
        currentAction = GettingHit;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        thisAnimation.CrossFade(hit.name, 0.05f);
        audioSrc.PlayOneShot(getHitSounds[Random.Range(0, getHitSounds.Length)]);
    }

    public virtual void GettingHit()
    {
        if (lastActionTimer.Seconds() > hit.length)
        {
            StartPursuit();
        }
    }

    /// <summary>
    /// The timer is not reset here, so the 5 to 10 second pursuit window counts from the last
    /// reset. For example, a hit at t = 0 with a 0.5 second hit clip and actionTime 7 gives about
    /// 6.5 seconds of running before Pursuiting idles.
    /// </summary>
    public virtual void StartPursuit()
    {
        if (navAgent.enabled)
        {
            navAgent.Resume();
        }
        navAgent.speed = runSpeed;
        SetRandomActionTime(5f, 10f);
        Navigate(destinationPosition);
        currentAction = Pursuiting;
    }

    /// <summary>
    /// Retargets the agent on each frame the target is still found, without changing speed or the
    /// pursuit deadline.
    /// </summary>
    public virtual void ContinuePursuit()
    {
        if (navAgent.enabled)
        {
            navAgent.Resume();
        }
        Navigate(destinationPosition);
        currentAction = Pursuiting;
    }

    /// <summary>
    /// The deadline is checked first, so after actionTime the bomber idles even with a target close
    /// by. If FoundEnemyToPursuit finds nothing, the agent keeps heading to its last destination.
    /// </summary>
    public virtual void Pursuiting()
    {
        if (lastActionTimer.Seconds() > actionTime)
        {
            Idle();
        }
        else if (FoundEnemyToPursuit())
        {
            // Within 2 units the bomber explodes; Explode itself makes sure that happens once a life.
            if (AIHelper.ArrivedAtPosition(thisTransform.position, targetObject.position, 2))
            {
                MakeSimpleAttack();
            }
            else
            {
                ContinuePursuit();
            }
        }
    }

    /// <summary>
    /// Stops the agent first so the bomber stands still when it detonates.
    /// </summary>
    public virtual void MakeSimpleAttack()
    {
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        Explode();
    }

    /// <summary>
    /// Sends GetDamage only when the target is closer than 2 units, aimed 1.5 units above the
    /// target's position.
    /// </summary>
    public virtual void HurtTarget()
    {
        if (Vector3.Distance(thisTransform.position, targetObject.position) < 2)
        {
            DamageParams damageParams = new DamageParams(thisTransform, targetObject.position + new Vector3(0f, 1.5f, 0f), 50, damage);
            targetObject.SendMessage("GetDamage", damageParams);
        }
    }

    public virtual void Navigate(Vector3 pos)
    {
        // Skipped while the agent is disabled, as it is after death.
        if (navAgent.enabled)
        {
            navAgent.SetDestination(pos);
        }
    }

    public virtual void SetTurningData()
    {
        navAgent.ResetPath();
        // An area mask of -1 includes every NavMesh area. The computed path is kept in path for
        // TurningToPath to apply.
        bool pathFound = NavMesh.CalculatePath(thisTransform.position, destinationPosition, -1, path);
        if (pathFound)
        {
            // corners[0] is the starting point, so corners[1] is the first waypoint to face.
            if (path.corners.Length > 1)
            {
                nextPoint = path.corners[1];
            }
            else
            {
                nextPoint = path.corners[0];
                Debug.LogWarning(name + " path is too short");
            }
        }
        else
        {
            nextPoint = destinationPosition;
            Debug.LogWarning(name + " can't calculate the path from this position");
        }
        lastActionTimer.Reset();
        float forwardAngle = GetYAngle(thisTransform.forward, nextPoint - thisTransform.position);
        float rightAngle = GetYAngle(thisTransform.right, nextPoint - thisTransform.position);
        // Below 20 degrees no turn clip plays, and only TurnedToPath's rotation turns the body.
        if (forwardAngle > 20)
        {
            // Both angles are unsigned, so the angle to the right vector gives the side: under 90
            // means the waypoint is to the right, which plays turns[1].
            if (rightAngle < 90)
            {
                thisAnimation.CrossFade(turns[1].name, 0.2f);
            }
            else
            {
                thisAnimation.CrossFade(turns[0].name, 0.2f);
            }
        }
        // The turn time is proportional to the angle. For example, 90 degrees with a 1 second turn
        // clip gives 0.5 seconds. A zero angle gives zero, and TurnedToPath then finishes on its
        // first call.
        turnToPathSpeed = forwardAngle / 180 * completeTurnTime;
        lastRotation = thisTransform.rotation;
    }

    /// <summary>
    /// Projects both vectors onto the XZ plane so only heading counts, giving an unsigned angle
    /// from 0 to 180.
    /// </summary>
    public virtual float GetYAngle(Vector3 from, Vector3 to)
    {
        Vector3 flatFrom = new Vector3(from.x, 0f, from.z);
        Vector3 flatTo = new Vector3(to.x, 0f, to.z);
        return Vector3.Angle(flatFrom, flatTo);
    }

    /// <summary>
    /// Applies the path computed in SetTurningData instead of recalculating it, restarts the timer
    /// for the next state and hands over to nextAction.
    /// </summary>
    public virtual void TurningToPath()
    {
        if (TurnedToPath())
        {
            navAgent.SetPath(path);
            lastActionTimer.Reset();
            currentAction = nextAction;
        }
    }

    /// <summary>
    /// The elapsed check comes first, which also prevents dividing by a zero turn time.
    /// </summary>
    public virtual bool TurnedToPath()
    {
        if (lastActionTimer.Seconds() >= turnToPathSpeed)
        {
            return true;
        }
        lookRot.SetLookRotation(nextPoint - thisTransform.position);
        // Slerps from the rotation stored at turn start by the fraction of the turn that has
        // passed, e.g. 0.25 of a 0.5 second turn gives halfway.
        lookRot = Quaternion.Slerp(lastRotation, lookRot, lastActionTimer.Seconds() / turnToPathSpeed);
        float yAngle = lookRot.eulerAngles.y;
        Quaternion rotation = thisTransform.rotation;
        Vector3 euler = rotation.eulerAngles;
        // Only the yaw is copied back, leaving pitch and roll unchanged.
        euler.y = yAngle;
        rotation.eulerAngles = euler;
        thisTransform.rotation = rotation;
        return false;
    }

    public virtual void SetRandomActionTime(float from, float to)
    {
        actionTime = Random.Range(from, to);
    }

    /// <summary>
    /// Above walkSpeed + 0.1 the run clip gets weight and playback speed of speed / runSpeed, e.g.
    /// 3 units/s at runSpeed 6 gives 0.5. Between 0.1 and that threshold, walk plays at full weight
    /// with its speed scaled by 1.5, and run fades out. Otherwise both fade out.
    /// </summary>
    public virtual void WalkAnimationController()
    {
        horizontalVelocity = navAgent.velocity;
        float forwardAngle = Vector3.Angle(horizontalVelocity, thisTransform.forward);
        float rightAngle = Vector3.Angle(horizontalVelocity, thisTransform.right);
        if (horizontalVelocity.magnitude > walkSpeed + 0.1f)
        {
            thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed;
            thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * (1 / runSpeed), 0.2f);
        }
        else if (horizontalVelocity.magnitude > 0.1f)
        {
            thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f;
            thisAnimation.Blend(walkAnimation.name, 1f, 0.5f);
            thisAnimation.Blend(runAnimation.name, 0f, 0.2f);
        }
        else
        {
            thisAnimation.Blend(runAnimation.name, 0f, 0.2f);
            thisAnimation.Blend(walkAnimation.name, 0f, 0.4f);
        }
    }

    /// <summary>
    /// Uses a fixed 15 unit radius and the bomber's own tag rather than viewDistance. On success it
    /// replaces the target and the destination.
    /// </summary>
    public virtual bool FoundEnemyToPursuit()
    {
        if (AIHelper.FindRandomEnemyInRadius(thisTransform, 15, enemies, tag))
        {
            targetObject = AIHelper.enemy;
            destinationPosition = targetObject.position;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces any playing sound with a death sound, freezes the state machine, disables the
    /// agent, hides the shadow and emits a 4 unit sound to listeners. MainRevive picks the cleared
    /// patrol group again.
    /// </summary>
    public virtual void KillMain()
    {
        if (!mainDamageRec.dead)
        {
            audioSrc.Stop();
            audioSrc.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
            currentAction = Wait;
            navAgent.enabled = false;
            blobShadow.gameObject.SetActive(false);
            LoudSphere(4f);
            patrolPoints = null;
        }
    }

    /// <summary>
    /// Re-adds the clips, revives the damage receiver, picks the nearest patrol group and a random
    /// point in it, shows the shadow again and allows another explosion before idling.
    /// </summary>
    public virtual void MainRevive()
    {
        AssignAnimations();
        mainDamageRec.Revive();
        SetPatrolPoints();
        targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
        blobShadow.gameObject.SetActive(true);
        alreadyExplode = false;
        Idle();
    }

    /// <summary>
    /// Calls HearSound on each collider on the hearing mask within loudRadius. Colliders without
    /// that method are skipped without error.
    /// </summary>
    public virtual void LoudSphere(float loudRadius)
    {
        SoundParemeters soundParams = new SoundParemeters(thisTransform, 1);
        int hearingMask = 8192;
        Collider[] listeners = Physics.OverlapSphere(thisTransform.position, loudRadius, hearingMask);
        foreach (Collider listener in listeners)
        {
            listener.SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Eases the yaw toward the target at a frame-rate-scaled factor of 5 per second. It returns
    /// false in every case.
    /// </summary>
    public virtual bool RotateToTarget()
    {
        if (targetObject)
        {
            Quaternion targetRotation = default(Quaternion);
            targetRotation.SetLookRotation(targetObject.position - thisTransform.position);
            targetRotation = Quaternion.Slerp(thisTransform.rotation, targetRotation, Time.deltaTime * 5);
            float yAngle = targetRotation.eulerAngles.y;
            Quaternion rotation = thisTransform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.y = yAngle;
            rotation.eulerAngles = euler;
            thisTransform.rotation = rotation;
        }
        return false;
    }

    /// <summary>
    /// Chooses the child of the level's patrol root closest to the bomber. Ties keep the earlier
    /// child because the comparison is strict. With no children it logs a warning and leaves
    /// patrolPoints as it was.
    /// </summary>
    public virtual void SetPatrolPoints()
    {
        Transform allPoints = LevelControl.currentPatrolPoints.transform;
        if (allPoints.childCount == 0)
        {
            Debug.LogWarning("Patrol points have no childs");
            return;
        }
        Transform nearest = allPoints.GetChild(0);
        for (int i = 0; i < allPoints.childCount; i++)
        {
            float nearestDistance = Vector3.Distance(thisTransform.position, nearest.position);
            float distance = Vector3.Distance(thisTransform.position, allPoints.GetChild(i).position);
            if (distance < nearestDistance)
            {
                nearest = allPoints.GetChild(i);
            }
        }
        patrolPoints = nearest.gameObject;
    }

    /// <summary>
    /// Passes viewDistance, 90 and the Swat tag to the search. On success it records the found
    /// enemy as target and destination.
    /// </summary>
    public virtual bool FoundEnemy()
    {
        if (AIHelper.FoundEnemy(thisTransform, viewDistance, 90, enemies, "Swat"))
        {
            targetObject = AIHelper.enemy;
            destinationPosition = targetObject.position;
            return true;
        }
        return false;
    }

    public virtual void Explode()
    {
        if (alreadyExplode)
            return;
        // LightOff turns the light back off 0.1 seconds later. Listeners within 5 units are
        // alerted, and the particles are destroyed after 2 seconds.
        lightObj.gameObject.SetActive(true);
        Invoke("LightOff", 0.1f);
        LoudSphere(5f);
        GameObject particles = Instantiate(explosionParticles, transform.position, Quaternion.identity);
        Destroy(particles, 2f);
        Collider[] victims = Physics.OverlapSphere(transform.position, explosionRadius, layer);
        float distance;
        foreach (Collider victim in victims)
        {
            distance = Vector3.Distance(victim.transform.position, transform.position);
            // Force and damage shrink with distance. At 2 units the force is 10 / 2 = 5 and the
            // damage is 120 / (2 * 1.5) = 40.
            victim.SendMessage("GetDamage", new DamageParams(transform, victim.transform.position, 10 / distance, 120 / (distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver);
        }
        alreadyExplode = true;
    }

    /// <summary>
    /// Explode calls this by name through Invoke, so renaming it would break the light flash.
    /// </summary>
    public virtual void LightOff()
    {
        lightObj.gameObject.SetActive(false);
    }

    public virtual void Main()
    {
    }
}

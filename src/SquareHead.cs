/*
 * Runs a melee enemy as a state machine. Each frame, Update calls the currentAction delegate and
 * then blends walk and run clips from the nav agent's velocity. Idle waits, WalkAround turns in
 * place toward a random patrol point and then walks, and the walk returns to Idle. A loud sound or
 * a hit leads to Confusion or GettingHit, then pursuit, then attacks that lead back to pursuit.
 * The states share lastActionTimer: each resets it on entry and compares it with actionTime or a
 * clip length. Awake must run before Start, because AssignAnimations and Idle use the components
 * it gathers.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SquareHead : ProtoEnemy
{

    public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] stayAnimations;
    public AnimationClip[] soundReactions;
    public AnimationClip[] attacks;
	public AnimationClip[] hits;
	public AnimationClip[] turns;
	public AnimationClip frontmeeleeDeath;
	public AnimationClip backmeeleeDeath;
    //Looking
    [System.NonSerialized]
    public Transform spine;
    [HideInInspector]
	public Transform blobShadow;
    [System.NonSerialized]
    public Animation thisAnimation;
    [System.NonSerialized]
    public Timer lastActionTimer;
	/// <summary>
	/// Delegate that Update calls every frame; each state method moves the machine by replacing it.
	/// nextAction is the state TurningToPath switches to once the turn ends.
	/// </summary>
	public System.Action   currentAction;
	public System.Action   nextAction;
    [System.NonSerialized]
    public float actionTime = 5;
    [System.NonSerialized]
    public bool patrolAutoSearch = true;

    //AI részek
    [System.NonSerialized]
    public GameObject patrolPoints;
    [System.NonSerialized]
    public Transform targetObject;
    [HideInInspector]
	public int enemies = 8448;
    [HideInInspector]
    public bool completelyCalm = true;
    //movement
    [System.NonSerialized]
    public UnityEngine.NavMeshAgent navAgent;
    [System.NonSerialized]
    public UnityEngine.NavMeshPath path; 
    [System.NonSerialized]
    public Vector3 nextPoint;
    [System.NonSerialized]
    public Vector3 destinationPosition;
    //turning
    [System.NonSerialized]
    public Quaternion lastRotation;
    [System.NonSerialized]
    public float completeTurnTime = 1;
    [System.NonSerialized]
    public float turnToPathSpeed = 10;
    [System.NonSerialized]
    public Quaternion lookRot;
    //Melee
    [HideInInspector]
    public bool damageDone;
    [System.NonSerialized]
    public int damage = 5;
    [System.NonSerialized]
    public float runSpeed = 4;
    [System.NonSerialized]
    public float walkSpeed = 1;
    //determines the forward/backwards and the left/right rotation(turn) as a vector
    [System.NonSerialized]
    public Vector3 horizontalVelocity;

    public MainDamageReciever           mainDamageRec;
    public AudioSource                  audioSrc;
    public AudioClip[]                  reactionSounds;
    public AudioClip[]                  getHitSounds;
    public AudioClip[]                  deathSounds;
    public AudioClip[]                  attackSounds;
    public AudioClip[]                  hitSounds;
    public AnimationClip                playerBackStabAni;
    public AnimationClip                playerFrontStabAni;

    /// <summary>
    /// Gives Update a valid delegate to call even before Start runs Idle.
    /// </summary>
    public SquareHead()
    {
        currentAction = this.IdlingProcess;
        nextAction = this.IdlingProcess;
    }

    public override void Awake()
    {
        thisAnimation = GetComponent<Animation>();
        audioSrc = GetComponent<AudioSource>();
        mainDamageRec = GetComponent<MainDamageReciever>();
        lastActionTimer = new Timer();
        navAgent = GetComponent<UnityEngine.NavMeshAgent>();
        blobShadow = transform.Find("metarig/BlobShadowProjector");
        path = new UnityEngine.NavMeshPath();
        // Needs LevelControl.currentPatrolPoints to be set. The random speeds give each instance
        // its own pace, with walking in 0.8 to 1.2 and running in 3.4 to 4.5.
        SetPatrolPoints();
        walkSpeed = Random.Range(0.8f, 1.2f);
        runSpeed = Random.Range(3.4f, 4.5f);
    }

    public override void Start()
    {
		// Clips must be registered before Idle cross-fades to one of them by name.
		AssignAnimations();
        Idle();//def run state
	}

    public override void Update()
    {

        // The state logic runs first, so the animation blend sees this frame's agent changes.
        currentAction();
        WalkAnimationController();

    }

    /// <summary>
    /// Puts each clip group on its own layer, and higher layers take weight over lower ones. Death
    /// clips on layer 10 override everything, and hits on 6 override attacks on 5. Stay and turn
    /// clips share layer 0.
    /// </summary>
    public override void AssignAnimations(){

        spine = transform.Find("metarig/hips/spine");

        thisAnimation.AddClip(walkAnimation, walkAnimation.name);
        thisAnimation[walkAnimation.name].layer = 1;
        thisAnimation.AddClip(runAnimation, runAnimation.name);
        thisAnimation[runAnimation.name].layer = 2;

        thisAnimation.AddClip(frontmeeleeDeath, frontmeeleeDeath.name);
        thisAnimation[frontmeeleeDeath.name].layer = 10;
        thisAnimation.AddClip(backmeeleeDeath, backmeeleeDeath.name);
        thisAnimation[backmeeleeDeath.name].layer = 10;

        for (int i = 0; i < stayAnimations.Length; i++)
        {
            thisAnimation.AddClip(stayAnimations[i], stayAnimations[i].name);
            thisAnimation[stayAnimations[i].name].layer = 0;
        }

        for (int i = 0; i < soundReactions.Length; i++)
        {
            thisAnimation.AddClip(soundReactions[i], soundReactions[i].name);
            thisAnimation[soundReactions[i].name].layer = 4;
        }

        for (int i = 0; i < attacks.Length; i++)
        {
            thisAnimation.AddClip(attacks[i], attacks[i].name);
            thisAnimation[attacks[i].name].layer = 5;
        }

        for (int i = 0; i < hits.Length; i++)
        {
            thisAnimation.AddClip(hits[i], hits[i].name);
            thisAnimation[hits[i].name].layer = 6;
        }

        for (int i = 0; i < turns.Length; i++)
        {
            thisAnimation.AddClip(turns[i], turns[i].name);
            thisAnimation[turns[i].name].layer = 0;
            // This value is overwritten on each pass, so the length of the final entry in turns is
            // the one kept.
            completeTurnTime = thisAnimation[turns[i].name].length;
        }
	}

    public override void Wait()
    {

    }

    public override void Idle()
    {

        completelyCalm = true;
        // Holds the inactive tag until StartPursuit switches to the active one.
        SwitchTag(false);
        navAgent.enabled = true;
        navAgent.ResetPath();
        // The integer Random.Range excludes its upper bound, so three clips give indexes 0 to 2.
        // An empty array would throw here.
        thisAnimation.CrossFade(stayAnimations[Random.Range(0, stayAnimations.Length)].name, 0.5f);
        lastActionTimer.Reset();
        // Idling lasts 2 to 5 seconds before IdlingProcess calls WalkAround.
        SetRandomActionTime(2,5);

        currentAction = this.IdlingProcess;
        navAgent.speed = walkSpeed;

    }

    public override void IdlingProcess()
    {
        if (lastActionTimer.Seconds() > actionTime)
        {
            WalkAround();
        }

    }

    public override void WalkAround()
    {

        lastActionTimer.Reset();
        navAgent.enabled = true;

        // Picks a waypoint from the group chosen by SetPatrolPoints; if patrolPoints is null this
        // throws.
        targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));

        destinationPosition = targetObject.position;
        SetTurningData();

        // The agent gets no path here. It starts moving only when TurningToPath finishes the turn
        // and calls SetPath.
        currentAction = this.TurningToPath;
        nextAction = this.WalkAroundProcess;
        // TurningToPath resets the timer when the turn ends, so the 4 to 6 seconds count the walk
        // alone.
        SetRandomActionTime(4,6);
        
    }

    public override void WalkAroundProcess()
    {

        if (lastActionTimer.Seconds() > actionTime)
        {
            Idle();
        }

    }

    public override void HearSound(SoundParemeters sound)
    {
        if (mainDamageRec.dead)
        {
            return;
        }

        // Ignores sounds this object made itself through LoudSphere, and any sound heard while it
        // is already disturbed.
        if (sound.source != transform && completelyCalm)
        {

            if (sound.panicForce >= 1)
            {
                GetConfused();
            }

        }
    }

    /// <summary>
    /// The body has no yield, so it runs in full as soon as it is called, even without
    /// StartCoroutine, and then returns an empty enumerator.
    /// </summary>
    public override IEnumerator GetConfused(){

        completelyCalm = false;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        thisAnimation.CrossFade(soundReactions[Random.Range(0, soundReactions.Length)].name, 0.1f);
        lastActionTimer.Reset();
        currentAction = Confusion;
        audioSrc.PlayOneShot(reactionSounds[Random.Range(0, reactionSounds.Length)]);
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public override void Confusion()
    {

        // Always waits for the length of the first reaction clip, whichever clip is actually
        // playing.
        if (lastActionTimer.Seconds() > thisAnimation[soundReactions[0].name].length)
        {
            StartPursuit();
        }
        
    }

    /// <summary>
    /// This is an iterator, so nothing happens until it is started as a coroutine. It waits 70% of
    /// the death clip, for example 1.4 s of a 2 s clip, then kills the receiver, spawns blood, and
    /// fades the clip weight to 0 over 0.2 s.
    /// </summary>
    public override IEnumerator BackStab(Transform shooter)
    {

        if (!mainDamageRec.dead)
        {
            currentAction = Wait;
            if (navAgent.enabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            thisAnimation.CrossFade(backmeeleeDeath.name);

            yield return new WaitForSeconds(thisAnimation[backmeeleeDeath.name].length * 0.7f);
            thisAnimation.Stop();

            mainDamageRec.Kill();
            mainDamageRec.GenerateBlood();
            thisAnimation.Blend(backmeeleeDeath.name, 0, 0.2f);
        }
	}

    public override IEnumerator FrontStab(Transform shooter)
    {

        if (!mainDamageRec.dead)
        {
            currentAction = Wait;
            if (navAgent.enabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            thisAnimation.CrossFade(frontmeeleeDeath.name);

            yield return new WaitForSeconds(thisAnimation[frontmeeleeDeath.name].length * 0.7f);
            thisAnimation.Stop();

            mainDamageRec.Kill();
            mainDamageRec.GenerateBlood();
            thisAnimation.Blend(frontmeeleeDeath.name, 0, 0.2f);
        }
    }

    public override void GetHit(Transform shooter)
    {

        if (mainDamageRec.dead)
        {
            return;
        }

        // The timer is reset on every hit, so repeated hits less than 2 seconds apart play no
        // extra pain sound.
        if (lastActionTimer.Seconds() > 2)
        {
            audioSrc.PlayOneShot(getHitSounds[Random.Range(0, getHitSounds.Length)]);
        }

        lastActionTimer.Reset();
        currentAction = GettingHit;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        thisAnimation.CrossFade(hits[Random.Range(0, hits.Length)].name, 0.05f);
        
    }

    public override void GettingHit()
    {
        // Waits for the length of the first hit clip, whichever hit clip was chosen.
        if (lastActionTimer.Seconds() > thisAnimation[hits[0].name].length)
        {
            StartPursuit();
        }
    }

    public override void StartPursuit()
    {
        
        SwitchTag(true);

        if (navAgent.enabled)
        {
            navAgent.Resume();
        }

        navAgent.speed = runSpeed;
        // The timer is not reset here. The 5 to 10 second budget counts from the reset in
        // GetConfused, GetHit or the latest attack.
        SetRandomActionTime(5, 10);

        // If no enemy is found, the agent keeps no new destination, and Pursuiting falls back to
        // Idle once actionTime has passed.
        if(FoundEnemyToPursuit())
            Navigate(destinationPosition);

        currentAction = this.Pursuiting;
    }

    public override void ContinuePursuit()
	{

        if (navAgent.enabled)
        {
            navAgent.Resume();
        }

        Navigate (destinationPosition);
		currentAction = this.Pursuiting;
        
	}

    public override void Pursuiting()
    {

        // Searches every frame, so the target can change to another random enemy within range.
        if (lastActionTimer.Seconds() > actionTime)
        {
            Idle();
        }
        else if(FoundEnemyToPursuit())
        {
            // Attacks when within 1 unit of the target, and otherwise renews the destination
            // toward it.
            if (AIHelper.ArrivedAtPosition(transform.position, targetObject.position, 1))
            {
                MakeSimpleAttack();
            }
            else
            {
                ContinuePursuit();
            }
        }
        

    }

    public override void MakeSimpleAttack()
    {
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }


        damageDone = false;
        int attackNum = Random.Range(0, attacks.Length);


        audioSrc.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
        thisAnimation.CrossFade(attacks[attackNum].name, 0.2f);
        
        currentAction = this.MakingSimpleAttack;
        lastActionTimer.Reset();
    }

    public override void MakingSimpleAttack()
    {
        RotateToTarget();

        // Damage is applied once, at half the first attack clip's length, for example 0.6 s of a
        // 1.2 s clip. Pursuit resumes after the full length, even if a different attack clip is
        // playing.
        if (!damageDone && lastActionTimer.Seconds() > attacks[0].length * 0.5f)
        {
            HurtTarget();
            damageDone = true;
        }
        else
        {
            if (lastActionTimer.Seconds() > attacks[0].length)
            {
                ContinuePursuit();
            }
        }
    }

    public override void HurtTarget()
    {

        // The hit lands only if the target is still within 2 units at that moment. The hit point
        // is 1.5 units above the target's position.
        if (Vector3.Distance(transform.position, targetObject.position) < 2)
        {
            audioSrc.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)]);
            DamageParams damageParams = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
            targetObject.SendMessage("GetDamage", damageParams);
        }
    }

    public override void Navigate(Vector3 pos)
    {
        if (navAgent.enabled)
        {
            navAgent.SetDestination(pos);
        }
    }

    public override void SetTurningData()
    {
        navAgent.ResetPath();

        // Fills the shared path object, which TurningToPath later hands to the agent with SetPath.
        bool havePath = UnityEngine.NavMesh.CalculatePath(transform.position, destinationPosition, UnityEngine.NavMesh.AllAreas, path);

        if (havePath)
        {
            // corners[0] is the start position, so corners[1] is the first real waypoint to face.
            if (path.corners.Length > 1)
            {
                nextPoint = path.corners[1];
            }
            else
            {
                nextPoint = path.corners[0];
                Debug.LogWarning(this.name + " path is too short");
            }
        }
        else
        {
            nextPoint = destinationPosition;
            Debug.LogWarning(this.name + " can't calculate the path from this position");
        }

        lastActionTimer.Reset();

        // yAngle is the flat angle, from 0 to 180, between facing and the next point. A
        // right-vector angle below 90 means the point lies to the right, which plays turns[1].
        // Turns of 20 degrees or less play no clip.
        float yAngle = GetYAngle(transform.forward, nextPoint - transform.position);
        float yDegreeNext = GetYAngle(transform.right, nextPoint - transform.position);

        if (yAngle > 20)
        {
            if (yDegreeNext < 90)
            {
                thisAnimation.CrossFade(turns[1].name, 0.2f);
            }
            else
            {
                thisAnimation.CrossFade(turns[0].name, 0.2f);
            }
        }

        // For example, 90 degrees with a 1.2 s turn clip gives 0.6 s. An angle of 0 gives 0, so
        // TurnedToPath finishes at once.
        turnToPathSpeed = yAngle / 180 * completeTurnTime;

        // Start rotation for the slerp in TurnedToPath.
        lastRotation = transform.rotation;
    }

    public override float GetYAngle(Vector3 from, Vector3 to)
    {

        // Dropping y means height differences do not count toward the angle.
        Vector3 fromXZ = new Vector3(from.x, 0, from.z);
        Vector3 toXZ = new Vector3(to.x, 0, to.z);

        return Vector3.Angle(fromXZ, toXZ);
    }

    public override void TurningToPath()
    {

        if (TurnedToPath())
        {
            navAgent.SetPath(path);
            lastActionTimer.Reset();
            // The timer was reset just above, so nextAction times itself from the end of the turn.
            currentAction = nextAction;
        }
           
    }

    public override bool TurnedToPath()
    {
        if (lastActionTimer.Seconds() < turnToPathSpeed)
        {
            lookRot.SetLookRotation(nextPoint - transform.position);
            // The slerp fraction is elapsed time over duration. Only the resulting yaw is applied,
            // and the current pitch and roll are kept.
            lookRot = Quaternion.Slerp(lastRotation, lookRot, lastActionTimer.Seconds() / turnToPathSpeed);

            var currentY = lookRot.eulerAngles.y;
            //az oldalt nezve
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, currentY, transform.rotation.eulerAngles.z);
            return false;
        }
        else
        {
            return true;
        }
    }

    public override void SetRandomActionTime(float from, float to)
    {
        actionTime = Random.Range(from, to);
    }

    public override void WalkAnimationController()
    {
        horizontalVelocity = navAgent.velocity; // walking speed - no y movement!
        float forwardAngle = Vector3.Angle(horizontalVelocity, transform.forward);
        float rightAngle = Vector3.Angle(horizontalVelocity, transform.right);

        // Above walkSpeed plus 0.1, the run clip gets weight and playback rate of speed over
        // runSpeed; 3 over 4 gives 0.75. Between 0.1 and that, walk plays at speed over walkSpeed
        // times 1.5, and the run clip fades out. Below 0.1, both fade out.
        if (horizontalVelocity.magnitude > walkSpeed + 0.1f)
        {

            thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed;
            thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * (1/ runSpeed), 0.2f);
        }

        else if (horizontalVelocity.magnitude > 0.1f)
        {

            thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f;
            thisAnimation.Blend(walkAnimation.name, 1, 0.5f);
            thisAnimation.Blend(runAnimation.name, 0, 0.2f);

        }

        else
        {
            thisAnimation.Blend(runAnimation.name, 0, 0.2f);
            thisAnimation.Blend(walkAnimation.name, 0, 0.4f);

        }
    }

    public override bool FoundEnemyToPursuit()
    {
        // Searches a radius of 15 and passes the current tag. AIHelper.enemy is read only after a
        // successful search.
        if (AIHelper.FindRandomEnemyInRadius(transform, 15, enemies, tag))
        {
            targetObject = AIHelper.enemy;
            destinationPosition = targetObject.position;
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void KillMain(){
		if(!mainDamageRec.dead){

            audioSrc.Stop();
            audioSrc.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);

            currentAction = Wait;
            navAgent.enabled = false;
            CancelInvoke();
            blobShadow.gameObject.SetActive(false);
            LoudSphere(4);
            // Sets the inactive tag directly, since no later Idle call will.
            this.tag = "EveryonesEnemyInactive";
        }
	}

	public override void MainRevive(){
        AssignAnimations();
		mainDamageRec.Revive();
		
        // Only targetObject is set here; WalkAround sets destinationPosition later from a fresh
        // pick.
        targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
        blobShadow.gameObject.SetActive(true);
        Idle();

    }

    public override void LoudSphere(float loudRadius)
    {
        SoundParemeters soundParams = new SoundParemeters(transform, 1);

        // A mask with only layer 13, so OverlapSphere returns only colliders on that layer within
        // the radius.
        int hearingLayer = 1 << 13;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, loudRadius, hearingLayer);
        for (int i = 0, length = hitColliders.Length; i < length; i++)
        {
            Collider c = hitColliders[i];
            // DontRequireReceiver keeps colliders without a HearSound method from raising an
            // error.
            c.SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void SwitchTag(bool stance)
    {
        if (stance)
        {
            this.tag = "EveryonesEnemy";
        }
        else
        {
            this.tag = "EveryonesEnemyInactive";
        }
    }

    public override bool RotateToTarget()
    {
        
        if (targetObject)
        {
            // This local hides the lookRot field. A slerp factor of deltaTime times 5 eases the
            // turn, about 8% per frame at 60 fps. The method returns false in every case.
            Quaternion lookRot = new Quaternion();
            lookRot.SetLookRotation(targetObject.position - transform.position);
            lookRot = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 5);

            var currentY = lookRot.eulerAngles.y;
            //az oldalt nezve
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, currentY, transform.rotation.eulerAngles.z);
        }

        return false;
    }

    public override void SetPatrolPoints()
    {
        // Picks the child of the level's patrol root nearest to this enemy. That child is a group
        // whose own children are the waypoints WalkAround chooses from. With no children,
        // patrolPoints keeps its previous value.
        Transform parent = LevelControl.currentPatrolPoints.transform;

        if (parent.childCount == 0)
        {

            Debug.LogWarning("Patrol points have no childs");

        }
        else
        {

            Transform actualClosest = parent.GetChild(0);

            for (int i = 0; i < parent.childCount; i++)
            {

                float actualDist = Vector3.Distance(transform.position, actualClosest.position);
                float enemyToPointDist = Vector3.Distance(transform.position, parent.GetChild(i).position);

                if (enemyToPointDist < actualDist)
                {
                    actualClosest = parent.GetChild(i);
                }

            }

            patrolPoints = actualClosest.gameObject;
        }
    }

    /// <summary>
    /// Clip for the player's side of the stab, paired with this enemy's own BackStab and FrontStab
    /// deaths.
    /// </summary>
    public override AnimationClip ReturnBackstabAnimation()
    {
        return playerBackStabAni;
    }

    public override AnimationClip ReturnFrontstabAnimation()
    {
        return playerFrontStabAni;
    }

}

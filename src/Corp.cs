/*
 * Drives a chainsaw boss through a cycle of timed phases: a fast chainsaw start, a chase, a slow
 * start in which it can be stabbed, and close attacks on the player. Each phase method stores the
 * next per-frame step in currentAction. Those steps compare lastMoveTimer with clip lengths or
 * chaseTime to decide when to move on. The stab phase uses a boss clip and a player clip picked
 * beforehand by ReturnBackstabAnimation, which also decides whether the stab is the lethal one.
 * During attacks the player's control, camera and position are overridden through
 * PlayerStateMachine, and the chainsaw sound and track scroll are switched at each phase change.
 */
using System;
using UnityEngine;

    [Serializable]
    public class Corp : ArenaBot
    {
        [Header("Corp Specials")]
        public AnimationClip fastChainsawStart;
        public AnimationClip slowChainsawStart;
        public TrackScroller chainsawTrack;
        public AnimationClip simpleHitAnimation;
        public AnimationClip killAnimation;
        /// <summary>
        /// Length of the boss clip for the current attack; MakingAttack restarts the cycle once
        /// lastMoveTimer passes it.
        /// </summary>
        public float animationTime;
        /// <summary>
        /// Transform the player is positioned against during an attack, through
        /// PlaceRelativeExternal.
        /// </summary>
        public Transform target;
        public AnimationClip corpStabbedAnimation;
        public AnimationClip corpKilledAnimation;
        /// <summary>
        /// Name of the boss stab clip chosen by ReturnBackstabAnimation; FrontStab, BackStab and
        /// StabbingState all read it, so that choice must be made before a stab starts.
        /// </summary>
        public string corpCurrentStabAnimation;
        /// <summary>
        /// Set only for the lethal stab and never cleared here; once true, StabbingState no longer
        /// hands control back to the chase.
        /// </summary>
        public bool deathStab;
        /// <summary>
        /// Seconds of chasing, counted from the end of a chainsaw start, before the boss drops into
        /// the slow start where it can be stabbed.
        /// </summary>
        public float chaseTime = 10f;

        [Header("Player Specials")]
        public PlayerDamageReciever playerDamRec;
        public PlayerStateMachine playerState;
        public AnimationClip playerGetHitAnimation;
        public AnimationClip playerGetKilledAnimation;
        public AnimationClip playerCurrentClip;
        /// <summary>
        /// Length of the player's forced clip; MakingAttack releases the player once this has
        /// elapsed.
        /// </summary>
        public float playerAnimationTime;
        public AnimationClip playerDoHitAnimation;
        public AnimationClip playerKillAnimation;
        public AnimationClip playerStabAnimation;
        
        [Header("Boss Settings")]
        public Sprite bossImage;
        public String bossNameCode;

        /// <summary>
        /// Visible only during the slow start, which is the same window in which the collider is
        /// enabled.
        /// </summary>
        public GameObject knifeIcon;
        public ParticleSystem blood;
        public VideoCutscene cutscene;
        public String currentMethod;

        [Header("Chainsaw Audio")]
        public AudioSource chAudio;
        public AudioClip chainsawStarter;
        public AudioClip chainsawWork;
        public AudioClip chainsawFullspeed;
        public AudioClip chainsawStop;

        public override void BloodyKill()
        {
        }

        public override void Start()
        { 
            setBotUp();
            playerDamRec = playerObject.gameObject.GetComponent<PlayerDamageReciever>();
            playerState = playerObject.gameObject.GetComponent<PlayerStateMachine>();

            // Begins the cycle at once; the collider stays off until StartChainsawSlow turns it
            // on.
            StartChainsawFast();

            thisCollider.enabled = false;

            // The key is replaced by its translated text, so after Start this field holds display
            // text rather than the key.
            bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
            LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);


        }

        public override void LegacyUpdate()
        {
            // Passes the remaining fraction of health, e.g. 750 of 1000 gives 0.75.
            LevelControl.gameGui.UpdateBossHealth(mainDamageRec.health/mainDamageRec.defaultHealth);
        }

        /// <summary>
        /// Registers every clip on the legacy Animation component and sets its layer. Higher layers
        /// take priority, so the chainsaw, hit and stab clips (layers 19 to 21) override walk and
        /// run (layers 1 and 2). Hit reactions on layer 40 are mixed on top additively. The base
        /// clips are checked for null, but the chainsaw, attack and stab clips are used unguarded
        /// and must be assigned.
        /// </summary>
        public override void AssignAnimations()
        {
            stabRotationTimer = new Timer();
            thisAnimation = GetComponent<Animation>();
            if (stayAnimation)
            {
                thisAnimation.AddClip(stayAnimation, stayAnimation.name);
                thisAnimation.CrossFade(stayAnimation.name);
            }

            if (walkAnimation)
            {
                thisAnimation.AddClip(walkAnimation, walkAnimation.name);
                thisAnimation[walkAnimation.name].layer = 2;

            }

            if (runAnimation)
            {
                thisAnimation.AddClip(runAnimation, runAnimation.name);
                thisAnimation[runAnimation.name].layer = 1;
            }

            if (frontStabAnimation)
            {
                thisAnimation.AddClip(frontStabAnimation, frontStabAnimation.name);
                thisAnimation[frontStabAnimation.name].layer = 20;
            }

            if (backStabAnimation)
            {
                thisAnimation.AddClip(backStabAnimation, backStabAnimation.name);
                thisAnimation[backStabAnimation.name].layer = 20;

            }


            // The slow start sits one layer below the fast start and the hit clip, so either of
            // those overrides it if they overlap.
            thisAnimation.AddClip(fastChainsawStart, fastChainsawStart.name);
            thisAnimation[fastChainsawStart.name].layer = 20;


            thisAnimation.AddClip(slowChainsawStart, slowChainsawStart.name);
            thisAnimation[slowChainsawStart.name].layer = 19;


            thisAnimation.AddClip(simpleHitAnimation, simpleHitAnimation.name);
            thisAnimation[simpleHitAnimation.name].layer = 20;

            thisAnimation.AddClip(killAnimation, killAnimation.name);
            // The kill clip is one layer above the other attack clips, so it wins over them.
            thisAnimation[killAnimation.name].layer = 21;

            thisAnimation.AddClip(corpStabbedAnimation, corpStabbedAnimation.name);
            thisAnimation[corpStabbedAnimation.name].layer = 20;

            thisAnimation.AddClip(corpKilledAnimation, corpKilledAnimation.name);
            thisAnimation[corpKilledAnimation.name].layer = 20;

            if (getHitAnimations.Length > 0)
            {
                for (var i = 0; i < getHitAnimations.Length; i++)
                {
                    thisAnimation.AddClip(getHitAnimations[i], getHitAnimations[i].name);
                    thisAnimation[getHitAnimations[i].name].layer = 40;
                    thisAnimation[getHitAnimations[i].name].blendMode = AnimationBlendMode.Additive;
                }
            }

            if (attackAnimations.Length > 0)
            {
                for (var i = 0; i < attackAnimations.Length; i++)
                {
                    // Attack clips get no layer and stay on the default layer 0.
                    thisAnimation.AddClip(attackAnimations[i], attackAnimations[i].name);
                }
            }
            
           
        }



        /// <summary>
        /// Enters the fast start: stops the chainsaw effects, plays the start clip, halts the agent
        /// and hands over to StartingChainsawFast. MakingAttack and StabbingState both return here,
        /// so this closes the attack and stab loops.
        /// </summary>
        public virtual void StartChainsawFast()
        {
            ChainsawStop();
            thisAnimation.CrossFade(fastChainsawStart.name, 0.3f);
            lastMoveTimer.Reset();

            if (navAgent.enabled)
            {
                navAgent.Stop();
            }

            currentAction = StartingChainsawFast;

            thisCollider.enabled = false;
            
            
        }

        public virtual void StartingChainsawFast()
        {
            // Example: with a 1.5 s clip the boss stands still until the timer exceeds 1.5 s, then
            // resets the timer so that chaseTime is counted from this point.
            if (lastMoveTimer.Seconds() > thisAnimation[fastChainsawStart.name].length)
            {
                if (navAgent.enabled)
                {
                    navAgent.Resume();
                }
                
                lastMoveTimer.Reset();
                // An attack or a stab may have disabled the agent, so it is enabled again before
                // following.
                navAgent.enabled = true;
                navAgent.Resume();
                Follow();

            }
        }

        /// <summary>
        /// Opens the stab window: shows the knife icon, enables the collider, plays the slow start
        /// clip and stops moving.
        /// </summary>
        public virtual void StartChainsawSlow()
        {
            ChainsawStop();
            knifeIcon.SetActive(true);
            thisCollider.enabled = true;
            thisAnimation.CrossFade(slowChainsawStart.name, 0.2f);
            lastMoveTimer.Reset();

            if (navAgent.enabled)
            {
                navAgent.Stop();
            }

            currentAction = StartingChainsawSlow;
        }

        public virtual void StartingChainsawSlow()
        {
            // Once the slow clip has played, the window closes: the icon and collider are switched
            // off and the chase resumes with a fresh timer, without another fast start.
            if (lastMoveTimer.Seconds() > thisAnimation[slowChainsawStart.name].length)
            {
                if (navAgent.enabled)
                {
                    navAgent.Resume();
                }
                lastMoveTimer.Reset();
                navAgent.enabled = true;
                navAgent.Resume();
                knifeIcon.SetActive(false);
                thisCollider.enabled = false;
                
                
                
                
                Follow();
            }
        }



        /// <summary>
        /// Runs each frame while chasing. An attack starts when the player is in straight view and
        /// within range. Once chaseTime has passed, the boss goes to the slow start. Otherwise,
        /// after searchTimer passes half a second, Follow is called again.
        /// </summary>
        public override void Following()
        {
            if (InStraightView() && InAttackRadius())
            {
                BotAttack();

            }
            
            if (lastMoveTimer.Seconds() > chaseTime)
            {
                StartChainsawSlow();
            }
            else if (searchTimer.Seconds() > 0.5f)
            {
                Follow();
            }


        }

        /// <summary>
        /// Starts an attack: stops and disables the agent, aligns the boss to the player, takes aim
        /// from the player and zeroes the player's velocity. It then picks a clip pair based on the
        /// player's health.
        /// </summary>
        public override void BotAttack()
        {
            if (navAgent.enabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            
            LerpPosRotInv(playerObject);

            playerState.CameraDisaim();
            PlayerStateMachine.stateMachine.joystick.TryToDisaim();
            playerState.charMot.movement.velocity = Vector3.zero;

            // Above 30 health the player only takes a hit; at 30 or less the kill pair plays. For
            // example, 31 health gives a hit and 30 gives the kill.
            if (playerDamRec.health > 30)
            {
                playerCurrentClip = playerGetHitAnimation;
                thisAnimation.CrossFade(simpleHitAnimation.name, 0.2f);
                animationTime = simpleHitAnimation.length;
                // Forces the player into the matching clip and places them relative to target.
                playerState.ExternalActionForced(playerCurrentClip, playerCurrentClip.length, gameObject, false);
                playerState.PlaceRelativeExternal(target, false, true);
                playerAnimationTime = playerCurrentClip.length;
                
                
                lastMoveTimer.Reset();
            }
            else
            {
                playerCurrentClip = playerGetKilledAnimation;
                thisAnimation.CrossFade(killAnimation.name, 0.2f);
                animationTime = killAnimation.length;
                playerState.ExternalActionForced(playerCurrentClip, playerCurrentClip.length, gameObject, false);
                playerState.PlaceRelativeExternal(target, false, true);
                playerAnimationTime = playerCurrentClip.length;
                lastMoveTimer.Reset();

            }
            
            currentAction = MakingAttack;


        }

        /// <summary>
        /// Runs each frame of an attack and denies player control every frame. Once the player's
        /// clip has run, its external action is ended. Once the boss clip has run, it is ended
        /// again and the fast start begins. Example: with a 2 s player clip and a 3 s boss clip,
        /// the player is freed from 2 s on and the cycle restarts after 3 s.
        /// </summary>
        public virtual void MakingAttack()
        {

            playerState.charMot.canControl = false;
            
            if (lastMoveTimer.Seconds() > playerAnimationTime)
            {
                playerState.EndExternalAction(true);
                playerState.StopExternalPositionChange();
                
            }

            if (lastMoveTimer.Seconds() >animationTime)
            {
                playerState.EndExternalAction(true);
                playerState.StopExternalPositionChange();
                StartChainsawFast();
            }
            
        }

        /// <summary>
        /// Starts the track scroll and plays the working sound as the source's main clip.
        /// </summary>
        public virtual void ChainsawStart()
        {
            chainsawTrack.StartScroll();
            chAudio.clip = chainsawWork;
           
            chAudio.Play();
        }

        /// <summary>
        /// Both chainsaw starts and KillMain call this, so the stop sound plays at each of those
        /// transitions. PlayOneShot still plays after Stop because it does not use the main clip.
        /// </summary>
        public virtual void ChainsawStop()
        {

            chAudio.Stop();
            chainsawTrack.StopScroll();
            chAudio.PlayOneShot(chainsawStop);
            
        }

        /// <summary>
        /// Replaces the main clip, cutting off the working sound; ReturnBackstabAnimation calls
        /// this when it picks the lethal stab.
        /// </summary>
        public virtual void ChainsawFullSpeed()
        {
            chAudio.clip = chainsawFullspeed;
            chAudio.Play();
        }

        public virtual void ChainsawStarter()
        {
            chAudio.PlayOneShot(chainsawStarter);
        }

        public virtual void BloodStart()
        {
            blood.Play();
        }

        public virtual void BloodStop()
        {
            blood.Stop();
        }

        /// <summary>
        /// Kills the player directly through the damage receiver, skipping its damage scaling and
        /// critical mode.
        /// </summary>
        public virtual void KillPlayer()
        {
            playerDamRec.Kill();
        }

        /// <summary>
        /// Ignored once dead. Every hit clip is set to zero weight so the new one starts clean,
        /// then a random one fades in. Integer Random.Range excludes the upper bound, so any index
        /// it returns is valid, but the array needs at least one clip.
        /// </summary>
        public override void GetHit(Transform shooter)
        {
            if (mainDamageRec.dead){return;}
            for(var i = 0; i < getHitAnimations.Length; i++)
            {
                thisAnimation.Blend(getHitAnimations[i].name, 0,0);
            }
            thisAnimation.CrossFade(getHitAnimations[UnityEngine.Random.Range(0, getHitAnimations.Length)].name, 0.1f);
            soundManager.HitSound();
        }

        /// <summary>
        /// Returns at once if mainDamageRec.dead is already set. Otherwise it parks the boss in
        /// Wait and disables movement, the stab window and the chainsaw. It then cancels pending
        /// Invoke calls on this component before scheduling the cutscene two seconds later.
        /// </summary>
        public override void KillMain()
        {
            if (mainDamageRec.dead){return;}
            LevelControl.gameGui.HideBossHealthBar();
            soundManager.DieSound();
            currentAction = Wait;
            if (navAgent.isActiveAndEnabled){
                navAgent.Stop();
            }
            navAgent.enabled = false;
            knifeIcon.SetActive(false);
            thisCollider.enabled = false;
            ChainsawStop();
            CancelInvoke();
            Invoke("ActivateCutscene", 2);

        }

        /// <summary>
        /// Handles a front stab immediately, since the empty enumerator means nothing runs as a
        /// coroutine. It closes the stab window, stops and disables the agent, plays the chosen
        /// stab clip, faces the player and moves to StabbingState. Does nothing if already dead.
        /// </summary>
        public override System.Collections.IEnumerator FrontStab(Transform shooter)
        {
            if (!mainDamageRec.dead)
            {
                knifeIcon.SetActive(false);
                thisCollider.enabled = false;
                
            
                // Fades the slow start clip to zero weight over 0.1 s so that it does not mix with
                // the stab clip.
                thisAnimation.Blend(slowChainsawStart.name, 0, 0.1f);
            
            
                if (navAgent.enabled)
                {
                    navAgent.Stop();
                }
                
                navAgent.enabled = false;
            
                thisAnimation.CrossFade(corpCurrentStabAnimation, 0.2f);
            
                LerpPosRotInv(playerObject);
                
                lastMoveTimer.Reset();
                
                currentAction = StabbingState;
            }

            return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
        }

        /// <summary>
        /// Same as FrontStab, except that the boss aligns to the shooter rather than to the player.
        /// </summary>
        public override System.Collections.IEnumerator BackStab(Transform shooter)
        {
            if (!mainDamageRec.dead)
            {
                knifeIcon.SetActive(false);
                thisCollider.enabled = false;

                thisAnimation.Blend(slowChainsawStart.name, 0, 0.1f);


                if (navAgent.enabled)
                {
                    navAgent.Stop();
                }

                navAgent.enabled = false;

                thisAnimation.CrossFade(corpCurrentStabAnimation, 0.2f);



                // Uses the same 30% threshold as ReturnBackstabAnimation, so the alignment matches
                // the clip chosen there: LerpPosRot for a normal stab, LerpPosRotInv for the
                // lethal one.
                if (mainDamageRec.health > mainDamageRec.defaultHealth*0.3f)
                {
                    LerpPosRot(shooter); 
                }
                else
                {
                    LerpPosRotInv(shooter);
                }
            
                lastMoveTimer.Reset();
                
                currentAction = StabbingState;
            }
            
            return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
        }
        
        /// <summary>
        /// Waits for the stab clip to end. After a normal stab it clears the stabbed clip,
        /// re-enables the agent, restores the animations and restarts the fast start. After a
        /// lethal stab the state is not changed here.
        /// </summary>
        public virtual void StabbingState()
        {
            if (lastMoveTimer.Seconds() > thisAnimation[corpCurrentStabAnimation].length)
            {
                
                if (!deathStab)
                {
                    thisAnimation.Blend(corpStabbedAnimation.name, 0, 0);
                    navAgent.enabled = true;
                    navAgent.Resume();
                    ReviveAnimations();
                    StartChainsawFast();
                }
            }
        }

        /// <summary>
        /// Picks the stab clips from remaining health: above 30% of defaultHealth gives a normal
        /// stab, otherwise the lethal one, which also sets deathStab and starts the full speed
        /// sound. Example: with defaultHealth 1000, health 301 gives a normal stab and 300 the
        /// lethal one. Stores the boss clip name for the stab methods and returns the player's
        /// clip.
        /// </summary>
        public override AnimationClip ReturnBackstabAnimation()
        {
            if (mainDamageRec.health > mainDamageRec.defaultHealth * 0.3f)
            {
                corpCurrentStabAnimation = corpStabbedAnimation.name;
                playerStabAnimation = playerDoHitAnimation;
            }
            else
            {
                deathStab = true;
                corpCurrentStabAnimation = corpKilledAnimation.name;
                playerStabAnimation = playerKillAnimation;
                ChainsawFullSpeed();
            }

            return playerStabAnimation;
        }

        /// <summary>
        /// Front stabs use the same selection as back stabs.
        /// </summary>
        public override AnimationClip ReturnFrontstabAnimation()
        {
            return ReturnBackstabAnimation();
        }

        /// <summary>
        /// Deals a fifth of defaultHealth, e.g. 200 of 1000, with the player as source.
        /// </summary>
        public virtual void SetDamage()
        {
            DamageParams damageParams = new DamageParams(playerObject, transform.position, 0,
                mainDamageRec.defaultHealth * 0.2f);
            mainDamageRec.GetDamage(damageParams);
            
        }

        public virtual void KillCorp()
        {
            mainDamageRec.Kill();
        }

        /// <summary>
        /// Does nothing if no cutscene is assigned. Otherwise it starts the cutscene at this boss
        /// and ends it after fadeTime plus half a second.
        /// </summary>
        public virtual void ActivateCutscene()
        {
            if (cutscene)
            {
                cutscene.StartAction(transform);
                cutscene.Invoke("EndAction", cutscene.fadeTime + 0.5f);
            }
        }

        public override void Main()
        {
        }
    }

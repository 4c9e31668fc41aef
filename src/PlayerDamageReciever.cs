/*
 * Tracks player health. Difficulty values loaded in Awake scale incoming damage and regeneration.
 * GetDamage lowers health by an amount scaled by the angle between the camera and the damage
 * source, and Update regenerates health and plays a heartbeat while in critical mode. Critical
 * mode catches the first drop below critHealth, holds health there and grants invincibility until
 * regeneration resumes; it is allowed again only after health rises above critModeUpon. At zero
 * health, Kill hands death to the state machine and, unless physics is locked, turns every child
 * rigidbody into a free body.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerDamageReciever : MonoBehaviour
//Receives damage for player.
{
    public float health = 100;
    /// <summary>
    /// Health before the latest hit, stored at the start of GetDamage.
    /// </summary>
    public float diff;
    public float damageMultiplyer = 1;

    [NonSerialized]
    public Transform playerCamera;
    public bool dead;
    [NonSerialized]
    public Animation thisAni;
    [NonSerialized]
    public PlayerStateMachine state;

    [NonSerialized]
    public GameObject bloodSplash;
    [NonSerialized]
    public Timer healthRestoreTimer;
    [NonSerialized]
    public bool showBlood = true;
    [NonSerialized]
    public bool temporaryInvincible;

    public bool debugImmortal;

    [NonSerialized]
    public bool criticalDamageMode;
    [NonSerialized]
    public float lastCritmodeTime;
    /// <summary>
    /// Cleared when critical mode triggers. While false, hits can take health below critHealth, and
    /// Update plays the heartbeat.
    /// </summary>
    [NonSerialized]
    public bool allowCritMode = true;

    public float healthRestoreSpeed = 2;
    /// <summary>
    /// Seconds after the last hit before regeneration starts and invincibility ends.
    /// </summary>
    [NonSerialized]
    public float restoreHealthAfter = 2;
    
    [Header("Sounds")]
    public  AudioClip heartbeatSound;
    public  AudioClip healSound;
    [NonSerialized]
    public AudioClip oneBeatSound;
    [NonSerialized]
    public AudioClip endHeartbeat;

    [NonSerialized]
    public Timer heartBeatTimer;

    /// <summary>
    /// Health level at which regeneration stops.
    /// </summary>
    [NonSerialized]
    public float restoreHealthUpon = 20f;
    /// <summary>
    /// Health is clamped to this value when critical mode triggers.
    /// </summary>
    [NonSerialized]
    public float critHealth = 5f;
    /// <summary>
    /// Health must rise above this value to leave critical mode.
    /// </summary>
    [NonSerialized]
    public float critModeUpon = 20f;

    public bool deadByFall;

    public virtual void Awake()
    {
        TextAsset settingsAsset = (TextAsset) Resources.Load("Settings/Difficulty", typeof (TextAsset));
        string[] settings = settingsAsset.text.Split('\n');
        var lineNum = 0;

        if (!PlayerPrefs.HasKey("Difficulty"))
        {
            lineNum = 1;
        }
        else
        {
            lineNum = PlayerPrefs.GetInt("Difficulty"); 
        }
        
        string[] perDiff = settings[lineNum].Split(':');
        
        // InvariantCulture makes the decimal point parse the same way whatever the device locale.
        damageMultiplyer = float.Parse(perDiff[1], System.Globalization.CultureInfo.InvariantCulture);
        restoreHealthUpon = float.Parse(perDiff[2], System.Globalization.CultureInfo.InvariantCulture);
        critModeUpon = float.Parse(perDiff[3], System.Globalization.CultureInfo.InvariantCulture);
        healthRestoreSpeed = float.Parse(perDiff[4], System.Globalization.CultureInfo.InvariantCulture);
    }

    public virtual void Start()
    {
        playerCamera = GameObject.Find("PlayerCamera").transform;
        healthRestoreTimer = new Timer();
        bloodSplash = (GameObject)Resources.Load("Prefabs/Particles/BloodOrigin");
        thisAni = GetComponent<Animation>();
        state = GetComponent<PlayerStateMachine>();
        SetPhysicsOff();
       

        

        oneBeatSound = (AudioClip)Resources.Load("Sounds/Player/OneHeartBeat");
        endHeartbeat = (AudioClip)Resources.Load("Sounds/Player/HeartBeatEnd");
        heartBeatTimer = new Timer();
        
        
    }

    /// <summary>
    /// Applies a pending fall velocity once, then regenerates health and plays the heartbeat while
    /// alive.
    /// </summary>
    public virtual void Update()
    {
        if (deadByFall == true)
        {
            SetFallVelocity(state.lastVelocity);
            deadByFall = false;
        }
        
        if (!dead)
        {
            HealthRestore();
        }

        if (allowCritMode == false && !dead)
        {
            
            MakeBeatSound();
            
        }

    }

    /// <summary>
    /// Wraps the value in a hit from this transform and sends it through GetDamage, so scaling,
    /// invincibility and death checks all apply.
    /// </summary>
    public virtual void AnimationHurt(float val)
    {
        DamageParams dg = null; 
        dg = new DamageParams(transform, transform.position, 0, val);
        GetDamage(dg);
    }

    /// <summary>
    /// The hit sound plays on every call. With debugImmortal only the damage ring is shown. With
    /// temporaryInvincible, health is left alone but blood and screen effects still show.
    /// </summary>
    public virtual void GetDamage(DamageParams damage)
    {
        state.aniCont.soundManager.PlayerHitSound();
        diff = health;
        if (debugImmortal)
        {
            state.inGameGui.ShowDamageRing(damage.shootSource.position);
            return;
        }
        
        if (!temporaryInvincible)
        {
            // viewNorm points from the source to the camera, so a source straight ahead gives an
            // angle of 180 and full damage, and one directly behind gives 0. Example: damage 30 at
            // an angle of 90 with multiplier 1 deals 15.
            Vector3 viewNorm = playerCamera.position - damage.shootSource.position;
            float closeToCenter = Vector3.Angle(viewNorm, playerCamera.forward);
            float calculatedDamage = (damage.damage/180) *closeToCenter * damageMultiplyer;
            health -= calculatedDamage;
            healthRestoreTimer.Reset();
            state.inGameGui.ShowDamageRing(damage.shootSource.position);
            state.inGameGui.UpdateHealthText(health);
            if (diff < health)
            {
                UpGui.OverNode();
            }
            // Only the first fall below critHealth is caught: health is set back to critHealth and
            // critical mode begins. While allowCritMode is false, a later hit can take health to
            // zero.
            if (health < critHealth && allowCritMode)
            {
                health = critHealth;
                CriticalDamage();
            }
        }

        if (showBlood)
        {
            GameObject blood = (GameObject) Instantiate(bloodSplash, damage.hitPoint, Quaternion.identity);
            Destroy(blood, 1);
            state.aniCont.AnimateGettingHit();
        }

        
       
        
        
        state.inGameGui.ShowScreenBlood();
        
        // The dead flag stops Kill from running a second time.
        if (health <= 0 && !dead)
        {
            Kill();
        }
    }

    /// <summary>
    /// Makes every rigidbody on this object and its children kinematic and free of gravity, with a
    /// trigger collider, and enables the Animation. Each object with a rigidbody must also have a
    /// Collider.
    /// </summary>
    public virtual void SetPhysicsOff()
    {
        Component[] components = transform.GetComponentsInChildren(typeof(Transform));
        for (var i = 0; i < components.Length; i++)
        {
            if (((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))))
            {
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().useGravity = false;
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().isKinematic = true;
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Collider>().isTrigger = true;
            }
        }
        thisAni.enabled = true;
    }

    /// <summary>
    /// Reverses SetPhysicsOff: bodies fall under gravity, colliders become solid, the root and each
    /// body move to layer 15, and animation stops.
    /// </summary>
    public virtual void SetPhysicsOn()
    {
        gameObject.layer = 15;
        
        
        Component[] components = transform.GetComponentsInChildren(typeof(Transform));
        for (var i = 0; i < components.Length; i++)
        {
            if (((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))))
            {
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Collider>().isTrigger = false;
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().useGravity = true;
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().isKinematic = false;
                components[i].gameObject.layer = 15;
            }
            
        }
        thisAni.enabled = false;

    }

    /// <summary>
    /// Adds vel as an instant velocity change to each rigidbody. Kinematic bodies ignore forces, so
    /// this moves them only after SetPhysicsOn.
    /// </summary>
    public virtual void SetFallVelocity(Vector3 vel)
    {
        Component[] components = transform.GetComponentsInChildren(typeof(Transform));
        print(vel);
        for (var i = 0; i < components.Length; i++)
        {
            if (((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))))
            {
                ((Rigidbody)components[i].gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().AddForce(vel, ForceMode.VelocityChange);
            }
        }
    }

    /// <summary>
    /// Starts critical mode: restarts the regeneration delay and heartbeat timer, makes the player
    /// invincible, locks the screen blood on and blinks the cover prompt.
    /// </summary>
    public virtual void CriticalDamage()
    {
        allowCritMode = false;
        healthRestoreTimer.Reset();
        criticalDamageMode = true;
        heartBeatTimer.Reset();
        temporaryInvincible = true;
        state.inGameGui.lockScreenBlood = true;
        state.inGameGui.BlinkFindCoverText();
    }


    public virtual void Kill()
    {
        state.aniCont.soundManager.PlayerDeathSound();
        state.KillMain();
        if (!state.lockPhysics)
        {
            SetPhysicsOn();
        }
        dead = true;
        
        StartCoroutine(state.inGameGui.SetDeathScreen());
        
        
    }

    /// <summary>
    /// After restoreHealthAfter seconds without a hit, invincibility ends and health grows by
    /// healthRestoreSpeed per second up to restoreHealthUpon. For example, speed 2 takes health
    /// from 10 to 20 in about five seconds. Regeneration alone leaves critical mode only if
    /// restoreHealthUpon is above critModeUpon.
    /// </summary>
    public virtual void HealthRestore()
    {
        if (healthRestoreTimer.Seconds() > restoreHealthAfter)
        {
            temporaryInvincible = false;
            if (!(health >= restoreHealthUpon))
            {
                health += Time.deltaTime*healthRestoreSpeed;
            }
        }

        // Above critModeUpon, any running critical mode ends: the heartbeat stops and a closing
        // beat plays. Critical mode is then allowed again and the screen blood is unlocked.
        if (!(health <= critModeUpon))
        {
            if (!allowCritMode)
            {
                state.aniCont.soundManager.audioSrc.Stop();
                state.aniCont.soundManager.audioSrc.PlayOneShot(endHeartbeat);
                state.inGameGui.StopBlinkingText();
            }
            allowCritMode = true;
            state.inGameGui.lockScreenBlood = false;
        }
        state.inGameGui.UpdateHealthText(health);
    }

    public virtual void InvSet(bool val)
    {
        debugImmortal = val;
    }



    /// <summary>
    /// Plays one beat each time the previous beat's length has passed, so the beats run back to
    /// back.
    /// </summary>
    public virtual void MakeBeatSound()
    {
        if (heartBeatTimer.Seconds() > oneBeatSound.length)
        {
            state.aniCont.soundManager.audioSrc.PlayOneShot(oneBeatSound);
            heartBeatTimer.Reset();
        }
    }


    /// <summary>
    /// Adds 100 and clamps to 100, so a pack always fills health completely.
    /// </summary>
    public virtual void InjectHealthPack()
    {
        state.aniCont.soundManager.audioSrc.PlayOneShot(healSound);
        health += 100;
        if (health > 100)
        {
            health = 100;
        }
        state.inGameGui.UpdateHealthText(health);
        state.inGameGui.ShowScreenHeal();
    }
    public virtual void Main()
    {
    }
}

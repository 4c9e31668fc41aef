/*
 * Drives a boss machine-gun turret through two delegates that are swapped at runtime. barrelAction
 * handles barrel spin-up and firing, and spin-down. currentAction runs the targeting cycle:
 * StartFire, CheckIfNotVisible, StartSearching, LostPlayer, Searching, TurnOnPlayer, then
 * StartFire again. Every frame, Update spins the barrels, runs both delegates, yaws toward a
 * smoothed pointer while rotateToPlayer is set, and pushes the health fraction to the boss bar.
 * Shots go out every frame once the barrels reach full speed.
 */
using UnityEngine;

[System.Serializable]
public class MachinegunTsantsa : MonoBehaviour
{
    [System.NonSerialized]
    public System.Action barrelAction;
    [System.NonSerialized]
    public System.Action currentAction;
    public Transform leftBarrel;
    public Transform rightBarrel;
    public GameObject sparks;
    public Transform destinationObj;
    public Animation tsantsaAni;
    [System.NonSerialized]
    public float barrelSpeed;
    [System.NonSerialized]
    public float barrelLastSpeed;
    [System.NonSerialized]
    public float barrelsStartTime = 2f;
    public GameObject muzzleSet;
    [System.NonSerialized]
    public Transform playerObj;
    [System.NonSerialized]
    public Vector3 pointer;
    [System.NonSerialized]
    public Vector3 relativePos;
    [System.NonSerialized]
    public Quaternion lookToRot;
    [System.NonSerialized]
    public float searchSpeed;
    [System.NonSerialized]
    public bool rotateToPlayer = true;
    public float rotationSpeed = 5f;
    public float damage = 2f;
    public float disaccuracy = 0.01f;
    public float verticalDisaccuracy = 1f;
    [HeaderAttribute(@"Health")]
    public float defaultHealth = 1000f;
    [System.NonSerialized]
    public float health;
    public Sprite bossImage;
    public string bossNameCode;
    [System.NonSerialized]
    public bool updateBossStats;
    public VideoCutscene cutscene;
    [System.NonSerialized]
    public float lastRot;
    [System.NonSerialized]
    public float returnTime = 1.5f;
    [System.NonSerialized]
    public Timer barrelTimer;
    [System.NonSerialized]
    public Timer lastActionTimer;
    [HeaderAttribute(@"TsantsaSound")]
    public AudioSource tsaAudio;
    public AudioClip startSound;
    public AudioClip endSound;
    public AudioClip shootSound;

    public MachinegunTsantsa()
    {
        // Both delegates start as Wait, so Update can call them safely before StartFire sets real
        // states.
        barrelAction = new System.Action(Wait);
        currentAction = new System.Action(Wait);
    }

    public virtual void Start()
    {
        barrelTimer = new Timer();
        lastActionTimer = new Timer();
        playerObj = LevelControl.player.transform;
        health = defaultHealth;
        // Overwrites the code with its translated text, so after Start this field holds the
        // display name.
        bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
        tsantsaAni.Play(@"SittingInMachinegun");
        // The barrels stay idle until StartFire runs after 1 s, and the boss bar appears after 3
        // s.
        Invoke(@"ShowBossGUI", 3);
        Invoke(@"StartFire", 1);
    }

    public virtual void ShowBossGUI()
    {
        LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
        updateBossStats = true;
    }

    public virtual void Update()
    {
        BarrelRotation();
        barrelAction();
        currentAction();
        if (rotateToPlayer)
        {
            RotateTurretToPlayer();
        }
        if (updateBossStats)
        {
            // For example, 250 of 1000 health shows a bar at 0.25.
            LevelControl.gameGui.UpdateBossHealth(health / defaultHealth);
        }
    }

    public virtual void Wait()
    {
    }

    public virtual void RotateTurretToPlayer()
    {
        // The aim point chases a spot 1 unit below the player. With rotationSpeed 5 at 60 fps, it
        // closes about 8% of the gap each frame, so the turret lags behind fast movement.
        pointer = Vector3.Lerp(pointer, playerObj.position - new Vector3(0, 1, 0), Time.deltaTime * rotationSpeed);
        relativePos = pointer - transform.position;
        // Only the yaw of the look rotation is used, and the turret keeps its own pitch and roll.
        lookToRot = Quaternion.LookRotation(relativePos) * Quaternion.Euler(0, 0, 0);
        var yRot = lookToRot.eulerAngles.y;
        var rotation = transform.rotation;
        var eulerAngles = rotation.eulerAngles;
        eulerAngles.y = yRot;
        rotation.eulerAngles = eulerAngles;
        transform.rotation = rotation;
    }

    public virtual void BarrelRotation()
    {
        // The two barrels spin in opposite directions at barrelSpeed.
        leftBarrel.RotateAround(transform.up, barrelSpeed * Time.deltaTime);
        rightBarrel.RotateAround(transform.up, -barrelSpeed * Time.deltaTime);
    }

    public virtual void StartBarrels()
    {
        barrelTimer.Reset();
        barrelAction = new System.Action(StartingBarrels);
        // Ramping starts from the current speed, so a restart during spin-down continues smoothly
        // instead of jumping back to zero.
        barrelLastSpeed = barrelSpeed;
        tsaAudio.PlayOneShot(startSound);
        // The delay is given in samples; 88200 is two seconds at 44.1 kHz, which matches the
        // default barrelsStartTime.
        tsaAudio.Play(88200);
    }

    public virtual void StartingBarrels()
    {
        if (!(barrelTimer.Seconds() >= barrelsStartTime))
        {
            // The barrels ramp linearly to 60. From zero with barrelsStartTime 2, the speed is 30
            // after 1 s. Firing begins only after the ramp finishes, and it repeats every frame
            // until StopBarrels swaps the action.
            barrelSpeed = Mathf.Lerp(barrelLastSpeed, 60, barrelTimer.Seconds() / barrelsStartTime);
        }
        else
        {
            // Spread is ±disaccuracy per axis around a forward z of 1, and vertical spread is
            // further scaled by verticalDisaccuracy. The offset is added to the direction from the
            // turret to pointer.
            Vector3 offset = new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy) * verticalDisaccuracy, 1);
            RaycastHit hit = new RaycastHit();
            // 2816 covers layers 8, 9 and 11 (256 + 512 + 2048).
            int layerMask = 2816;
            // The ray starts 1.5 units up. relativePos is not normalized, so the same offset
            // deflects aim at a distant pointer less than at a near one.
            if (Physics.Raycast(transform.position + new Vector3(0, 1.5f, 0), relativePos + offset, out hit, 200, layerMask))
            {
                // Hits on layer 8 receive damage, and any other hit spawns sparks that last one
                // second.
                if (hit.collider.gameObject.layer == 8)
                {
                    var damageParams = new DamageParams(transform, hit.point, 20, damage);
                    hit.collider.SendMessage(@"GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    var sparksObj = Instantiate(sparks, hit.point, Quaternion.identity);
                    Destroy(sparksObj, 1);
                }
            }
            // Toggling the muzzle flash each firing frame makes it flicker.
            muzzleSet.SetActive(!muzzleSet.active);
        }
    }

    public virtual void StopBarrels()
    {
        tsaAudio.Stop();
        tsaAudio.PlayOneShot(endSound);
        barrelTimer.Reset();
        barrelAction = new System.Action(StoppingBarrels);
        // Spin-down lerps from the current speed toward 0 over barrelsStartTime.
        barrelLastSpeed = barrelSpeed;
        muzzleSet.SetActive(false);
    }

    public virtual void StoppingBarrels()
    {
        if (!(barrelTimer.Seconds() >= barrelsStartTime))
        {
            barrelSpeed = Mathf.Lerp(barrelLastSpeed, 0, barrelTimer.Seconds() / barrelsStartTime);
        }
    }

    public virtual void StartFire()
    {
        StartBarrels();
        rotateToPlayer = true;
        lastActionTimer.Reset();
        currentAction = new System.Action(CheckIfNotVisible);
    }

    public virtual void CheckIfNotVisible()
    {
        // Mask 512 is layer 9 only. A hit means that layer blocks the line from the gun to the
        // player's chest. Searching starts after more than 5 s of continuous blocking, because any
        // clear frame resets the timer.
        if (Physics.Linecast(transform.position + new Vector3(0, 1.5f, 0), playerObj.position + new Vector3(0, 1, 0), 512))
        {
            if (!(lastActionTimer.Seconds() <= 5))
            {
                StartSearching();
            }
            Debug.DrawLine(transform.position + new Vector3(0, 1.5f, 0), playerObj.position + new Vector3(0, 1, 0), Color.green);
        }
        else
        {
            lastActionTimer.Reset();
        }
    }

    public virtual void StartSearching()
    {
        tsantsaAni.CrossFade(@"LostPlayer", 0.1f);
        StopBarrels();
        rotateToPlayer = false;
        lastActionTimer.Reset();
        PlayerStateMachine.MoveCameraTo(destinationObj, 1, 3);
        // The search direction gets a random sign, and its magnitude is kept between 0.8 and 1 so
        // the sweep is never near-still.
        searchSpeed = Random.Range(-1f, 1f);
        if (searchSpeed < 0)
        {
            searchSpeed = Random.Range(-1, -0.8f);
        }
        else
        {
            searchSpeed = Random.Range(0.8f, 1);
        }
        currentAction = new System.Action(LostPlayer);
    }

    public virtual void LostPlayer()
    {
        // lastActionTimer was reset in StartSearching, so this waits one full LostPlayer clip
        // before sweeping.
        if (!(lastActionTimer.Seconds() <= tsantsaAni[@"LostPlayer"].length))
        {
            currentAction = new System.Action(Searching);
            tsantsaAni.CrossFade(@"SittingInMachinegun", 0.3f);
        }
    }

    public virtual void Searching()
    {
        // This state treats -transform.up as the facing direction. The sweep spins about forward,
        // and the view test below measures from -up.
        transform.RotateAround(transform.forward, Time.deltaTime * searchSpeed);
        if (!Physics.Linecast(transform.position + new Vector3(0, 1.5f, 0), playerObj.position + new Vector3(0, 1, 0), 512))
        {
            Vector3 targetDir = playerObj.position - transform.position;
            Vector3 forward = -transform.up;
            float angle = Vector3.Angle(targetDir, forward);
            // The turret switches states only when the player is unobstructed and within 90° of
            // that facing.
            if (!(angle >= 90))
            {
                lastActionTimer.Reset();
                // Records the starting yaw for the turn-back lerp.
                lastRot = transform.rotation.eulerAngles.y;
                currentAction = new System.Action(TurnOnPlayer);
            }
        }
    }

    public virtual void TurnOnPlayer()
    {
        if (!(lastActionTimer.Seconds() >= returnTime))
        {
            // pointer was not updated while searching, so the turn aims at the last tracked point.
            // Example: from yaw 30 to 120 with returnTime 1.5, the yaw reaches 75 at 0.75 s.
            relativePos = pointer - transform.position;
            lookToRot = Quaternion.LookRotation(relativePos) * Quaternion.Euler(0, 0, 0);
            float newYRot = Mathf.Lerp(lastRot, lookToRot.eulerAngles.y, lastActionTimer.Seconds() / returnTime);
            var rotation = transform.rotation;
            var eulerAngles = rotation.eulerAngles;
            eulerAngles.y = newYRot;
            rotation.eulerAngles = eulerAngles;
            transform.rotation = rotation;
        }
        else
        {
            // Firing and player tracking resume once the turn finishes.
            StartFire();
        }
    }

    public virtual void Main()
    {
    }

}

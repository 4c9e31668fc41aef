/*
 * Drives a boss bot that panics, then flees to the scene object named TsantsaPoint and destroys
 * itself once within 36 units of it. After more than 6 seconds of running, if the player is over
 * 12 units away, it stops and rests. It flees again when the player comes within 11 units or when
 * it is hit. States change through currentAction and are timed with lastMoveTimer, both inherited
 * from ArenaBot, while LegacyUpdate feeds the boss health bar.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
  public class TsantsaRunner : ArenaBot
  {
    [Header("Tsantsa Specials")]
     public AnimationClip panicAnimation;

     public AnimationClip tiredAnimation;
    public GameObject tsanPoint;
    [Header("Boss Settings")]
    public Sprite bossImage;
     public string bossNameCode;
     public VideoCutscene cutscene;

     /// <summary>
     /// The boss name code is translated before it goes onto the health bar. TsantsaPoint must
     /// exist in the scene, because the fleeing states read its position.
     /// </summary>
     public override void Start()
     {
        setBotUp();
        if (panicAnimation)
        {
            thisAnimation.AddClip(panicAnimation, panicAnimation.name);
            thisAnimation[panicAnimation.name].layer = 30;
        }
        if (tiredAnimation)
        {
            thisAnimation.AddClip(tiredAnimation, tiredAnimation.name);
            thisAnimation[tiredAnimation.name].layer = 31;
        }
        thisCollider.enabled = false;
        bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
        LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
        tsanPoint = GameObject.Find("TsantsaPoint");
        StartPanic();
     }

     public override void LegacyUpdate()
     {
        // Reports remaining health as a share of default health.
        LevelControl.gameGui.UpdateBossHealth(mainDamageRec.health / mainDamageRec.defaultHealth);
     }

     public virtual void StartPanic()
     {
        thisAnimation.CrossFade(panicAnimation.name, 0.1f);
        currentAction = PanicState;
        lastMoveTimer.Reset();
     }

     /// <summary>
     /// Holds the panic pose for one full length of its clip, then fades it out and starts fleeing.
     /// </summary>
     public virtual void PanicState()
     {
        if (lastMoveTimer.Seconds() > thisAnimation[panicAnimation.name].length)
        {
            thisAnimation.Blend(panicAnimation.name, 0f, 0.3f);
            RunToTheEnd();
        }
     }

     /// <summary>
     /// Restarting lastMoveTimer here makes the 6 second rest check in RunningToTheEnd count from
     /// each new start of the run.
     /// </summary>
     public virtual void RunToTheEnd()
     {
        thisAnimation.Blend(tiredAnimation.name, 0f, 0.2f);
        lastMoveTimer.Reset();
        if (navAgent.isActiveAndEnabled)
        {
            navAgent.Resume();
            navAgent.SetDestination(tsanPoint.transform.position);
        }
        currentAction = RunningToTheEnd;
     }

     public virtual void RunningToTheEnd()
     {
        if (lastMoveTimer.Seconds() > 6 && Vector3.Distance(transform.position, playerObject.position) > 12)
        {
            GetTired();
        }
        if (Vector3.Distance(transform.position, tsanPoint.transform.position) < 36)
        {
            Destroy(gameObject);
        }
     }

     public virtual void GetTired()
     {
        navAgent.Stop();
        thisAnimation.CrossFade(tiredAnimation.name, 0.3f);
        currentAction = TiredUpdate;
     }

     public virtual void TiredUpdate()
     {
        if (Vector3.Distance(transform.position, playerObject.position) < 11)
        {
            RunToTheEnd();
        }
     }

     public override void BloodyKill()
     {
     }

     /// <summary>
     /// Every hit clip is zeroed instantly before a random one is cross-faded in, so repeated hits
     /// restart cleanly. A hit also ends any rest by fleeing again.
     /// </summary>
     public override void GetHit(Transform shooter)
     {
        if (mainDamageRec.dead)
        {
            return;
        }
        for (int i = 0; i < getHitAnimations.Length; i++)
        {
            thisAnimation.Blend(getHitAnimations[i].name, 0f, 0f);
        }
        thisAnimation.CrossFade(getHitAnimations[Random.Range(0, getHitAnimations.Length)].name, 0.1f);
        soundManager.HitSound();
        RunToTheEnd();
     }

     public override void KillMain()
     {
     }
}

/*
 * Deals repeated bleed damage to the DamageReciever on the parent object. The damage repeats each
 * time bleedTimer passes bleedRate, and the object destroys itself after lifeTime seconds.
 */
using UnityEngine;

[System.Serializable]
public class ArrowBleed : MonoBehaviour
{
    public float lifeTime = 100f;
    public float bleedRate = 1f;
    public float bleedDamage = 10f;
    [System.NonSerialized]
    public Timer bleedTimer;
    [System.NonSerialized]
    public float lastBleed;
    public DamageReciever damageRec;

    public virtual void Start()
    {
        bleedTimer = new Timer();
        lastBleed = Time.time + bleedRate;
        // Needs a parent transform; if the parent has no DamageReciever, Update still runs its
        // timer but deals no damage.
        damageRec = transform.parent.gameObject.GetComponent<DamageReciever>();
        Destroy(gameObject, lifeTime);
    }

    public virtual void Update()
    {
        // With bleedRate 1, damage is sent once the timer exceeds one second, then the timer is
        // reset.
        if (!(bleedTimer.Seconds() <= bleedRate))
        {
            var damageParams = new DamageParams(transform, transform.position, 1, bleedDamage);
            if (damageRec)
            {
                damageRec.GetDamage(damageParams);
            }
            bleedTimer.Reset();
        }
    }

    public virtual void Main()
    {
    }

}

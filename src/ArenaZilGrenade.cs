/*
 * Implements a timed grenade. Throw launches it with an impulse and spin and schedules Explode
 * after explosionTime seconds. Explode flashes a light, spawns particles, sends GetDamage to every
 * collider within explosionRadius on the layer mask, then hides the grenade and destroys it two
 * seconds later. Awake looks up references from child objects named Light and Spotter and from
 * components on the same object.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaZilGrenade : MonoBehaviour
{
    public Rigidbody thisRigidbody;
    [NonSerialized]
    public float explosionRadius = 4f;
    public GameObject explosionParticles;
    public Transform lightObj;
    public MeshRenderer grenadeRenderer;
    public Transform grenadeSpot;
    [NonSerialized]
    public float explosionFalloff = 0.5f;
    [NonSerialized]
    public int layer = 6400;
    public int explosionTime = 1;
    public AudioSource audSrc;

    public virtual void Awake()
    {
        lightObj = transform.Find("Light");
        grenadeRenderer = GetComponent<MeshRenderer>();
        grenadeSpot = transform.Find("Spotter");
        explosionParticles = (GameObject)Resources.Load("Prefabs/Particles/GrenadeExplosion");
        thisRigidbody = GetComponent<Rigidbody>();
        audSrc = GetComponent<AudioSource>();
    }
    public virtual void Start()
    {
        grenadeRenderer = GetComponent<MeshRenderer>();
    }
    public virtual void Update()
    {
    }
    public virtual void Throw(Vector3 dir)
    {
        // Cancels any pending Explode or LightOff, so throwing again restarts the fuse instead of
        // exploding twice.
        CancelInvoke();
        thisRigidbody.velocity = Vector3.zero;
        thisRigidbody.AddForce(dir, ForceMode.Impulse);
        thisRigidbody.AddTorque(transform.forward * -180f);
        Invoke("Explode", explosionTime);
    }
    public virtual void Explode()
    {
        audSrc.Play();
        lightObj.gameObject.SetActive(true);
        Invoke("LightOff", 0.1f);
        GameObject explosion = Instantiate(explosionParticles, transform.position, Quaternion.identity);
        Destroy(explosion, 2f);
        Collider[] colliderArray = Physics.OverlapSphere(transform.position, explosionRadius, layer);
        float distance;
        float hitPower;
        int i = 0;
        while (i < colliderArray.Length)
        {
            Collider collider = colliderArray[i];
            distance = Vector3.Distance(collider.transform.position, transform.position);
            // With falloff 0.5, a collider 2 units away gets hitPower 20 / 1 = 20 and a third
            // argument of 10 / 2 = 5. At distance 0 both values become infinity.
            hitPower = 20 / (distance * explosionFalloff);
            collider.SendMessage("GetDamage", new DamageParams(transform, collider.transform.position, 10 / distance, hitPower), SendMessageOptions.DontRequireReceiver);
            i += 1;
        }
        MakeFullyInactive();
    }

    public virtual void LightOff()
    {
        lightObj.gameObject.SetActive(false);
    }

    public virtual void MakeFullyInactive()
    {
        grenadeSpot.gameObject.SetActive(false);
        grenadeRenderer.enabled = false;
        // The two-second delay lets LightOff, due 0.1 s after the blast, run before the object is
        // destroyed.
        Destroy(gameObject, 2f);
    }
    public virtual void MakeActive()
    {
        grenadeSpot.gameObject.SetActive(true);
        grenadeRenderer.enabled = true;
    }
    public virtual void Main()
    {
    }
}

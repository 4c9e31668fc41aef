/*
 * Implements the grenade thrown by ArenaTommy. Throw zeroes the rigidbody's velocity, applies an
 * impulse and spin, and schedules Explode after explosionTime seconds. Explode plays the sound and
 * flashes the child light for 0.1 s. It spawns particles that are removed after two seconds and
 * sends GetDamage to each collider within explosionRadius on the layer mask. It then hides the
 * grenade and destroys it after two seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class ZilGrenade : MonoBehaviour
{
    public Rigidbody thisRigidbody;
    /// <summary>
    /// Unlike the falloff and layer, this field is serialized, so an inspector value can replace
    /// the default 3.5.
    /// </summary>
    public float explosionRadius = 3.5f;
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
        CancelInvoke();
        // Zeroing velocity first makes the launch depend only on dir and the rigidbody's mass.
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
        int i = 0;
        while (i < colliderArray.Length)
        {
            Collider collider = colliderArray[i];
            distance = Vector3.Distance(collider.transform.position, transform.position);
            // The fourth argument is six times the ArenaZilGrenade value. At 2 units with falloff
            // 0.5 it is 120 / 1 = 120, while the third argument is 10 / 2 = 5.
            collider.SendMessage("GetDamage", new DamageParams(transform, collider.transform.position, 10 / distance, 120 / (distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver);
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

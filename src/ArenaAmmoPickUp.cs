/*
 * A world ammo pickup that hides itself, waits a random 40–180 seconds, then reappears with a type
 * weighted by the next wave number. PickAmmo gives the picker's WeaponController a random amount
 * of that type and restarts the hidden wait, so Awake must set up the timer and components before
 * any other call.
 */
using UnityEngine;

[System.Serializable]
public class ArenaAmmoPickUp : MonoBehaviour
{	
	public MeshRenderer thisRenderer;
	public Collider thisCollider;
	public Transform spot;
	public ammoTypes ammoType = ammoTypes.pistol;
	public int ammoCount = 15;
	
	public Timer spawnTimer;
	public float spawnTime;
	public bool checkForRespawn;
	
	
	public virtual void Awake()
	{
		thisRenderer = GetComponent<MeshRenderer>();
		thisCollider = GetComponent<Collider>();
		spot = transform.Find("ObjectiveLight");
		spawnTimer = new Timer();
		
		SetToRespawn();
	}
	
	public virtual void SetToRespawn()
	{
		spawnTime = Random.Range(40f,180f);
		spawnTimer.Reset();
		ActivateAmmo(false);
		checkForRespawn = true;
	}
	
	public virtual void Update()
	{
		if(checkForRespawn && spawnTimer.Seconds() > spawnTime)
		{
			GenerateAmmo();
		}
	}
	
	public virtual void GenerateAmmo()
	{
		checkForRespawn = false;
		GenerateRandomType();
		ActivateAmmo(true);
	}
	
	public virtual void GenerateRandomType()
	{
		// The upper bound is exclusive: with nextWave 6, scores run 0–5, giving pistol for 0–4 and
		// rifle for 5; shotgun needs a nextWave of at least 9.
		int score = Random.Range(0,ArenaWaveGenerator.nextWave);
		
		if(score < 5)
		{
			ammoType = ammoTypes.pistol;
		}
		else if(score < 8)
		{
			ammoType = ammoTypes.rifle;
		}
		else
		{
			ammoType = ammoTypes.shotgun;
		}
	}
	
	public virtual void PickAmmo(GameObject picker)
	{
		WeaponController wController = picker.GetComponent<WeaponController>();
		if(ammoType == ammoTypes.pistol)
		{
			ammoCount = Random.Range(10,30);
			if(wController.mm42 <  wController.maximumBullets.pistolBullets)
			{
				wController.AddMm42(ammoCount);
			}
		}
		else if(ammoType == ammoTypes.shotgun)
		{
			ammoCount = Random.Range(25,55);
			if(wController.shells <  wController.maximumBullets.shotgunBullets)
			{
				wController.AddShells(ammoCount);
			}
		}
		else if(ammoType == ammoTypes.rifle)
		{
			ammoCount = Random.Range(8,25);
			if(wController.bullets <  wController.maximumBullets.autoBullets)
			{
				wController.AddBullets(ammoCount);
			}
		}
		// Runs whether or not ammo was added, so a picker that is already full still uses up the
		// pickup.
		SetToRespawn();
	}
	
	public virtual void ActivateAmmo(bool val)
	{
		thisRenderer.enabled = val;
		thisCollider.enabled = val;
		spot.gameObject.SetActive(val);
	}
	
}

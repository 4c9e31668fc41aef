/*
 * Drives a bot's gun. Start finds the muzzle, flash and sound, then reads this weapon type's
 * numbers from the Settings/Weapons text. A caller gates shots with CanShoot and then calls Fire.
 * Fire casts one ray per entry of directions from shoulder height while the bot's own colliders
 * are off, damages what the rays hit, alerts listeners within loudRadius and shows a brief muzzle
 * flash. Reload and ReloadAni are separate, so the caller decides when the magazine refills
 * relative to the animation.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class UbotWeapon : MonoBehaviour
{
	[HideInInspector]
	public float damage = 25;
	public float customFireRate;
	public float customFireDistance;
	[HideInInspector]
	public int magazineSize = 50;
	[HideInInspector]
	public int bulletsLeft;
	
	[HideInInspector]
	public float disaccuracy = 0.5f;
	[HideInInspector]
	public float maxDistance = 20;
	
	[HideInInspector]
	public float loudRadius;
	[System.NonSerialized]
	public UbotAnimation mobAni;
	
	[HideInInspector]
	public float lastShotTime = -10;
	[HideInInspector]
	public float lastRealodTime = -10;
	[System.NonSerialized]
	public Transform fleshLight;		
	public Light flash;				//light
	[System.NonSerialized]
	public Transform muzzle;		//muzzle
	public Renderer muzzleRenderer;
	
	[HideInInspector]
	public Vector3[] directions;
	[HideInInspector]
	public int shootRadius;
	[HideInInspector]
	public int radius = 14;
	[HideInInspector]
	public float canShoot;
	
	[System.NonSerialized]
	public int lastLayer;
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	public AudioSource sound;
	

	
	public Ubot bot;
	
	public Transform weapon;
	
	public wType weaponType = wType.Usp;

	public virtual void Start()
	{	
		sound = gameObject.GetComponent<AudioSource>(); //get the sound source
		mobAni = GetComponent<UbotAnimation> ();  // get the animations
		directions = new Vector3[1];

		if(customFireRate == 0)
		{
			// With no custom rate, the bot fires once per length of the Shoot animation clip.
			customFireRate = mobAni.thisAnimation["Shoot"].length;
		}
		
		// Children are looked up only when both are unassigned in the Inspector.
		if (!muzzleRenderer&&!flash)
		{
			muzzle = weapon.Find("Muzzle");			
			muzzleRenderer = muzzle.GetComponent<Renderer>();			
			fleshLight = weapon.Find("Flash");
			flash = fleshLight.GetComponent<Light>();
		}

		bot = GetComponent<Ubot>();
		ParseSettingsFile();
	}
	public virtual void Update(){}
	public virtual void ParseSettingsFile()
	{
		string weaponSettingsName = weaponType.ToString();
		TextAsset weaponList = (TextAsset)Resources.Load("Settings/Weapons", typeof(TextAsset));
		string[] lists = weaponList.text.Split('\n');
		foreach (string item in lists)
		{
			// Each line is the type name, a key and the value with no separator; e.g. for Usp,
			// "UspDamage25" sets damage to 25. Keys absent from the file keep their field
			// defaults.
			if (item.StartsWith(weaponSettingsName))
			{
				if (item.StartsWith (weaponSettingsName + "Damage"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "Damage".Length).Split('\n');
					damage = float.Parse (parts[0], CultureInfo.InvariantCulture);
				}
				else if (item.StartsWith (weaponSettingsName + "MagazineSize"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "MagazineSize".Length).Split('\n');
					magazineSize = int.Parse (parts[0]);
					// A MagazineSize line also fills the magazine, so the bot starts loaded.
					bulletsLeft = magazineSize;
				}
				else if (item.StartsWith (weaponSettingsName + "Disaccuracy"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "Disaccuracy".Length).Split('\n');
					disaccuracy = float.Parse (parts[0], CultureInfo.InvariantCulture);
				}
				else if (item.StartsWith (weaponSettingsName + "MaxDistance"))
				{
					// A nonzero customFireDistance overrides the file and also sets the bot's
					// attack distance, but only when a MaxDistance line is present.
					if(customFireDistance == 0)
					{
						string[] parts = item.Substring(weaponSettingsName.Length + "MaxDistance".Length).Split('\n');
						maxDistance = float.Parse (parts[0], CultureInfo.InvariantCulture);
					}
					else
					{
						maxDistance = customFireDistance;
						bot.attackDistance = maxDistance;
					}	
				}
				else if (item.StartsWith (weaponSettingsName + "LoudRadius"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "LoudRadius".Length).Split('\n');
					loudRadius = float.Parse (parts[0], CultureInfo.InvariantCulture);
				}
				else if (item.StartsWith (weaponSettingsName + "Directions"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "Directions".Length).Split('\n');
					// Replaces the default one-ray array; when the count exceeds 1, Fire writes
					// indices up to 6, so the count must be at least 7.
					directions = new Vector3[int.Parse(parts[0])];
				}
				else if (item.StartsWith(weaponSettingsName + "ShootRadius"))
				{
					string[] parts = item.Substring(weaponSettingsName.Length + "ShootRadius".Length).Split('\n');
					shootRadius = int.Parse (parts[0]);
				}
			}
		}
	}
	public virtual bool CanShoot()
	{
		// E.g. with a rate of 0.5 s and the last shot at 3.0 s, a call at 3.4 s is refused and one
		// at 3.6 s is allowed and stamps 3.6. The initial -10 lets the first call through unless
		// the rate exceeds Time.time plus 10.
		canShoot = Time.time - lastShotTime;
		if (canShoot > customFireRate)
		{			
			lastShotTime = Time.time;		
			return true;
		}
		else
		{
			return false;
		}
	}
	public virtual void Fire(Vector3 aimDirection)
	{		
		if (bulletsLeft > 0)
		{
			// Rays stop at layers 8, 9 and 11, and a hit on layer 9 blocks the ray without taking
			// damage.
			int layerMask = (1 << 8) | (1 << 9) | (1 << 11);
			Quaternion rotation = Quaternion.LookRotation(aimDirection);
			
			Vector3 shoulder = transform.rotation*new Vector3(0,1.6f,0) + transform.position;
			// origin is the shoulder point, 1.6 units along the bot's own up axis from its
			// position.
			Vector3 origin = rotation*new Vector3(0,0,0) + shoulder;
			RaycastHit hit;
			hit = new RaycastHit ();
			
			// Central ray: the bot's forward axis jittered by up to ±disaccuracy on x and y, which
			// the raycast adds to aimDirection.
			directions[0] = transform.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
			
			
			if(directions.Length > 1)
			{
				// Integer Random.Range excludes its maximum, so shootRadius 14 gives 11 to 16. The
				// six extra rays point radius units forward with small up, down, left and right
				// offsets.
				radius = Random.Range(shootRadius-3,shootRadius+3);
				directions[1] = transform.TransformDirection(0, Random.Range(disaccuracy, 1), radius);
				directions[2] = transform.TransformDirection(0, Random.Range(-disaccuracy, -1), radius);
				directions[3] = transform.TransformDirection(Random.Range(disaccuracy, 1),  0.4f, radius);
				directions[4] = transform.TransformDirection(Random.Range(disaccuracy, 1),  -0.4f, radius);
				directions[5] = transform.TransformDirection(Random.Range(-disaccuracy, -1), 0.4f, radius);
				directions[6] = transform.TransformDirection(Random.Range(-disaccuracy, -1), -0.4f, radius);
			}
			
			
			// Stops the rays from hitting this bot's own colliders; they are turned back on right
			// after the loop.
			TurnCollidersOff(); //turn my own colliders off
			
			for (int i = 0; i < directions.Length; i++)
			{		
				if (Physics.Raycast(origin, aimDirection + directions[i], out hit, maxDistance, layerMask))
				{
					if (hit.collider.gameObject.layer != 9)
					{
					DamageParams damageParams = new DamageParams(this.transform, hit.point, 20, damage);
					hit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);// Damage
					}
				}
			}
			
			TurnCollidersOn();
			
			LoudSphere(); //noise spere for hearing
			
			if(mobAni){mobAni.AnimateShoot();}	//animat shoot

			TurnLightOn();	//turn the light on				
			if (weaponSound&&sound) {sound.PlayOneShot(weaponSound);}
		} 
		// Runs on every call, including calls that fire nothing, so bulletsLeft can go below zero.
		bulletsLeft--;
	}
	public virtual void ReloadAni()
	{	
		if(weaponReloadSound&&sound){sound.PlayOneShot(weaponReloadSound, 0.5f);}
		Animation weaponAnimation = weapon.GetComponent<Animation>();
		if(weaponAnimation){weaponAnimation.CrossFade("Reload");}
	}
	public virtual void Reload()
	{
		bulletsLeft = magazineSize;
	}
	public virtual void TurnLightOn()
	{
		// Cancels the pending TurnLightOff, and any other Invoke on this component, so each shot
		// gets a full 0.05 s flash.
		CancelInvoke();
		//MuzzelFlash
		flash.enabled = true;		
		// A random roll of 0 to 359 degrees around z varies the muzzle renderer's look on each
		// shot.
		int rand = UnityEngine.Random.Range(0, 360);		
		muzzleRenderer.transform.localEulerAngles = new Vector3(muzzleRenderer.transform.localEulerAngles.x, muzzleRenderer.transform.localEulerAngles.y, rand);;		
		muzzleRenderer.enabled = true;		
		Invoke("TurnLightOff", 0.05f);
	}
	public virtual void TurnLightOff()
	{
		flash.enabled = false;		
		muzzleRenderer.enabled = false;
	}
	public virtual void LoudSphere()
	{
		SoundParemeters soundParams = new SoundParemeters(transform, 1);
		int soundLayer = 1 << 13;      	
		// Only colliders on layer 13 within loudRadius receive HearSound.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, loudRadius, soundLayer);       
		int i = 0; 				while (i < hitColliders.Length) 
		{ 
			hitColliders[i].SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);		 			
			i++; 		 
		}
	}      
	public virtual void TurnCollidersOff()
	{
		// Includes this object itself; only the first Collider on each object is toggled.
		Component[] parts = transform.GetComponentsInChildren(typeof(Transform));
		foreach(Component part in parts)
		{
			if (part.GetComponent<Collider>())
			{
				part.GetComponent<Collider>().enabled = false;
			}
		}
	}
	public virtual void TurnCollidersOn()
	{
		Component[] parts = transform.GetComponentsInChildren(typeof(Transform));
		foreach(Component part in parts)
		{
			if (part.GetComponent<Collider>())
			{
				part.GetComponent<Collider>().enabled = true;
			}
		}
	}
}

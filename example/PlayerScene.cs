using UnityEngine;

// The scene parts the player meets in a level, built as a scene file holds them: things lying to be taken
// (a weapon, ammunition, a grenade, a health pack: layer 10 with the tag WeaponController.Search reads),
// the breakable ammunition crate, the objects the use key acts on (a note to read, a trip wire, a battery to
// carry: tag Action or Tripwire with their Description), and the machine-gun turret boss. LevelScene puts a
// set of them behind the start of sector 1 (BuildItems), LevelProps the weapons of the yard's extension and
// the turret in its pen; tests place others where they need them.
public static class PlayerScene
{
	public const int ItemsLayer = 10;

	/// <summary>"Items" under sector 1, behind the start along x = 0 (the player turns round with "s";
	/// the way across at z = -2 stays clear): a submachine gun beside the way (x = 0.5, z = -3.5), pistol ammunition (z = -5), a
	/// hand grenade (z = -6.5), a health pack (z = -8) and, at the end of the floor, the ammunition
	/// crate (z = -9.5), which the player at the start shoots by turning round.</summary>
	public static Transform BuildItems(Transform sector)
	{
		Transform items = LevelScene.Object("Items", sector, Vector3.zero).transform;
		Weapon(3, new Vector3(0.5f, 0.1f, -3.5f), items).rotation = Quaternion.Euler(0, 90, 0);
		Ammo(ammoTypes.pistol, 12, new Vector3(0, 0.1f, -5), items);
		Grenade(new Vector3(0, 0.1f, -6.5f), items);
		HealthPack(new Vector3(0, 0.1f, -8), items);
		AmmoCrate(new Vector3(-0.5f, 0, -9.5f), items);
		return items;
	}

	/// <summary>A weapon of Settings/WeaponLoadInfo lying to be picked up, with its ammunition (AmmoIcon).</summary>
	public static Transform Weapon(int id, Vector3 position, Transform parent = null)
	{
		Transform weapon = WeaponLoader.GetWeaponById(id);
		weapon.SetParent(parent, true);
		weapon.position = position;
		return weapon;
	}

	/// <summary>An ammunition pick-up (AmmoPickup): taken when the player walks over it.</summary>
	public static AmmoPickup Ammo(ammoTypes type, int count, Vector3 position, Transform parent = null)
	{
		GameObject go = Item("Ammo" + type, "Ammo", position, parent);
		var ammo = go.AddComponent<AmmoPickup>();
		ammo.ammoType = type;
		ammo.ammoCount = count;
		return ammo;
	}

	/// <summary>A hand grenade lying to be taken (Prefabs/Weapons/GrenadeMockup).</summary>
	public static GameObject Grenade(Vector3 position, Transform parent = null)
	{
		var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/GrenadeMockup"), position, Quaternion.identity);
		go.transform.SetParent(parent, true);
		return go;
	}

	public static GameObject HealthPack(Vector3 position, Transform parent = null)
	{
		return Item("HealthPack", "HealthPack", position, parent);
	}

	/// <summary>The breakable ammunition crate (AmmoBox): a solid box in the slightly wider "DamRec"
	/// (layer 12) that takes the hits and blasts and passes them on, its "Hit" and "Open" clips, the light over it, and inside
	/// ("Contents", shown when it opens) rifle and pistol ammunition.</summary>
	public static AmmoBox AmmoCrate(Vector3 position, Transform parent = null)
	{
		GameObject go = LevelScene.Object("AmmoCrate", parent, position, typeof(BoxCollider), typeof(NavMeshObstacle), typeof(MeshRenderer));
		var box = go.GetComponent<BoxCollider>();
		box.center = new Vector3(0, 0.4f, 0);
		box.size = new Vector3(0.8f, 0.8f, 0.8f);
		GameObject damRec = LevelScene.Object("DamRec", go.transform, position, typeof(BoxCollider));
		damRec.layer = 12; // shots and blasts reach it, the aim that fires by itself does not
		var hull = damRec.GetComponent<BoxCollider>();
		hull.center = box.center;
		hull.size = box.size + new Vector3(0.1f, 0.1f, 0.1f);
		var receiver = damRec.AddComponent<DamageReciever>();
		receiver.sendMessageMode = true;
		receiver.mainReciever = go;
		GameObject mesh = LevelScene.Object("Mesh", go.transform, position, typeof(MeshRenderer));
		var animation = mesh.AddComponent<Animation>();
		animation.clips = new[] { LevelPlayer.Clip("Hit", 0.3f, WrapMode.Once), LevelPlayer.Clip("Open", 1f, WrapMode.ClampForever) };
		animation.playAutomatically = false;
		GameObject light = LevelScene.Object("Light", go.transform, position + Vector3.up, typeof(Light));
		Transform contents = LevelScene.Object("Contents", go.transform, position).transform;
		Ammo(ammoTypes.rifle, 30, position + new Vector3(0, 0.1f, 0), contents);
		Ammo(ammoTypes.pistol, 12, position + new Vector3(0, 0.1f, 0), contents);

		var crate = go.AddComponent<AmmoBox>();
		crate.sparks = (GameObject)Resources.Load("Prefabs/Particles/Sparks");
		crate.smoke = (GameObject)Resources.Load("Prefabs/Particles/Smoke");
		crate.objLight = light;
		crate.showObjectLight = true;
		crate.toSpawn = contents.gameObject;
		return crate;
	}

	/// <summary>A note to read (AddNoteAction with its Description): the use key plays the reading
	/// clip and adds the note.</summary>
	public static AddNoteAction Note(string descriptionCode, string noteCode, Vector3 position, Transform parent = null)
	{
		GameObject go = Item("Note", "Action", position, parent);
		go.AddComponent<Description>().descriptionCode = descriptionCode;
		var note = go.AddComponent<AddNoteAction>();
		note.actionAnimation = LevelPlayer.Clip("ReadNote", 1.5f, WrapMode.Once);
		note.noteCode = noteCode;
		return note;
	}

	/// <summary>A trip wire: with a grenade the use key sets it (TripWire), hidden until then.</summary>
	public static TripWire TripWire(Vector3 position, Transform parent = null)
	{
		GameObject go = Item("TripWire", "Tripwire", position, parent);
		go.GetComponent<MeshRenderer>().enabled = false;
		LevelScene.Object("Light", go.transform, position, typeof(Light)).SetActive(false);
		var wire = go.AddComponent<TripWire>();
		wire.actionAnimation = LevelPlayer.Clip("SetTripwire", 1f, WrapMode.Once);
		return wire;
	}

	/// <summary>A battery to carry (Battery, tag Action): the use key picks it up and puts it down.</summary>
	public static Battery Battery(Vector3 position, Transform parent = null)
	{
		GameObject go = Item("Battery", "Action", position, parent);
		go.AddComponent<Description>().descriptionCode = "PICKUPBATTERY";
		LevelScene.Object("ObjectiveLight", go.transform, position, typeof(Light));
		var battery = go.AddComponent<Battery>();
		battery.pickAnimation = LevelPlayer.Clip("PickBattery", 1f, WrapMode.Once);
		battery.putDownAnimation = LevelPlayer.Clip("PutBattery", 1f, WrapMode.Once);
		battery.dropAnimation = LevelPlayer.Clip("DropBattery", 1f, WrapMode.Once);
		return battery;
	}

	/// <summary>The machine-gun turret boss (MachinegunTsantsa) facing -z: its two barrels, the muzzle
	/// flashes, the gunner's clips, its sounds (the firing loop on its AudioSource), the boss picture
	/// and name, and the point the camera flies to when it loses the player.</summary>
	public static MachinegunTsantsa Turret(Vector3 position, Transform parent = null)
	{
		GameObject go = LevelScene.Object("MachinegunTsantsa", parent, position, typeof(AudioSource));
		go.transform.rotation = Quaternion.Euler(-90, 180, 0); // as imported: its forward is up, its facing -up
		var audio = go.GetComponent<AudioSource>();
		audio.playOnAwake = false;
		audio.loop = true;
		audio.clip = new AudioClip { name = "MachinegunLoop" };
		var gunner = LevelScene.Object("Gunner", go.transform, position, typeof(MeshRenderer)).AddComponent<Animation>();
		gunner.clips = new[] { LevelPlayer.Clip("SittingInMachinegun", 2f, WrapMode.Loop), LevelPlayer.Clip("LostPlayer", 2f, WrapMode.Once) };
		gunner.playAutomatically = false;
		var turret = go.AddComponent<MachinegunTsantsa>();
		turret.leftBarrel = LevelScene.Object("LeftBarrel", go.transform, position + new Vector3(-0.3f, 1.5f, 0), typeof(MeshRenderer)).transform;
		turret.rightBarrel = LevelScene.Object("RightBarrel", go.transform, position + new Vector3(0.3f, 1.5f, 0), typeof(MeshRenderer)).transform;
		turret.muzzleSet = LevelScene.Object("Muzzles", go.transform, position + new Vector3(0, 1.5f, -0.8f), typeof(Light));
		turret.muzzleSet.SetActive(false);
		turret.destinationObj = LevelScene.Object("TurretCameraPoint", parent, position + new Vector3(0, 4, -6)).transform;
		turret.tsantsaAni = gunner;
		turret.tsaAudio = audio;
		turret.startSound = new AudioClip { name = "MachinegunStart" };
		turret.endSound = new AudioClip { name = "MachinegunEnd" };
		turret.shootSound = new AudioClip { name = "MachinegunShot" };
		turret.sparks = (GameObject)Resources.Load("Prefabs/Particles/Sparks");
		turret.bossImage = Ui.Sprite("TsantsaFace");
		turret.bossNameCode = "BOSSTSANTSA";
		return turret;
	}

	/// <summary>A solid block of level geometry (layer 9: what the player stands on and what hides him).</summary>
	public static GameObject Block(string name, Vector3 center, Vector3 size, Transform parent = null)
	{
		GameObject go = LevelScene.Object(name, parent, center, typeof(BoxCollider), typeof(MeshRenderer));
		go.layer = 9;
		go.GetComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject Item(string name, string tag, Vector3 position, Transform parent)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(SphereCollider), typeof(MeshRenderer));
		go.tag = tag;
		go.layer = ItemsLayer;
		var collider = go.GetComponent<SphereCollider>();
		collider.radius = 0.2f;
		collider.isTrigger = true;
		return go;
	}
}

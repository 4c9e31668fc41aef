using System;
using UnityEngine;

// The player of a level scene: the root "Player" (layer 8, tag Player) with its scripts, the Animation
// with every clip the scripts name, the rig bones they find by path (metarig/Hips/...), the hand bone with
// the grenade model and the knife, the holsters, the ragdoll bodies, and the camera holder with the main
// camera. Clips are art: placeholders with a name, a length, a wrap mode and the events only they call.
public static class LevelPlayer
{
	public const int Layer = 8;

	// the bones the scripts find, by path under Player
	public const string Hips = "metarig/Hips";
	public const string Spine1 = Hips + "/Spine/Spine1";
	public const string Spine2 = Spine1 + "/Spine2";
	public const string Hand = Spine2 + "/RightShoulder/RightArm/RightForeArm/RightHand/Bone";

	/// <summary>The player's clips: name, length, wrap mode. The weapon clips of the knife held at the
	/// start stand in AnimationController's weaponStay/Walk/RunAnimation.</summary>
	static readonly (string name, float length, WrapMode wrap)[] Clips =
	{
		("RickDefaultStay", 2f, WrapMode.Loop),
		("RickDefaultRun", 0.8f, WrapMode.Loop),
		("RickDefaultWalk", 1.2f, WrapMode.Loop),
		("RickBackwards", 1.2f, WrapMode.Loop),
		("RickStrafe", 1f, WrapMode.Loop),
		("RickPickUp", 1f, WrapMode.Once),
		("RickGetHit", 0.4f, WrapMode.Once),
		// the knife stabs: a stabbed enemy that is a ProtoEnemy hands over its own clip for them
		("BackStab", 1.5f, WrapMode.Once),
		("FrontStab", 1.5f, WrapMode.Once),
		("TiltRight", 1f, WrapMode.Loop),
		("TiltLeft", 1f, WrapMode.Loop),
		("RickAimGrenade", 0.5f, WrapMode.ClampForever),
		("RickThrowGrenade", 1f, WrapMode.Once),
		("RickUseHealthpackInj", 2f, WrapMode.Once),
		("Falling", 1f, WrapMode.Loop),
		("FallEnd", 0.8f, WrapMode.Once),
		("FallingToDeath", 1.5f, WrapMode.ClampForever),
		("KnifeStay", 2f, WrapMode.Loop),
		("KnifeWalk", 1.2f, WrapMode.Loop),
		("KnifeRun", 0.8f, WrapMode.Loop),
	};

	/// <summary>Clip events that only the clips call: the heal happens when the needle goes in.</summary>
	static void AddEvents(AnimationClip clip)
	{
		if (clip.name == "RickUseHealthpackInj")
			clip.AddEvent(new AnimationEvent { time = 1.2f, functionName = "InjectHealthPack" });
	}

	public static AnimationClip Clip(string name, float length, WrapMode wrap)
	{
		return new AnimationClip { name = name, length = length, wrapMode = wrap };
	}

	/// <summary>Builds "Player" at the pose given. Build it before "_global": the engine calls Start in
	/// the order the components were added, and WeaponController.Start (which finds the rig's bones and
	/// fills slots 0 and 1) must run before LevelControl.Start loads the scene's weapons.</summary>
	public static GameObject Build(Vector3 position, float yaw)
	{
		var player = new GameObject("Player");
		player.layer = Layer;
		player.tag = "Player";
		Transform t = player.transform;
		t.position = position;
		t.rotation = Quaternion.Euler(0, yaw, 0);

		var controller = player.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 0.9f, 0);
		controller.height = 1.8f;
		controller.radius = 0.35f;
		player.AddComponent<CharacterMotor>();
		var motion = player.AddComponent<MotorMotionInput>();
		var state = player.AddComponent<PlayerStateMachine>();
		var animator = player.AddComponent<AnimationController>();
		var weapons = player.AddComponent<WeaponController>();
		var damage = player.AddComponent<PlayerDamageReciever>();
		var sounds = player.AddComponent<SoundManager>();
		var animation = player.AddComponent<Animation>();
		var audio = player.AddComponent<AudioSource>();
		audio.playOnAwake = false;

		// the clips
		var clips = new AnimationClip[Clips.Length];
		for (int i = 0; i < Clips.Length; i++)
		{
			clips[i] = Clip(Clips[i].name, Clips[i].length, Clips[i].wrap);
			AddEvents(clips[i]);
		}
		animation.clips = clips;
		animation.clip = clips[0];
		animator.weaponStayAnimation = Find(clips, "KnifeStay");
		animator.weaponWalkAnimation = Find(clips, "KnifeWalk");
		animator.weaponRunAnimation = Find(clips, "KnifeRun");
		// step delay in seconds by horizontal speed: slower steps when walking
		animator.stepSoundSync = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(2, 0.5f), new Keyframe(6, 0.3f));

		// the rig
		Transform hips = Bone("Hips", Bone("metarig", t, Vector3.zero), new Vector3(0, 1f, 0));
		Transform spine = Bone("Spine", hips, new Vector3(0, 0.1f, 0));
		Transform spine1 = Bone("Spine1", spine, new Vector3(0, 0.15f, 0));
		Transform spine2 = Bone("Spine2", spine1, new Vector3(0, 0.15f, 0));
		Transform neck = Bone("Neck", spine2, new Vector3(0, 0.2f, 0));
		Transform head = Bone("Head", neck, new Vector3(0, 0.1f, 0));
		Transform shoulderL = Bone("LeftShoulder", spine2, new Vector3(-0.15f, 0.15f, 0));
		Bone("LeftHand", Bone("LeftForeArm", Bone("LeftArm", shoulderL, new Vector3(-0.1f, 0, 0)), new Vector3(-0.25f, 0, 0)), new Vector3(-0.25f, 0, 0));
		Transform shoulderR = Bone("RightShoulder", spine2, new Vector3(0.15f, 0.15f, 0));
		Transform hand = Bone("RightHand", Bone("RightForeArm", Bone("RightArm", shoulderR, new Vector3(0.1f, 0, 0)), new Vector3(0.25f, 0, 0)), new Vector3(0.25f, 0, 0));
		Transform handBone = Bone("Bone", hand, new Vector3(0.05f, 0, 0));
		Transform backHolder = Bone("BackHolder", spine2, new Vector3(0, 0.1f, -0.15f));
		// a second holder on the back: a holstered long weapon put away again moves to the free one
		Transform backHolder2 = Bone("BackHolder2", spine2, new Vector3(0, 0.1f, -0.2f));
		Transform rightLeg = Bone("RightUpLeg", hips, new Vector3(0.1f, -0.05f, 0));
		Bone("PistolHolder", rightLeg, new Vector3(0.08f, -0.15f, 0));
		Transform leftLeg = Bone("LeftUpLeg", hips, new Vector3(-0.1f, -0.05f, 0));
		Bone("DefaultPistolHolder", leftLeg, new Vector3(-0.08f, -0.15f, 0));

		// the grenade model in the hand (shown while aiming a throw) and the knife (melee, slot 0)
		GameObject grenade = Part("Grenade", handBone, typeof(MeshRenderer));
		grenade.SetActive(false);
		GameObject knife = Part("Knife", handBone, typeof(MeshRenderer), typeof(PWMelee));
		weapons.melee = knife.transform;
		weapons.backHolders = new[] { backHolder, backHolder2 };
		weapons.maximumBullets = new MaxBullets();
		weapons.ammoPickSound = new AudioClip { name = "AmmoPick" };
		weapons.medpackSound = new AudioClip { name = "Medpack" };

		// No ragdoll by default: its bodies (kinematic trigger colliders on layer 8, which is what
		// PlayerDamageReciever.SetPhysicsOff makes of them) would each enter every layer-8 trigger, and
		// the stand-in has no layer collision matrix to keep them out, so an InfoTrigger would add its
		// note once per bone. AddRagdoll gives the bodies to a scene that wants them.
		if (withRagdoll) AddRagdoll(player);

		// the camera holder (unparented by MotorMotionInput.Awake) with the main camera and the VR right eye
		Transform holder = Bone("PlayerCameraHolder", t, new Vector3(0, 1.6f, -2f));
		GameObject camera = Part("PlayerCamera", holder, typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";
		GameObject rightEye = Part("PlayerCameraRigth", camera.transform, typeof(Camera));
		rightEye.GetComponent<Camera>().rect = new Rect(0.5f, 0, 0.5f, 1);
		rightEye.SetActive(false);

		motion.playerHead = head;
		motion.cameraPosition = new Vector3(0.3f, 1.5f, 0);
		state.cameraMoveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		damage.healSound = new AudioClip { name = "Heal" };
		damage.heartbeatSound = new AudioClip { name = "Heartbeat" };
		sounds.audioSrc = audio;
		sounds.steps = Sounds("Step", 4);
		sounds.knifeSounds = Sounds("Knife", 2);
		sounds.playerHurtSounds = Sounds("PlayerHurt", 3);
		sounds.punchSounds = Sounds("Punch", 2);
		sounds.playerDeathSounds = Sounds("PlayerDeath", 1);
		return player;
	}

	static AnimationClip Find(AnimationClip[] clips, string name) { return Array.Find(clips, c => c.name == name); }

	static AudioClip[] Sounds(string name, int count)
	{
		var sounds = new AudioClip[count];
		for (int i = 0; i < count; i++) sounds[i] = new AudioClip { name = name + i };
		return sounds;
	}

	static Transform Bone(string name, Transform parent, Vector3 localPosition)
	{
		var go = new GameObject(name);
		go.layer = Layer;
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go.transform;
	}

	static GameObject Part(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.layer = Layer;
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Whether Build gives the player ragdoll bodies (see AddRagdoll).</summary>
	public static bool withRagdoll;

	/// <summary>Ragdoll bodies on the hips, the chest, the head and the legs: PlayerDamageReciever turns
	/// them off at Start and on at death (pushed by the last fall velocity).</summary>
	public static void AddRagdoll(GameObject player)
	{
		Transform t = player.transform;
		Ragdoll(t.Find(Hips), 0.15f);
		Ragdoll(t.Find(Spine1), 0.2f);
		Ragdoll(t.Find(Spine2 + "/Neck/Head"), 0.12f);
		Ragdoll(t.Find(Hips + "/RightUpLeg"), 0.1f);
		Ragdoll(t.Find(Hips + "/LeftUpLeg"), 0.1f);
	}

	static void Ragdoll(Transform bone, float radius)
	{
		var body = bone.gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		var collider = bone.gameObject.AddComponent<CapsuleCollider>();
		collider.radius = radius;
		collider.height = radius * 3;
		collider.isTrigger = true;
	}
}

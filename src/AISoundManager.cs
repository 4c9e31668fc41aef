using UnityEngine;
using System;

/// <summary>
/// Enemy-side sound manager: adds reaction, hit, death and melee sounds plus a boot-print trace
/// that flashes on each step and fades out.
/// </summary>
[Serializable]
public class AISoundManager : SoundManager {
	
	//Random reaction to sounds
	public AudioClip[] soundReactions;
	public AudioClip[] searchReactions;
	
	[NonSerialized]
	public Timer lastReactionTimer;
	
	public AudioClip[] hitSounds;
	public AudioClip[] dieSounds;
	
	//MeleeGuy sounds
	public AudioClip[] meleeSounds;
	public AudioClip[] meleeHits;
	
	//STEPS
	[NonSerialized]
	public Transform visualSteps;
	[NonSerialized]
	public Material stepMaterial;
	[NonSerialized]
	public float stepVisibilityLevel;
	[NonSerialized]
	public MeshRenderer stepRenderer;
	[NonSerialized]
	public int lastStepFoot = 1;
	[NonSerialized]
	public bool fadeOutSteps;
	
	/// <summary>
	/// Replaces the base Start, so stepTimer is not created here; AutoplaySteps creates it lazily
	/// on its first call and skips that frame.
	/// </summary>
	public override void Start () {
		audioSrc = gameObject.GetComponent<AudioSource>();
		
		//Make the timer extant
		lastReactionTimer = new Timer();
		lastHitSound = new Timer();
		
		//Prepare the step trace
		SetVisualSteps();
	}
	
	public override void Update () {
		if(autoplaySteps)
			AutoplaySteps();
			
		if(fadeOutSteps)
			FadeOutVisualSteps();
	}
	
	public virtual void SetVisualSteps () {
		// The trace must be a direct child named "BootTrace"; without it no trace is shown, but
		// step sounds still play.
		visualSteps = transform.Find("BootTrace");
		
		//Stop if there are no steps
		if(!visualSteps) {
			Debug.LogWarning("please, add stepObject to AI's root");
			return;
		}
		
		//Get the renderer from object's step
		stepRenderer = visualSteps.gameObject.GetComponent<MeshRenderer>();
		
		//Spawn a new instance material from the shader
		stepMaterial = new Material(stepRenderer.sharedMaterial.shader);
		
		//Set the texture to the one from mesh
		stepMaterial.mainTexture = stepRenderer.sharedMaterial.mainTexture;
		
		//Set the material back to the object's
		stepRenderer.sharedMaterial = stepMaterial;
		
		//Make it invisible
		stepMaterial.SetFloat("_Multiplier", 0);
		
		//Make it parentless
		visualSteps.parent = null;
	}
	
	/// <summary>
	/// Each step moves the single trace object, so only the latest print is ever visible.
	/// </summary>
	public virtual void ShowVisualStep () {	
		stepVisibilityLevel = 6;
		
		stepMaterial.SetFloat("_Multiplier", stepVisibilityLevel);
		
		//Add the position
		visualSteps.position = transform.position;
		visualSteps.rotation = transform.rotation;
		
		// An X scale of 1 or -1 mirrors the print, so consecutive steps alternate between left and
		// right foot.
		visualSteps.localScale = new Vector3(lastStepFoot, 1, 1);
		
		lastStepFoot *= -1;
		
		fadeOutSteps = true;
	}
	
	public virtual void FadeOutVisualSteps () {
		//Update the alpha value to make trace fade out
		stepVisibilityLevel -= 10 * Time.deltaTime;
		stepMaterial.SetFloat("_Multiplier", stepVisibilityLevel);
			
		// Snaps to exactly 0 and stops fading, so the value never goes negative and Update stops
		// touching the material.
		if(stepVisibilityLevel < 0.1f) {
			stepMaterial.SetFloat("_Multiplier", 0);
			fadeOutSteps = false;
		}
	}
	
	public override void PlayRandomStep () {
		//Play a random step sound
		audioSrc.PlayOneShot(steps[UnityEngine.Random.Range(0, steps.Length)], stepVolume * volumeChange * stepVolumeBoost);
		
		//Display the step trace
		if(visualSteps)
			ShowVisualStep();
	}
	
	//Emulate reaction to player
	public virtual void ReactToSound () {
		//Get the random noise
		int rnd = UnityEngine.Random.Range(0, soundReactions.Length);
		
		//Play sound once
		if(soundReactions.Length > 0)
			audioSrc.PlayOneShot(soundReactions[rnd]);
			
		//Reset the clock
		lastReactionTimer.Reset();
	}
	
	//Wait a short period between playing random reaction noises
	public virtual void SearchReaction () {
		//Get the random noise
		int rnd = UnityEngine.Random.Range(0, searchReactions.Length);
		
		//Play sound once
		if(searchReactions.Length > 0 && lastReactionTimer.Seconds() > 4) {
			audioSrc.PlayOneShot(searchReactions[rnd]);
			
			//Reset the clock
			lastReactionTimer.Reset();
		}
	}

	public virtual void HitSound () {
		//Get the random noise
		int rnd = UnityEngine.Random.Range(0, hitSounds.Length);
		
		//Play sound once
		if(hitSounds.Length > 0 && lastHitSound.Seconds() > 1) {
			audioSrc.Stop();
			audioSrc.PlayOneShot(hitSounds[rnd]);
			
			//Reset the clock
			lastHitSound.Reset();
		}
	}
	
	public virtual void DieSound () {
		//Stop everything
		audioSrc.Stop();

		//Get the random noise
		int rnd = UnityEngine.Random.Range(0, dieSounds.Length);
		
		//Play sound once
		if(dieSounds.Length > 0)
			audioSrc.PlayOneShot(dieSounds[rnd]);
	}
	
	public virtual void MeleeGuyJumpAttack () {
		// Index 0 is the jump attack; MeleeGuyAttack takes any index and expects it to be within
		// meleeSounds.
		audioSrc.PlayOneShot(meleeSounds[0]);
	}
	
	public virtual void MeleeGuyAttack (int number) {
		audioSrc.PlayOneShot(meleeSounds[number]);
	}
	
	public virtual void MeleeHit () {
		//Get the random noise
		int rnd = UnityEngine.Random.Range(0, meleeHits.Length);
		
		//Play sound once
		audioSrc.PlayOneShot(meleeHits[rnd]);
	}
	
	public virtual void OnDestroy () {
		if(visualSteps && stepMaterial)
			Destroy(stepMaterial);
		if(visualSteps)
			Destroy(visualSteps.gameObject);
	}
}

using UnityEngine;

using System;

//Handles player's and mobs' sound material
//This is included in every mob, be it melee or ranged

[Serializable]
public class SoundManager : MonoBehaviour {
	
	//Use sound within the scene, make sound spatial for a more immersing effect
	public AudioSource audioSrc;
	
	//Regular footsteps
	public AudioClip[] steps;
	
	//Knife Slashes
	public AudioClip[] knifeSounds;
	
	//Sound when player is hit
	public AudioClip[] playerHurtSounds;
	
	//Blunt attack sounds
	public AudioClip[] punchSounds;
	
	public AudioClip[] playerDeathSounds;
	
	[NonSerialized]
	public bool autoplaySteps;
	
	//Take a timer to see if it's time to play a step
	[NonSerialized]	
	public Timer stepTimer;
	
	//Add a delay between steps
	[NonSerialized]
	public float stepDelay = 1f;
	
	//Take a timer to see if it's time to play hit sound again
	[NonSerialized]	
	public Timer lastHitSound;
	
	/// <summary>
	/// The step volume is the product of all three, e.g. 0.2 * 1 * 1.5 = 0.3.
	/// </summary>
	public float stepVolume = 0.2f;
	public float volumeChange = 1f;
	public float stepVolumeBoost = 1f;
	
	public virtual void Start () {
		audioSrc = gameObject.GetComponent<AudioSource>();
		
		//Make the timer extant
		stepTimer = new Timer();
		lastHitSound = new Timer();
	}
	
	public virtual void Update () {
		//Play footsteps
		if(autoplaySteps)
			AutoplaySteps();
	}
	
	//Play steps if prompted
	public virtual void AutoplaySteps() {
		//This ensures that there's no possible error use
		if(stepTimer == null) {
			// Creates the timer on first use and skips this frame, so the first step plays only
			// after stepDelay.
			stepTimer = new Timer();
			return;
		}
		
		//If time has passed, play sound
		if(stepTimer.Seconds() <= stepDelay)
			return;
			
		stepTimer.Reset();
		PlayRandomStep();
	}
	
	public virtual void PlayRandomStep() {
		//Play a random footstep with defined volume
		audioSrc.PlayOneShot(steps[UnityEngine.Random.Range(0, steps.Length)], stepVolume * volumeChange * stepVolumeBoost);
	}
	
	public virtual void PlayRandomKnifeSound() {
		//Play a random knife sound
		audioSrc.PlayOneShot(knifeSounds[UnityEngine.Random.Range(0, knifeSounds.Length)]);
	}
	
	public virtual void PlayRandomPunchSound() {
		//Play a random blunt sound
		audioSrc.PlayOneShot(punchSounds[UnityEngine.Random.Range(0, punchSounds.Length)]);
	}
	
	//Play a random player hit sound
	public virtual void PlayerHitSound() {
		//Select a random sound
		int rnd = UnityEngine.Random.Range(0, playerHurtSounds.Length);
		
		//If no sound or low time, exit
		if(playerHurtSounds.Length <= 0 || lastHitSound.Seconds() <= 1)
			return;
		
		//Play the sound
		audioSrc.PlayOneShot(playerHurtSounds[rnd]);
		
		//Reset the timer
		lastHitSound.Reset();
	}
	
	//Play a random player death sound
	public virtual void PlayerDeathSound() {
		//Select a random sound
		int rnd = UnityEngine.Random.Range(0, playerDeathSounds.Length);
		
		//If no sound, exit
		if(playerDeathSounds.Length <= 0)
			return;
		
		//Stop everything on the mob
		audioSrc.Stop();
		
		//Play the sound
		audioSrc.PlayOneShot(playerDeathSounds[rnd]);
	}
}

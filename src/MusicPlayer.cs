/*
 * Plays background music through one AudioSource held in a static field and fades its volume
 * through a per-frame action. Update calls currentAction, which is Wait when idle or a pan method
 * during a fade. StopMusic and ResumeMusic record the starting volume, reset the timer and swap in
 * the pan method, which swaps back to Wait when the time is up. The chosen volume is saved in
 * PlayerPrefs and read back on Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicPlayer : MonoBehaviour
{
    [NonSerialized]
    public static AudioSource aud;
    public float maximumVolume;
    public float currentVolume;
    public Timer volumePanTimer;
    public float volumePanTime;
    [NonSerialized]
    public static AudioClip levelMusic;
    [NonSerialized]
    public static AudioClip actionMusic;
    public Action currentAction;
    
    public MusicPlayer()
    {
        this.currentAction = new Action(Wait);
    }
    
    public virtual void  Awake()
    {
        volumePanTimer = new Timer();
        LoadPlayerData();
    }
    
    public virtual void  Start()
    {            
    }
    
    public virtual void  Update()
    {
        currentAction();
    }
    
    public static void Wait()
    {
    }
    
    public static void LoadMusic(AudioClip level, AudioClip action)
    {
        levelMusic = level;
        actionMusic = action;
    }
    
    public virtual void LoadPlayerData()
    {
        aud = GetComponent<AudioSource>();
        
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            // Without a saved MusicVolume preference, the ceiling is 0.3.
            maximumVolume = 0.3f;
        }
        else 
        {
            maximumVolume = PlayerPrefs.GetFloat("MusicVolume");
        }           
        
        aud.volume = maximumVolume;
    }
    
    public static void PlayMusic(AudioClip clip)
    {
        aud.clip = clip;
        aud.Play();
    }
    
    public virtual void StopMusic(float sec)
    {
        volumePanTime = sec;
        volumePanTimer.Reset();
        currentVolume = aud.volume;
        // Only the volume is lowered; the clip keeps playing at the faded level.
        currentAction = new Action(this.PanVolumeDown);
    }
    
    public virtual void PanVolumeDown()
    {
        if (!(volumePanTimer.Seconds() >= volumePanTime))
        {
            // Example: StopMusic(2) from volume 0.3 gives Lerp(0.3, 0, 0.5) = 0.15 after 1 second.
            aud.volume = Mathf.Lerp(currentVolume, 0, volumePanTimer.Seconds()/volumePanTime);
        }
        else 
        {
            currentAction = new Action(Wait);
        }
    }
    
    public virtual void ResumeMusic(float sec)
    {
        volumePanTime = sec;
        volumePanTimer.Reset();
        currentVolume = aud.volume;
        currentAction = new Action(this.PanVolumeUp);
    }
    
    public virtual void PanVolumeUp()
    {
        if (!(volumePanTimer.Seconds() >= volumePanTime))
        {
            // Rises from the volume held when ResumeMusic was called up to maximumVolume.
            aud.volume = Mathf.Lerp(currentVolume, maximumVolume, volumePanTimer.Seconds()/volumePanTime);
        }
        else 
        {
            currentAction = new Action(Wait);
        }
    }
    
    public virtual void SetNewVolume(float vol)
    {
        aud.volume = vol;
        maximumVolume = vol;
        PlayerPrefs.SetFloat("MusicVolume", vol);
    }
    
    public virtual void StartActionMusic()
    {
        StopMusic(1);
        // The one-second fade and the one-second Invoke end together, and PlayActionMusic restores
        // full volume for the new clip.
        Invoke("PlayActionMusic", 1);
    }

    public virtual void PlayActionMusic()
    {
        aud.volume = maximumVolume;
        aud.clip = actionMusic;
        aud.Play();
    }
    
    public virtual void StopActionMusic()
    {
        StopMusic(1);
        Invoke("PlayLevelMusic", 1);
    }
    
    public virtual void PlayLevelMusic()
    {
        aud.volume = maximumVolume;
        aud.clip = levelMusic;
        aud.Play();
    }

    public virtual void Main()
    {
    }
}

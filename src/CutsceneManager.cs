/*
 * Plays a cutscene built from an Animation on this object. PlayCutscene blocks pause, fades the
 * music out, shows a skip button, hands the view to the first cutscene camera under a fully black
 * screen, and can hide the player or its controls. StopCutscene undoes those steps and then
 * destroys or deactivates the object. Fades use shared state: ScreenFadeIn and ScreenFadeOut set
 * from, to, fadeTime and the timer, and Update advances FadingScreen until it clears updateFading.
 * FindPlayerAndCamera must run before PlayCutscene, because hiding and restoring the player go
 * through the playerStateMachine field it fills.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneManager : MonoBehaviour
{
    public bool playOnStart;
    public bool hidePlayer;
    public bool disableControls;
    public bool allowSkip;
    public bool destroyAtTheEnd;
    public Camera[] cutsceneCameras;
    [NonSerialized]
    public Camera playerCamera;
    [NonSerialized]
    public PlayerStateMachine playerStateMachine;
    [NonSerialized]
    public Animation thisAnimation;
    [NonSerialized]
    public GUITexture blackScreen;
    [NonSerialized]
    public Timer fadeTimer;
    [NonSerialized]
    public bool updateFading;
    [NonSerialized]
    public float from;
    [NonSerialized]
    public float to;
    [NonSerialized]
    public int lastCameraIndex;
    [NonSerialized]
    public float fadeTime;
    public GameObject cutsceneStarter;
    public AudioSource audioSrc;
    public bool disablePause;
    public bool fakeCutsceneEnd;
    public bool stopMusicDuringPlay;
    
    /// <summary>
    /// Defaults: skipping allowed, object destroyed at the end, a 2-second fade, pause blocked and
    /// music faded out while playing.
    /// </summary>
    public CutsceneManager()
    {
        this.allowSkip = true;
        this.destroyAtTheEnd = true;
        this.fadeTime = 2f;
        this.disablePause = true;
        this.stopMusicDuringPlay = true;
    }
    
    public virtual void  Awake()
    {        
        thisAnimation = GetComponent<Animation>();
        // Needs a scene object named _global with a child BlackScreen that carries a GUITexture;
        // if either is missing, this chain throws.
        blackScreen = GameObject.Find("_global").transform.Find("BlackScreen").GetComponent<GUITexture>();
        fadeTimer = new Timer();
        audioSrc = GetComponent<AudioSource>();
    }
    
    public virtual void  Start()
    {
        // Caches the player references before PlayCutscene, because HidePlayer and DisableControls
        // read them through playerStateMachine.
        FindPlayerAndCamera();
        if (playOnStart){
            PlayCutscene();
        }
    }
    
    public virtual void  Update()
    {        
        // Fading advances only while a first cutscene camera exists, so with an empty camera list
        // a started fade leaves the alpha unchanged.
        if (updateFading && HasFirstCamera())
        {
            FadingScreen();
        }
    }

    public virtual void PlayCutscene()
    {
        if (disablePause){
            LevelControl.allowPause = false;
        }
        
        if (audioSrc)
        {
            audioSrc.Play();
        }

        if (stopMusicDuringPlay){
            LevelControl.musicPlayer.StopMusic(2);
        }

        Cursor.visible = true;

        if (allowSkip){
            LevelControl.gameGui.SetSkipCutsceneButton(gameObject.GetComponent<CutsceneManager>());
        }

        // The screen is made fully black only when there is a cutscene camera to switch to, and
        // the player camera is turned off in the same step.
        if (HasFirstCamera())
        {
            Color screenColor = blackScreen.color;
            screenColor.a = 1;
            blackScreen.color = screenColor;
            TurnCamera(true);
        }
        
        thisAnimation.Play();
        
        if (hidePlayer)
        {
            HidePlayer();
        }
        
        if (disableControls)
        {
            DisableControls();
            HidePlayerGui();
        }
    }

    public virtual void HidePlayerGui()
    {
        LevelControl.guiHolder.gameObject.SetActive(false);
    }

    public virtual void HidePlayer()
    {
        if (playerStateMachine){ playerStateMachine.DisablePlayerAndCameraControl(); }
        LevelControl.playerStateMachine.gameObject.SetActive(false);
    }

    public virtual void DisableControls()
    {
        if (playerStateMachine){ playerStateMachine.DisablePlayerAndCameraControl(); }
    }

    public virtual void ScreenFadeIn(float time)
    {
        // A time of 0 is treated as one second, so the division in FadingScreen never divides by
        // zero.
        if (time==0) {fadeTime = 1;}else{fadeTime = time;}
        fadeTimer.Reset();
        // Starts from the current alpha, so a fade-in from a half-cleared screen does not jump,
        // while ScreenFadeOut always restarts at fully black.
        from = blackScreen.color.a;
        to = 1;
        updateFading = true;
    }


    public virtual void ScreenFadeOut(float time)
    {
        if (time==0) {fadeTime = 1;}else{fadeTime = time;}
        fadeTimer.Reset();
        from = 1;
        to = 0;
        updateFading = true;
    }

    /// <summary>An empty camera list counts as no first camera.</summary>
    public virtual bool HasFirstCamera()
    {
        // Unity's Object-to-bool conversion also treats a destroyed camera as missing.
        return cutsceneCameras.Length > 0 && cutsceneCameras[0];
    }

    public virtual void TurnCamera(bool onOff)
    {
        LevelControl.playerCamera.gameObject.SetActive(!onOff);
        // Only the first cutscene camera is toggled, and the player camera always takes the
        // opposite state.
        cutsceneCameras[0].gameObject.SetActive(onOff);
    }

    public virtual void SwitchCamera()
    {
        for (int i = 0; i < cutsceneCameras.Length; i++)
        {
            cutsceneCameras[i].gameObject.SetActive(false);
        }

        // Toggles between cameras 0 and 1 only, so it expects at least two cameras and leaves any
        // later ones off. lastCameraIndex starts at 0, so the first call shows camera 1.
        if (lastCameraIndex==0)
        {
            cutsceneCameras[1].gameObject.SetActive(true);
            lastCameraIndex = 1;
        } 
        else 
        {
            cutsceneCameras[0].gameObject.SetActive(true);
            lastCameraIndex = 0;
        }
    }

    public virtual void FadingScreen()
    {
        if (!(fadeTimer.Seconds() >= fadeTime))
        {
            Color screenColor = blackScreen.color;
            // Example: fading out with fadeTime 2, at 0.5 seconds the alpha is Lerp(1, 0, 0.25) =
            // 0.75.
            screenColor.a = Mathf.Lerp(from, to, fadeTimer.Seconds()/fadeTime);
            blackScreen.color = screenColor;
        }
        else 
        {
            // The final frame sets the target value, so alpha does not stop just short of it.
            Color screenColor = blackScreen.color;
            screenColor.a = to;
            blackScreen.color = screenColor;
            updateFading = false;
        }
    }

    public virtual void FindPlayerAndCamera()
    {
        playerCamera = LevelControl.playerCamera;
        playerStateMachine = LevelControl.playerStateMachine;
    }

    public virtual void StopCutscene()
    {
        if (disablePause){
            LevelControl.allowPause = true;
        }
        
        if (audioSrc)
        {
            audioSrc.Stop();
        }

        // Reactivates through the cached playerStateMachine, which FindPlayerAndCamera took from
        // LevelControl.playerStateMachine, the object HidePlayer deactivated.
        if (hidePlayer)
        {
            if (playerStateMachine){ playerStateMachine.EnablePlayerAndCameraControl(); }
            playerStateMachine.gameObject.SetActive(true);
        }
        
        if (disableControls)
        {  
            playerStateMachine.EnablePlayerAndCameraControl();
            LevelControl.guiHolder.gameObject.SetActive(true);
        }
        
        if (allowSkip){
            LevelControl.gameGui.skipButton.gameObject.SetActive(false);
        }
        
        // With fakeCutsceneEnd, pause, controls and GUI come back, but the cutscene camera, black
        // screen, cursor, music and this object stay as they are.
        if (!fakeCutsceneEnd)
        {   
            Cursor.visible = false;
         
            if (HasFirstCamera())
            {
                TurnCamera(false);
            }
       
            Color screenColor = blackScreen.color;
            screenColor.a = 0;
            blackScreen.color = screenColor;
         
            LevelControl.musicPlayer.ResumeMusic(2);

            if (destroyAtTheEnd)
            {
                // Destroy takes effect at the end of the frame, so WarnCutsceneStarter below still
                // runs on this object.
                UnityEngine.Object.Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        
        WarnCutsceneStarter();
    }

    public virtual void WarnCutsceneStarter()
    {
        if (cutsceneStarter)
        {
            // DontRequireReceiver lets the message go unanswered; CutsceneStartTrigger handles it
            // when catchEndOfCutscene has registered it as the starter.
            cutsceneStarter.SendMessage("CutsceneEnded", SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Main()
    {
    }
}

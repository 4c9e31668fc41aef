/*
 * Runs a cutscene for the player. It plays an action animation through
 * PlayerStateMachine.ExternalAction with this object as caller, fades a black overlay in, plays a
 * full-screen movie, optionally moves the player, and fades back out. When the state machine sends
 * EndAction, it loads a level or the menu if set and returns control. It then disables its
 * collider, toggles the listed objects and deactivates itself two seconds later.
 */
using System;
using UnityEngine;

[Serializable]
public class VideoCutscene : MonoBehaviour
{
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
    public float fadeTime = 2f;
    [NonSerialized]
    public Transform playerTransform;
    public AnimationClip actionAnimation;
    public string cutsceneName;
    public int loadLevel;
    public bool loadToMenu;
    public bool isTrigger;
    public Transform newPos;
    public GameObject[] toActivate;
    public GameObject[] toDeactivate;
    public virtual void Awake()
    {
        blackScreen = GameObject.Find("_global").transform.Find("BlackScreen").GetComponent<GUITexture>();
        fadeTimer = new Timer();
    }
    public virtual void StartAction(Transform owner)
    {
        // Action length, fade-in and the movie start all use the clip length, so the screen is
        // fully black when PlayMovie runs; the turn toward this object uses only yaw.
        LevelControl.playerStateMachine.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
        LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position), 0.3f);
        playerTransform = owner;
        ScreenFadeIn(actionAnimation.length);
        Invoke("PlayMovie", actionAnimation.length);
    }
    public virtual void OnTriggerEnter(Collider col)
    {
        // Only layer 8 colliders start it, and only when isTrigger is set; this path uses a fixed
        // one second instead of the clip length.
        if (col.gameObject.layer != 8 || !isTrigger) { }
        else
        {
            LevelControl.playerStateMachine.ExternalAction(actionAnimation, 1f, 0.1f, gameObject, true);
            playerTransform = col.transform.root;
            ScreenFadeIn(1f);
            Invoke("PlayMovie", 1f);
        }
    }
    public virtual void PlayMovie()
    {
        // An empty name skips the movie; the .mp4 extension is added here.
        if (cutsceneName.Length > 0)
        {
            Handheld.PlayFullScreenMovie(cutsceneName + ".mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        }
        if (newPos)
        {
            // Only position and yaw are copied from newPos, and the camera is turned to match.
            playerTransform.position = newPos.position;
            float yAngle = newPos.rotation.eulerAngles.y;
            Quaternion rotation = playerTransform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.y = yAngle;
            rotation.eulerAngles = euler;
            playerTransform.rotation = rotation;
            LevelControl.gameGui.levelControl.motionInput.SetCameraRotation(playerTransform.rotation);
        }
        ScreenFadeOut(2);
        // FadingScreen stops without writing the final alpha, so this forces the overlay fully
        // clear once the two-second fade is done.
        Invoke("FadeOutCompletely", 2f);
    }
    public virtual void EndAction()
    {
        // A loadLevel of 0 means no load; loadToMenu loads level 0.
        if (loadLevel != 0)
        {
            PlayerPrefs.SetInt("DryStart", 1);
            LevelControl.gameGui.LoadNextLevel(loadLevel);
        }
        if (loadToMenu)
        {
            LevelControl.gameGui.LoadNextLevel(0);
        }
        LevelControl.playerStateMachine.EndExternalAction(true);
        // Disabling the collider keeps the trigger from starting the cutscene again.
        gameObject.GetComponent<Collider>().enabled = false;
        PostCutsceneActions();
        Invoke("Deact", 2f);
    }
    public virtual void Deact()
    {
        gameObject.SetActive(false);
    }
    public virtual void Update()
    {
        if (updateFading)
        {
            FadingScreen();
        }
    }
    public virtual void ScreenFadeIn(float time)
    {
        // A zero time falls back to one second so FadingScreen never divides by zero. Fade-in
        // starts from the current alpha, e.g. from 0.4 over 2 seconds it reaches 0.7 after 1
        // second.
        if (time == 0)
        {
            fadeTime = 1;
        }
        else
        {
            fadeTime = time;
        }
        fadeTimer.Reset();
        @from = blackScreen.color.a;
        to = 1;
        updateFading = true;
    }
    public virtual void ScreenFadeOut(float time)
    {
        if (time == 0)
        {
            fadeTime = 1;
        }
        else
        {
            fadeTime = time;
        }
        fadeTimer.Reset();
        @from = 1;
        to = 0;
        updateFading = true;
    }
    public virtual void FadingScreen()
    {
        if (!(fadeTimer.Seconds() >= fadeTime))
        {
            // Alpha moves linearly from from to to over fadeTime.
            float alpha = Mathf.Lerp(from, to, fadeTimer.Seconds() / fadeTime);
            Color color = blackScreen.color;
            color.a = alpha;
            blackScreen.color = color;
        }
        else
        {
            updateFading = false;
        }
    }
    public virtual void FadeOutCompletely()
    {
        int alpha = 0;
        Color color = blackScreen.color;
        color.a = alpha;
        blackScreen.color = color;
    }
    public virtual void PostCutsceneActions()
    {
        if (toActivate.Length > 0)
        {
            for (int i = 0; i < toActivate.Length; i++)
            {
                toActivate[i].SetActive(true);
            }
        }
        if (toDeactivate.Length > 0)
        {
            for (int i = 0; i < toDeactivate.Length; i++)
            {
                toDeactivate[i].SetActive(false);
            }
        }
    }
}

/*
 * Starts a cutscene and applies its scene changes before and after it. StartCutsceneActions can
 * clear enemies, toggles the listed transforms, activates the cutscene object and plays its
 * CutsceneManager. When catchEndOfCutscene is set, that manager sends CutsceneEnded back here.
 * This handler can move the player, toggle a second set of transforms, add a note, and load the
 * next level.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneStartTrigger : MonoBehaviour
{
    public bool destroyEnemies;
    public bool catchEndOfCutscene;
    public LevelControl levelControl;
    public CutsceneManager cutsceneManager;
    public GameObject cutscene;
    public Transform playerNewPosition;
    
    [Header("On Cutscene Start")]
    public Transform[] enableForCutscene;
    public Transform[] disableForCutscene;
    [Header("On Cutscene Ends")]
    public Transform[] enableAfterCutscene;
    public Transform[] disableAfterCutscene;

    public bool isLevelEnd;
    public int nextLevel;
    public string noteCode;
    public Sprite icon;
    public bool triggerMode;
    
    public CutsceneStartTrigger()
    {
        this.triggerMode = true;
    }
    
    /// <summary>
    /// Entry point for other scripts; unlike OnTriggerEnter it ignores triggerMode and does not use
    /// owner.
    /// </summary>
    public virtual void StartAction(Transform owner)
    {
        StartCutsceneActions();
        GetComponent<Collider>().enabled = false;
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        if (triggerMode == false){ return; }
        // Only colliders on layer 8 start the cutscene; the collider is then disabled so the
        // trigger fires once.
        if (col.gameObject.layer != 8) {return;}
        StartCutsceneActions();
        GetComponent<Collider>().enabled = false;
    }

    public virtual void StartCutsceneActions()
    {
        levelControl = CutsceneHelper.FindLevelControl();

        if (destroyEnemies)
        {
            levelControl.DestroyAllEnemies();
        }
        
        CutsceneHelper.SetActive(enableForCutscene, true);
        CutsceneHelper.SetActive(disableForCutscene, false);

        // The cutscene object is activated before its CutsceneManager is used, so that manager's
        // Awake has already filled in the animation and black screen references.
        cutscene.SetActive(true);
        cutsceneManager = cutscene.GetComponent<CutsceneManager>();
        
        if (catchEndOfCutscene)
        {
            cutsceneManager.cutsceneStarter = gameObject;
        }

        cutsceneManager.FindPlayerAndCamera();
        cutsceneManager.PlayCutscene();
    }

    public virtual void CutsceneEnded()
    {
        if (playerNewPosition != null)
        {
            // The target rotation gets an extra 90 degrees about its own X axis before it is
            // applied to the player.
            Quaternion newRot = playerNewPosition.rotation * Quaternion.Euler(90, 0, 0);
            LevelControl.player.transform.position = playerNewPosition.position;
            LevelControl.player.transform.rotation = newRot;
        }

        CutsceneHelper.SetActive(enableAfterCutscene, true);
        CutsceneHelper.SetActive(disableAfterCutscene, false);

        // An empty noteCode adds no note; the icon is passed only when one is set.
        if (noteCode.Length > 0)
        {
            if (icon)
            {
                NoteHelper.AddNote(noteCode, icon);
            }
            else
            {
                NoteHelper.AddNote(noteCode);
            }
        }

        if (isLevelEnd)
        {
            PlayerPrefs.SetInt("DryStart", 1);
            LevelControl.gameGui.LoadNextLevel(nextLevel);
        }
    }

    public virtual void Main()
    {
    }
}

/*
 * Groups a Ubot's movement, combat, reaction and stab clips into one serializable object, so they
 * can be held as a single field of a component.
 */
using UnityEngine;

[System.Serializable]
public class StandartUbotAnimations
{
    public AnimationClip stay;
    public AnimationClip walk;
    public AnimationClip run;
    public AnimationClip aim;
    public AnimationClip shoot;
    public AnimationClip reload;
    public AnimationClip backStab;
    public AnimationClip frontStab;
    public AnimationClip getHit01;
    public AnimationClip getHit02;
    public AnimationClip turn;
    public AnimationClip tiltLeft;
    public AnimationClip tiltRight;
    public AnimationClip hearSound;
    public AnimationClip turnAroundRight;
    public AnimationClip turnAroundLeft;
    public AnimationClip runToStop;
    public AnimationClip strafe;
    public AnimationClip playerBackStabAni;
    /// <summary>
    /// MeleeGuyUbotExt.ReturnFrontstabAnimation returns this clip when health is 50 or less.
    /// </summary>
    public AnimationClip playerFrontStabAni;
}

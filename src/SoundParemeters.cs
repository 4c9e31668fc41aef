/*
 * Bundles a sound's source transform and panic force, sent with each HearSound message.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class SoundParemeters
{
    public Transform source;

    public float panicForce;

    public  SoundParemeters (Transform src, float pForce) 
    {
        source = src;
        panicForce = pForce;
    }
}

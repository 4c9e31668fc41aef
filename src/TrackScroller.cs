/*
 * Scrolls the _Offset of trackMat from 0 toward 1 at speed per second while scroll is set,
 * wrapping back to 0, and copies speed into a static value shared by every instance.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TrackScroller : MonoBehaviour
{
    public  Material trackMat;
    public float currentPos;

    public float speed = 1;

    [NonSerialized]
    public static float currentSpeed;

    public bool scroll;

    public virtual void StartScroll()
    {
        scroll = true;
    }

    public virtual void StopScroll()
    {
        scroll = false;
    }

    public virtual void Update()
    {
        if (!scroll){return;}

        currentPos += Time.deltaTime * speed;
        // With speed 1, one cycle takes about a second.
        if (currentPos > 1)
        {
            currentPos = 0;
        }
        trackMat.SetFloat("_Offset", currentPos);
        currentSpeed = speed;
    }

    public virtual void Main()
    {
    }

}

/*
 * Keeps the system cursor visible exactly while hideState is true, rechecked every frame, and each
 * press of C flips that flag.
 */
using System;
using UnityEngine;

[Serializable]
public class Cur : MonoBehaviour
{
    public bool hideState;
    
    public virtual void  Start()
    {
        Cursor.visible = hideState;
    }
    
    public virtual void  Update()
    {        
        Cursor.visible = hideState;

        if (Input.GetKeyDown("c")){
            hideState = !hideState;
        }
    }

    public virtual void Main()
    {
    }
}

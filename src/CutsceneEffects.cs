using System;
using UnityEngine;

[Serializable]
public class ActorMuzzle
{
    public MeshRenderer muzzleRenderer;
    public Light muzzleLight;
    
    public ActorMuzzle()
    {
    }
}

[Serializable]
public class CutsceneEffects : MonoBehaviour
{
    public ActorMuzzle[] actorMuzzles;
    public int lastActor;
    [NonSerialized]
    public GameObject bloodSplash;
    public Transform[] bloodPositions;

    public virtual void  Start()
    {
        bloodSplash = (GameObject)Resources.Load("Prefabs/Particles/BloodOrigin");
    }
    
    public virtual void  Update()
    {        
    }

    public virtual void TurnLightOn(int i)
    {
        // This cancels a pending off-switch and switches the last actor off at once, so rapid shots
        // keep the flash lit and an earlier actor's flash does not stay on.
        CancelInvoke();
        TurnLightOff();
        actorMuzzles[i].muzzleRenderer.enabled = true;
        actorMuzzles[i].muzzleLight.enabled = true;
        // A random roll angle makes each muzzle flash look different.
        float rollAngle = UnityEngine.Random.Range(0, 360);
        Vector3 angles = actorMuzzles[i].muzzleRenderer.transform.localEulerAngles;
        angles.z = rollAngle;
        actorMuzzles[i].muzzleRenderer.transform.localEulerAngles = angles;
        // Only the last actor is remembered for the pending off-switch.
        lastActor = i;
        Invoke("TurnLightOff", 0.05f);
    }

    public virtual void TurnLightOff()
    {
        actorMuzzles[lastActor].muzzleRenderer.enabled = false;
        actorMuzzles[lastActor].muzzleLight.enabled = false;
    }

    public virtual void GenerateBlood(int i)
    {
        GameObject splash = GameObject.Instantiate(bloodSplash, bloodPositions[i].position, Quaternion.identity);
        // The splash instance removes itself after one second.
        GameObject.Destroy(splash, 1);
    }

    public virtual void Main()
    {
    }
}

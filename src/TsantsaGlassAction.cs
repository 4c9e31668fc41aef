/*
 * On trigger entry this moves the camera, plays a one-off glass clip and then a loop, and stores
 * the entering transform. StartHeadTargeting and ReleaseHeadTarget switch head tracking on and
 * off. LateUpdate turns the head toward the target after animation has posed it, and Goduck and
 * Damn post the two messages.
 */
using UnityEngine;

[System.Serializable]
public class TsantsaGlassAction : MonoBehaviour {
	
	
	public Transform head ;
	[System.NonSerialized]
	public Quaternion lastHeadRotation  ;
	[System.NonSerialized]
	public float headAngle = 0f;
	public Transform tempTarget ;
	public Transform headTarget ;
	
	public Collider thisCollider ;
	public Animation ani ;
	
	[Header("Messages")]
	public string firstMessage ;
	public Sprite messagePic ;
	public string secondMessage ;
	
	[Header("Camera Move")]
	public Transform destinationObj ;	
	public float  moveTime = 5.0f;
	public float  holdTime =3.0f ;
	
	
	public new void  OnTriggerEnter ( Collider col   ){ 
		PlayerStateMachine.MoveCameraTo(destinationObj,moveTime,holdTime);
		thisCollider.enabled = false;
		ani.CrossFade("GlassShotDup");
		tempTarget = col.transform;
		// The loop starts once the first clip's length has elapsed.
		Invoke ("LoopAni", ani["GlassShotDup"].length);
	}
	
	public new void  LoopAni (){ 
		ani.CrossFade("GlassLoop");
	}
	
   	public new void  StartHeadTargeting (){ 
   		HeadStartPointTo(tempTarget);
	}
   
    public new void  HeadStartPointTo ( Transform target   ){ 
   		headTarget = target;
   		lastHeadRotation = head.rotation;
   	}
   	
   	public new void  ReleaseHeadTarget (){ 
   		headTarget = null;
   	}
   	
   	
   	public new void  LateUpdate (){ 
   		
   		if (headTarget)
		{
			// The angle between the direction to the target and this object's forward decides
			// whether the head follows.
			headAngle = Vector3.Angle(headTarget.position - head.position, transform.forward);		
			
			if ( headAngle < 70 )
			{
				// Aims 1.6 units above the target's position, then adds a -90 degree roll about z.
				Vector3 dir= 	(headTarget.position + new Vector3(0,1.6f,0) - head.position);
				Quaternion 	q = Quaternion.LookRotation(dir);
				q *= Quaternion.Euler(0, 0, -90);
				// Blending from the stored rotation rather than the animated pose carries the turn
				// across frames; at 60 fps the factor is about 0.33.
				head.rotation = Quaternion.Lerp(	lastHeadRotation,q,Time.deltaTime*20);
			}
			else
			    head.rotation = Quaternion.Lerp(	lastHeadRotation,head.rotation,Time.deltaTime*10);
			    		
			// Saved so that the next frame blends from this result.
			lastHeadRotation = head.rotation;
		}
   	}
   	
   	public new void  Goduck (){ 
		NoteHelper.AddMMS(firstMessage,messagePic);
	}
	
	public new void  Damn (){ 
		NoteHelper.AddSMS (secondMessage);
	}
}

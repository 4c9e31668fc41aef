/*
 * A one-shot trap trigger: the first matching collider disables this trigger and the sibling
 * DamRec collider, plays the trap animation and sound and sends GetDamage. A player hit also
 * forces a trapped animation and position, and EndAction releases the player and fades that clip
 * out over 0.3 seconds.
 */
using UnityEngine;

[System.Serializable]
public class TrapAction : MonoBehaviour
{	
	public Animation thisAni;
	
	public AnimationClip playerTrappedAni;
	public Collider thisCollider;
	public Collider enemyPartCollider;
	public AudioSource trapAudio;
	
	public float damage = 30.0f;
	
	public virtual void Start()
	{
		thisCollider = GetComponent<Collider>();
		enemyPartCollider = transform.parent.Find("DamRec").gameObject.GetComponent<Collider>();
		thisAni = transform.parent.Find("TrapAnimated").gameObject.GetComponent<Animation>();
	}
	
	public virtual void OnTriggerEnter(Collider col)
	{
		Transform root = col.transform.root;
		// The player case checks the root's layer. The other case checks the hit collider's own
		// layer, 12 or 11, and deals a fixed 100 damage instead of the damage field.
		if( root.gameObject.layer == 8)
		{	
			thisCollider.enabled = false;
			enemyPartCollider.enabled = false;
			thisAni.Play();
			trapAudio.Play();
			LevelControl.playerStateMachine.ExternalActionForced(playerTrappedAni,playerTrappedAni.length, 0.1f ,this.gameObject,true);
			LevelControl.playerStateMachine.PlaceRelativeExternal(transform,true,false);
			root.SendMessage("GetDamage",new DamageParams(transform,root.transform.position,20,damage));
		}
		else if(col.gameObject.layer == 12 || col.gameObject.layer == 11)
		{
			thisCollider.enabled = false;
			enemyPartCollider.enabled = false;
			thisAni.Play();
			trapAudio.Play();
			col.gameObject.SendMessage("GetDamage",new DamageParams(transform,col.gameObject.transform.position,20,100f));
		}
	}
	
	public virtual void EndAction()
	{
		LevelControl.playerStateMachine.EndExternalAction(true);
		LevelControl.playerStateMachine.StopExternalPositionChange();
		LevelControl.playerStateMachine.aniCont.thisAnimation.Blend(playerTrappedAni.name,0,0.3f);
	}
}

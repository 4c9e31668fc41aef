using UnityEngine;

[System.Serializable]
public class ArrivalBreakDoor : MonoBehaviour {
	public Transform[] spawners ; 
	public LevelControl levelControl ; 
	public Animation doorAnimation ; 
	public GameObject doorParticles ; 
	public AmbushGenerator ambushGen ; 

	public virtual void Start ()
	{ 
		levelControl =  GameObject.Find("_global").GetComponent<LevelControl>();
	} 
	//col is the object triggering this, player or an enemy.
	public virtual void OnTriggerEnter ( Collider col) 
	{
		//if we're not colliding with player - exit function
		if ( col.gameObject.layer != 8) return;
		doorAnimation.Play();
		var smoke =  Instantiate(doorParticles, doorAnimation.transform.position, Quaternion.identity);
		Destroy(smoke,10);
		SimpleGeneration();
		// The door's own enemies are spawned before the ambush starts, and the ambush then clears
		// existing enemies in FirstGeneration.
		ambushGen.StartAction();
	}

	public virtual void SimpleGeneration ()
	{
		for ( int i =  0; i < spawners.Length; i++)
		{
			EnemySpawner spawner =  spawners[ i].GetComponent<EnemySpawner>();
			spawner.GenerateNewEnemy();
		}
		// Deactivate the object to kill the script, song, and collider
		gameObject.SetActive ( false);
	}
}

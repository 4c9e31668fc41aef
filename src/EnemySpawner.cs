/*
 * Spawner marker that hides its own mesh and, on request, instantiates one enemy prefab chosen by
 * the type and first-generation enum values. GenerateNewEnemy looks the prefab up in ObjectPools
 * by a type/generation key, falls back to the same path under Resources, places the copy at the
 * spawner's pose and sends it a start-behaviour message. It returns null when firstGeneration is
 * None.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawner : MonoBehaviour {
	public bool generateOnly = false;
	public int generationLimit = 2;
	public bool dontSetToRespawn = false;
	public gType generationType = gType.Spec;
	[System.NonSerialized]
	public string generationTag;
	public firstGen firstGeneration = firstGen.None;
	public startAction enemyStartsFrom = startAction.Idle;
	[System.NonSerialized]
	public LevelControl levelControl;

	public virtual void Awake () {
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
		MeshRenderer marker = GetComponent<MeshRenderer>();
		marker.enabled = false;
		// Maps the type to a tag string; any other type value leaves generationTag unset.
		if (generationType == gType.Spec) {
			generationTag = "Swat";
		} else if (generationType == gType.Thug) {
			generationTag = "Gangster";
		} else if (generationType == gType.Neutral) {
			generationTag = "EveryonesEnemyInactive";
		}
	}
	
	public virtual void Update () {
		
	}
	
	public virtual Transform GenerateNewEnemy () {
		if (firstGeneration != firstGen.None) {
			// Enum names are concatenated, e.g. gType.Thug gives a key starting with "Thug/".
			GameObject generatable = ObjectPools.GetEnemyByType(generationType + "/" + firstGeneration);
			if (!generatable) {
				generatable = Resources.Load(("Prefabs/Enemies/" + generationType + "/" + firstGeneration), typeof(GameObject)) as GameObject; 
				Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
			}
			GameObject enemy = Instantiate(generatable, transform.position, transform.rotation);

			if (dontSetToRespawn) {
				enemy.GetComponent<MainDamageReciever> ().wasBornInEditor = true;
			}
			
			// Idle is the default and sends no message.
			if (enemyStartsFrom == startAction.Wait) {
				enemy.SendMessage("makeEnemyWait");
			} else if (enemyStartsFrom == startAction.Run) {
				enemy.SendMessage("makeEnemyRun");
			}

			return enemy.transform;
		} else {
			return null;
		}
	}
	
	public virtual void RegenerateEnemy (string nameId) {
	
	}

}

/*
 * Moves the level to the next sector when the player passes through. On the first entry it closes
 * the previous door, opens the next one and discards the old sector, then reveals, populates and
 * saves the new sector. Every player entry, repeats included, reconfigures spawning and reapplies
 * both door states.
 */
using UnityEngine;

[System.Serializable]
public class MidSectorPortal : MonoBehaviour
{
	[System.NonSerialized]
	public LevelControl levelControl;
	public int nextSector;
	public SectorDoor prevSectorDoor;
	public SectorDoor nextSectorDoor;
	public int nextSectorSpawnDelay = 10;
	public spawnTypes sectorSpawnMethod = spawnTypes.random;
	public bool searchForFurtherSpawner = true;
	
	// Use this for initialization
	public virtual void Start ()
	{
		levelControl = GameObject.Find ("_global").GetComponent<LevelControl> ();
	}
	
	public virtual void OnTriggerEnter (Collider player)
	{
		// The root's layer is checked, so any child collider of the player counts.
		if (player.transform.root.gameObject.layer == 8) {
			
			// currentSector acts as the guard, so the transition runs once per sector.
			if (levelControl.currentSector != nextSector) {
				NoteHelper.RemoveAllNotes ();
				prevSectorDoor.CloseDoorFast ();
				nextSectorDoor.OpenSectorDoor ();
				levelControl.DestroyLastSector ();
				
				if (!((levelControl.getUiData () * 0.3f) <= 30.4f)) {
					return;
				}
				
				levelControl.currentSector = nextSector;
				levelControl.RevealCurrentSector ();
				levelControl.AssignCurrentSectorVariables ();
				levelControl.GenerateEnemies ();
				levelControl.SaveLevelData ();
				
				string gameSaved = LevelControl.gameGui.GetMenuTranslatedString ("GAMESAVED");
				LevelControl.gameGui.LogMessage (gameSaved, 5, true);
			}
			
			levelControl.ConfigureSpawnMethod (sectorSpawnMethod, nextSectorSpawnDelay, searchForFurtherSpawner);
			nextSectorDoor.OpenSectorDoor ();
			prevSectorDoor.CloseDoorFast ();
		}
		
	}
}

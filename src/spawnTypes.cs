/// <summary>
/// How LevelControl respawns the enemies of a sector: at random times, in bursts, or only by script.
/// </summary>
public enum spawnTypes {
	random,
	burst,
	manual
}

/// <summary>
/// The side an EnemySpawner makes enemies for; the name is also the folder under Resources/Prefabs/Enemies.
/// </summary>
public enum gType {
	Spec,
	Thug,
	Neutral,
	Arena,
	Ambush
}

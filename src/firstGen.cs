/// <summary>
/// The kind of enemy an EnemySpawner makes first: the name of its prefab under Resources/Prefabs/Enemies/ under the gType folder.
/// None makes nothing.
/// </summary>
public enum firstGen {
	None,
	Ubot,
	ShieldGuy,
	GromSpecialUbot,
	HitGuy,
	MeleeGuy,
	SquareHead,
	SquareHeadBomber
}

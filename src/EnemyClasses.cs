/// <summary>
/// The side a bot fights; the name is the tag of its targets.
/// </summary>
public enum EnemyClasses {
	Swat,
	Gangster
}

/// <summary>
/// The sides from which a stab kills an enemy.
/// </summary>
public enum StabReactions {
	BothSides,
	BackOnly,
	FrontOnly
}

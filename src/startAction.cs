/// <summary>
/// What a freshly spawned enemy does first.
/// </summary>
public enum startAction {
	Idle,
	Wait,
	Run
}

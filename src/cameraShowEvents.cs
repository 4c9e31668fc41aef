/// <summary>
/// When an ambush shows its camera move: at its start, at its end, or both.
/// </summary>
public enum cameraShowEvents {
	StartAndEnd,
	StartOnly,
	EndOnly
}

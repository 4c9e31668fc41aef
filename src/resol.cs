/// <summary>
/// The screenshot size: the value plus one is the supersize factor.
/// </summary>
public enum resol {
	original
}

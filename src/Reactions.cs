/// <summary>
/// How a bot reacts to an empty magazine: values of 2 and above reload on the spot instead of seeking cover.
/// </summary>
public enum Reactions {
	Normal,
	Reckless = 2
}

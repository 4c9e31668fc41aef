/// <summary>
/// The background picture of a diary page.
/// </summary>
public enum diaryPicType {
	normal,
	tsanta
}

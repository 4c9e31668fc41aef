/*
 * A plain serializable pair of a level name and number, for inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class Levels : System.Object
{
	public string levelName;
	public int levelNumber;
}

/*
 * Holds a serializable 2D minimum and maximum pair, both starting at zero.
 */
using UnityEngine;

[System.Serializable]
public class Boundary
{
	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.zero;
}

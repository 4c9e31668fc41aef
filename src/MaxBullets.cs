/*
 * Per-weapon ammo caps that AmmoPickup compares current counts against.
 */
using UnityEngine;

[System.Serializable]
public class MaxBullets {
	public float autoBullets; 
	public float pistolBullets;
	public float shotgunBullets;
}

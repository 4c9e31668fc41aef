/*
 * Carries one hit to a GetDamage receiver: the shooter's transform, the world hit point, the push
 * force and the damage.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageParams
{
	public Transform shootSource;
	public Vector3 hitPoint;
	public float pushForce;
	public float damage;
	public DamageParams(Transform source, Vector3 hitp, float push, float dam)
	{
		shootSource = source;
		hitPoint = hitp;
		pushForce = push;
		damage = dam;
	}
}

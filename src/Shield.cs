/*
 * Spawns the sparks prefab at the reported hit point, with no rotation, each time GetDamage is
 * called.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
	public class Shield : MonoBehaviour
	{
		public GameObject sparks;
		
		public virtual void GetDamage(DamageParams damage)
		{
			Instantiate(sparks, damage.hitPoint, Quaternion.identity);
		}
		
		public virtual void Main()
		{
		}
	}

using System;
using UnityEngine;

/// <summary>
/// Base enemy type whose stab lookups return null, meaning the enemy has no stab animation.
/// </summary>
[Serializable]
public class ProtoEnemy : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual AnimationClip ReturnBackstabAnimation()
	{
		return null;
	}

	public virtual AnimationClip ReturnFrontstabAnimation()
	{
		return null;
	}

	public virtual void Main()
	{
	}
}

/*
 * Interaction point for the arena terminal: StartAction opens it through ArenaWaveGenerator and
 * ignores owner, while CloseAcess and OpenAcess toggle the collider cached in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaTerminalAction : MonoBehaviour
{
	public	Collider 			thisCollider;

	public void Awake ()
	{
		thisCollider = GetComponent<Collider>();
	}
	
	public void StartAction (Transform owner)
	{		
		ArenaWaveGenerator.OpenTerminal();		
	}
	
	public void CloseAcess()
	{
		thisCollider.enabled = false;
	}
	
	public void OpenAcess()
	{
		thisCollider.enabled = true;
	}
	
	public void Main(){}
}

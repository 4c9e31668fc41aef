/*
 * Declares an ArenaBot subclass that adds no members of its own.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class Slave : ArenaBot
{
}

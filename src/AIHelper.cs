/*
 * Static queries for bot AI: a distance check, a view-cone test, target searches around a
 * transform, and choices among the children of a patrol-point object. The three target searches
 * return a bool and pass the chosen Transform back through the static enemy field, so a caller
 * reads enemy right after a true result. A false result from FoundEnemy or FindRandomEnemyInRadius
 * leaves enemy unchanged. FoundEnemy and FoundBotEnemy test sight with InViewAngle plus a linecast
 * against layer 9, drawn between points 1.5 units above each transform.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityScript.Lang;

[Serializable]
public class AIHelper
{
    /// <summary>
    /// Static, so every bot shares one slot holding the last value any search wrote; read it before
    /// another search runs.
    /// </summary>
    [NonSerialized]
    public static Transform enemy;

    public static bool ArrivedAtPosition(Vector3 ai, Vector3 target, float stoppingDist)
    {
        if (UnityEngine.Vector3.Distance(ai, target) < stoppingDist)
        {
            return true;
        }
        return false;
    }

    public static bool FoundEnemy(Transform ai, float radius, float angle, int layer, string tag)
    {
        Collider[] colliders = Physics.OverlapSphere(ai.position, radius, layer);
        // Starting at radius keeps only candidates strictly inside it, and each later pick must be
        // closer still, so the loop ends on the nearest visible one: visible candidates at 8 then
        // 5 with radius 10 give 5.
        var minDist = radius;
        bool foundEnemy = false;
        foreach (Collider col in colliders)
        {
            if (col.tag == "Player" || col.tag == "EveryonesEnemy" || col.tag == tag)
            {
                Vector3 candidatePos = col.transform.position + new Vector3(0, 1.5f, 0);
                Vector3 pos = ai.position + new Vector3(0, 1.5f, 0);
                RaycastHit wall;
                // Sight fails if anything on layer 9 lies between the two raised points or the
                // candidate is outside the view cone.
                if (!Physics.Linecast(candidatePos, pos, out wall, 1<<9) && InViewAngle(ai, col.transform, angle))
                {
                    float dist = Vector3.Distance(col.transform.position, ai.position);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        enemy = col.transform;
                        foundEnemy = true;
                    }
                }
            }
        }
        return foundEnemy;
    }

    /// <summary>
    /// Unlike FoundEnemy, this sets enemy before the visibility test. It returns at the first
    /// candidate within radius that is visible, which need not be the nearest; when none is,
    /// enemy can end up holding one that was not visible.
    /// </summary>
    public static bool FoundBotEnemy(Transform ai, float radius, float angle, int layer, string tag)
    {
        Collider[] colliders = Physics.OverlapSphere(ai.position, radius, layer);
        var minDist = radius;
        foreach (Collider col in colliders)
        {
            // Unlike FoundEnemy, the Player tag is not accepted.
            if (col.tag == "EveryonesEnemy" || col.tag == tag)
            {
                float dist = Vector3.Distance(col.transform.position, ai.position);
                if (dist < minDist)
                {
                    enemy = col.transform;
                    Vector3 candidatePos = col.transform.position + new Vector3(0, 1.5f, 0);
                    Vector3 pos = ai.position + new Vector3(0, 1.5f, 0);
                    RaycastHit wall;
                    if (!Physics.Linecast(candidatePos, pos, out wall, 1<<9) && InViewAngle(ai, col.transform, angle))
                    {
                        minDist = dist;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    public static bool FindRandomEnemyInRadius(Transform ai, float radius, int layer, string selfTag)
    {
        Collider[] colliders = Physics.OverlapSphere(ai.position, radius, layer);
        Transform[] availableEnemies = new Transform[colliders.Length];
        int i = 0;
        foreach (Collider col in colliders)
        {
        	// Any collider in range qualifies unless tagged selfTag or EveryonesEnemyInactive,
        	// with no sight or angle test; matches are packed at the front, so i is their count.
        	if (col.tag != selfTag && col.tag != "EveryonesEnemyInactive")
        	{
        		availableEnemies[i] = col.transform;
        		i++;
			}
        }
        if(i > 0)
		{
            // Integer Random.Range excludes its maximum, so rand is 0 to i-1 and never picks an
            // empty slot.
            int rand = UnityEngine.Random.Range(0, i);
            enemy = availableEnemies[rand];
            return true;
        }
        return false;
    }

    public static bool InViewAngle(Transform ai, Transform enemyToSee, float angle)
    {
        Vector3 direction = enemyToSee.position - ai.position;
        // Vector3.Angle gives 0 to 180 degrees over the full 3D direction, so angle is a
        // half-cone: 60 accepts targets up to 60 degrees off forward on any side, above or below
        // included.
        float toActorAngle = Vector3.Angle(ai.forward, direction);
        if (toActorAngle < angle)
        {
            return true;
        }
        return false;
    }

    public static Vector3 FindSafePlace(Transform ai, Transform currentTarget, GameObject patrolPoints)
    {
        // Points from the threat to the bot; a point under 90 degrees off it lies on the bot's far
        // side from currentTarget.
        Vector3 forward = ai.position - currentTarget.position;
        // Fallback when no child passes the angle test; needs at least one child.
        Transform bestPoint = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0, patrolPoints.transform.childCount));
        float maxDist = 0;
        for (int i = 0; i < patrolPoints.transform.childCount; i++)
        {
            Vector3 direction = patrolPoints.transform.GetChild(i).position - ai.position;
            float toActorAngle = Vector3.Angle(forward, direction);
            if (toActorAngle < 90)
            {
                float dist = Vector3.Distance(ai.position, patrolPoints.transform.GetChild(i).position);
                // The farthest qualifying point wins: points 6 and 12 units away give the one at
                // 12.
                if (dist > maxDist)
                {
                    maxDist = dist;
                    bestPoint = patrolPoints.transform.GetChild(i);
                }
                continue;
            }
            continue;
        }
        return bestPoint.position;
    }

    public static Vector3 GetProbablisticPositionOf(Transform target)
    {
        RaycastHit wall;
        var pos = target.position + new Vector3(0, 1.5f, 0);
        // Casts up to 20 units along the target's facing from 1.5 units above it, layer 9 only,
        // and returns the hit point at that height, or else the target's own position.
        if (Physics.Raycast(pos, target.forward, out wall, 20, 1<<9))
        {
            return wall.point;
        }
        else
        {
            return target.position;
        }
    }

    /// <summary>
    /// Picks uniformly among the children other than currentPoint. Needs at least one child; if
    /// currentPoint is the only one, it returns null.
    /// </summary>
    public static Transform GetRandomPatrolPoint(GameObject patrolPoints, Transform currentPoint)
    {
        int count = 0;
        Transform[] availableTrans = new Transform[patrolPoints.transform.childCount];
        for (var i = 0; i < patrolPoints.transform.childCount; i++)
        {
            if (currentPoint != patrolPoints.transform.GetChild(i))
            {
                availableTrans[count] = patrolPoints.transform.GetChild(i);
                count++;
            }
        }
        Transform selected = availableTrans[UnityEngine.Random.Range(0, count)];
        return selected;
    }

    public static Transform GetNextPatrolPoint(GameObject patrolPoints, Transform ai)
    {
        if (!patrolPoints)
        {
            Debug.LogWarning("Probably bot don't get pp's yet");
            return null;
        }
        // Any child may be picked; no current point is excluded as GetRandomPatrolPoint does.
        var selected = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0, patrolPoints.transform.childCount));
        if (!selected)
        {
            Debug.LogError("Bot can't get random PP. Trying to get first PP");
            return patrolPoints.transform.GetChild(0);
        }
        return selected;
    }
}

/*
 * Creates reusable objects up front so gameplay moves existing instances instead of making new
 * ones: a ring of 15 wall-hole decals, small weapon-pickup pools and the enemy prefabs listed for
 * the current scene. Awake builds the pools, then loads the enemy list into static arrays that
 * GetEnemyByType searches by name. Dropping a weapon takes the entry at that weapon's cursor in
 * weaponIds and advances the cursor with ChangeToNextId, wrapping to 0. Entries that currently
 * have a parent are skipped, and the oldest free drop is reused.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ObjectPools : MonoBehaviour
{
    public GameObject[] wallHoles;

    /// <summary>
    /// Index of the decal the next PlaceNewHole moves; wraps back to 0 after the last.
    /// </summary>
    public int lastHoleId;

    public GameObject[] usps;

    public GameObject[] colts;

    public GameObject[] mp5s;

    public GameObject[] tompsons;

    public GameObject[] doubleGuns;

    public GameObject[] spas12s;

    public GameObject[] grenades;

    /// <summary>
    /// One drop cursor per DropWeapon id (0 to 5 for guns, 9 for grenades), each pointing at the
    /// pool entry to drop next.
    /// </summary>
    public int[] weaponIds;

    /// <summary>
    /// Enemy prefab names from the scene's load list; enemies holds the loaded prefab at the same
    /// index. Both are static, so all ObjectPools share them and the latest PopulateEnemies
    /// replaces them.
    /// </summary>
    [NonSerialized]
    public static string[] enemyPathList;

    [NonSerialized]
    public TextAsset pathListFile;

    public SceneParams scnParams;

    [NonSerialized]
    public static GameObject[] enemies;

    public virtual void Awake()
    {
        wallHoles = new GameObject[15];
        for(int i = 0; i < wallHoles.Length; i++)
        {
            // Each decal waits 100 units below this object until PlaceNewHole moves it.
            wallHoles[i] = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Meshes/Misc/PistolHoleDecal"), (transform.position + new Vector3(0, -100, 0)), Quaternion.identity);
        }

        lastHoleId = 0;
        usps = new GameObject[5];
        // PrepareWeaponPool fills the array passed in and returns that same array.
        usps = PrepareWeaponPool(usps, "USP Tactical");
        colts = new GameObject[5];
        colts = PrepareWeaponPool(colts, "Colt MK5");
        grenades = new GameObject[3];
        grenades = PrepareWeaponPool(grenades, "GrenadeMockup");
        // Ten slots so DropWeapon's ids, which reach 9, can index a cursor.
        weaponIds = new int[10];
        PopulateEnemies();
    }

    public virtual void PopulateEnemies()
    {
        // Needs a scene object named _SceneParameters with a SceneParams component; its scene name
        // picks which load list is read.
        scnParams = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
        pathListFile = (TextAsset)Resources.Load("Settings/EnemyLoadList" + scnParams.sceneName, typeof(TextAsset));
        if(!pathListFile)
        {
            Debug.LogWarning("There's no Enemy Load List for this level");
        }

        // A missing list leaves both arrays empty, so GetEnemyByType then warns and returns null
        // for any type. Each line of the file names one prefab.
        enemyPathList = pathListFile ? pathListFile.text.Split('\n') : new string[0];
        enemies = new GameObject[enemyPathList.Length];
        for(int i = 0; i < enemies.Length; i++)
        {
            // Resources.Load returns null for a name that matches no prefab, so such a line leaves
            // a null entry.
            enemies[i] = (GameObject)Resources.Load("Prefabs/Enemies/" + enemyPathList[i], typeof(GameObject));
        }
    }

    public static GameObject GetEnemyByType(string typeName)
    {
        GameObject enemy = null;
        // Requires PopulateEnemies to have run; the loop doesn't stop at a match, so with
        // duplicate lines the last one wins.
        for(int i = 0; i < enemyPathList.Length; i++)
        {
            if(enemyPathList[i] == typeName)
            {
                enemy = enemies[i];
            }
        }

        GameObject result;
        if(enemy == null)
        {
            Debug.LogWarning("Enemy type is not found in pool");
            result = null;
        }
        else
        {
            result = enemy;
        }

        return result;
    }

    public virtual void PlaceNewHole(Vector3 pos, Quaternion rot)
    {
        // Moves the oldest decal: after holes in slots 0 through 14, the 16th call reuses slot 0.
        wallHoles[lastHoleId].transform.position = pos;
        wallHoles[lastHoleId].transform.rotation = rot;
        lastHoleId = ChangeToNextId(lastHoleId, wallHoles.Length);
    }

    public virtual GameObject[] PrepareWeaponPool(GameObject[] pool, string weaponName)
    {
        for(int i = 0; i < pool.Length; i++)
        {
            UnityEngine.Object weaponObj;
            weaponObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Weapons/" + weaponName), (transform.position + new Vector3(0, -100, 0)), Quaternion.identity);
            // Renaming drops the suffix Instantiate adds, so the instance's name is the weapon
            // name GetWeaponId recognises.
            weaponObj.name = weaponName;
            pool[i] = (GameObject)weaponObj;
        }

        return pool;
    }

    /// <summary>
    /// Ids 0 to 5 and 9 select a pool and its cursor slot; any other id drops nothing. These ids
    /// start at 0, unlike GetWeaponId's.
    /// </summary>
    public virtual void DropWeapon(int id, Vector3 pos)
    {
        if(id == 0)
        {
            DropWeaponId(usps, pos, id);
        }

        if(id == 1)
        {
            DropWeaponId(colts, pos, id);
        }

        if(id == 2)
        {
            DropWeaponId(mp5s, pos, id);
        }

        if(id == 3)
        {
            DropWeaponId(tompsons, pos, id);
        }

        if(id == 4)
        {
            DropWeaponId(spas12s, pos, id);
        }

        if(id == 5)
        {
            DropWeaponId(doubleGuns, pos, id);
        }

        if(id == 9)
        {
            DropWeaponId(grenades, pos, id);
        }
    }

    /// <summary>
    /// Takes the 1-based id from GetWeaponId and returns the pool entry that will be dropped next.
    /// GetWeaponId puts the double gun before the Spas 12, DropWeapon's ids the other way round.
    /// </summary>
    public virtual Transform ReturnWeapon(int id)
    {
        // GetWeaponId's 0 for an unknown name becomes -1 here and falls through to null.
        int weapon = id - 1;
        if(weapon == 0)
        {
            return usps[weaponIds[weapon]].transform;
        }
        else if(weapon == 1)
        {
            return colts[weaponIds[weapon]].transform;
        }
        else if(weapon == 2)
        {
            return mp5s[weaponIds[weapon]].transform;
        }
        else if(weapon == 3)
        {
            return tompsons[weaponIds[weapon]].transform;
        }
        else if(weapon == 4)
        {
            return doubleGuns[weaponIds[5]].transform;
        }
        else if(weapon == 5)
        {
            return spas12s[weaponIds[4]].transform;
        }
        else
        {
            return null;
        }
    }

    public virtual void DropWeaponId(GameObject[] pool, Vector3 pos, int id)
    {
        // Keeps the requested position for the retry below.
        Vector3 originPos = pos;
        // An entry with no parent is free to drop; one with a parent is in use, so the cursor
        // moves to the next entry and the drop is retried there.
        if(pool[weaponIds[id]].transform.parent == null)
        {
            pool[weaponIds[id]].transform.position = pos + new Vector3(0, 0.1f, 0);
            // Lays the weapon on its side 0.1 units above the point, then spins it about its local
            // x axis by a whole-degree angle from 0 to 359.
            pool[weaponIds[id]].transform.rotation = new Quaternion() {eulerAngles = new Vector3(0f, 90f, 90f)};
            pool[weaponIds[id]].transform.Rotate(new Vector3(UnityEngine.Random.Range(0, 360), 0, 0));
            // Sent with the default options, so Unity logs an error if no component on the weapon
            // handles Renew.
            pool[weaponIds[id]].SendMessage("Renew");
            weaponIds[id] = ChangeToNextId(weaponIds[id], pool.Length);
        }
        else
        {
            weaponIds[id] = ChangeToNextId(weaponIds[id], pool.Length);
            DropWeaponId(pool, originPos, id);
        }
    }

    /// <summary>
    /// Maps a weapon name to the 1-based id ReturnWeapon takes; names must match exactly, and an
    /// unknown name gives 0.
    /// </summary>
    public virtual int GetWeaponId(string wName)
    {
        int result;
        if(wName == "USP Tactical")
        {
            result = 1;
        }
        else if(wName == "Colt MK5")
        {
            result = 2;
        }
        else if(wName == "Mp5")
        {
            result = 3;
        }
        else if(wName == "Tompson")
        {
            result = 4;
        }
        else if(wName == "DoubleGun")
        {
            result = 5;
        }
        else if(wName == "Spas 12")
        {
            result = 6;
        }
        else
        {
            Debug.Log("there is no such weapon as " + wName);
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Advances a ring index: with limit 5, 3 gives 4 and 4 gives 0.
    /// </summary>
    public virtual int ChangeToNextId(int id, int limit)
    {
        int newId;
        newId = id + 1;
        if(newId == limit)
        {
            newId = 0;
        }

        return newId;
    }

    public virtual void Main()
    {
    }
}

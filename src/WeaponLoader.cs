/*
 * Instantiates weapon prefabs by id from a Resources settings file of colon-separated lines, which
 * is loaded and split into static fields only once.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponLoader : MonoBehaviour
{
    [NonSerialized]
    public static TextAsset setFile;
    [NonSerialized]
    public static string[] setList;
    
    public WeaponLoader()
    {
    }

    public static void LoadWeaponFile()
    {
        if(setFile == null){
            setFile = (TextAsset) Resources.Load("Settings/WeaponLoadInfo", typeof(TextAsset));
            setList = setFile.text.Split('\n');
        }
    }
    
    public static Transform GetWeaponById(int id)
    {
        LoadWeaponFile();
        // id picks a line of the file, and that line's third colon field is the prefab's Resources
        // path.
        string[] data = setList[id].Split(':');
        GameObject prefab = (GameObject) Resources.Load(data[2], typeof(GameObject));
        GameObject weapon = (GameObject) GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // Drops the (Clone) suffix that Unity adds to instantiated names.
        weapon.name = prefab.name;
        return weapon.transform;
    }

    public virtual void Main()
    {
    }
}

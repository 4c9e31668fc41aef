/*
 * Loads a language file from Resources/Languages as alternating key and value lines into a table,
 * and looks texts up by key.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TextManager
{
    private Hashtable textTable;
    public String filename;
    
    public TextManager(string mypath)
    {
        filename = mypath;
        LoadLanguage(filename);
    }
    
    public virtual bool LoadLanguage(string filename)
    {
        string path = "Languages/" + filename;
        TextAsset file = (TextAsset)Resources.Load(path, typeof(TextAsset));
        if (file == null)
        {
            Debug.Log(path + " file not found.");
            return false;
        }

        if (textTable == null)
        {
            textTable = new Hashtable();
        }

        // Reloading replaces all previous entries.
        textTable.Clear();

        StringReader strReader = new StringReader(file.text);

        String key = null;
        String value = null;
        while (true)
        {
            key = strReader.ReadLine();
            value = strReader.ReadLine();
            // Reading stops at the first missing line, so a final key without a value is dropped;
            // Hashtable.Add throws on a repeated key.
            if (key != null && value != null)
            {
                textTable.Add(key, value);
            }
            else
            {
                break;
            }
        }

        strReader.Close();

        return true;
    }

    public virtual string GetText(string key)
    {
        // A key that is not in the table returns null.
        return ((string)textTable[key]);
    }
}

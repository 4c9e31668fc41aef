/*
 * Keeps the player's level, experience and money as static state. LoadExpData restores level and
 * experience from PlayerPrefs and reads the per-level table. UpdateExpData applies the current
 * level's row, and GainExp adds money and may advance a level. LoadExpData must run first, since
 * it sets the storage keys and the table the other methods use.
 */
using UnityEngine;

[System.Serializable] public class Cred
{
	public float credits;
	public Cred(float c)
	{
		credits = c;
	}
}

[System.Serializable] public class Exp
{
	[System.NonSerialized] public static int    currentLvl;
	[System.NonSerialized] public static float  currentExp;
	[System.NonSerialized] public static int    maxPR;
	[System.NonSerialized] public static int    maxBL;
	[System.NonSerialized] public static int    maxSS;
	[System.NonSerialized] public static int    maxGN;
	[System.NonSerialized] public static float  cache;
	[System.NonSerialized] public static float  cacheM;
	[System.NonSerialized] public static string [] expList;
	[System.NonSerialized] public static string currentExpString;
	[System.NonSerialized] public static float  expToUpgrade;
	[System.NonSerialized] public static bool   lastLvl;
		
		
	[System.NonSerialized] public static string levelKey;
	[System.NonSerialized] public static string expKey;

	public static void LoadExpData()
	{
		levelKey = "ExpLvlW4";
		expKey = "ExpExpW4";
		if (!PlayerPrefs.HasKey(levelKey))
		{
			currentLvl = 0;
		}
		else
		{
			currentLvl = PlayerPrefs.GetInt(levelKey);
		}		
		if (!PlayerPrefs.HasKey(expKey))
		{
			currentExp = 0;
		}
		else
		{
			currentExp = PlayerPrefs.GetFloat(expKey);
		}
		
		TextAsset expDataList = (TextAsset)Resources.Load("Settings/Exp", typeof(TextAsset));
		expList = expDataList.text.Split('\n');	
		UpdateExpData();
	}
	
	public static void UpdateExpData()
	{	
		string [] lvlPart;
		// Each row is colon-separated. Fields 1 to 4 are integer limits, three of which GainExp
		// copies into the weapon's maximum bullets. Field 5 is the money multiplier, 6 the
		// experience threshold, 7 a last-level flag and 8 a floor for cache. Field 0 is not read.
		lvlPart = (expList[currentLvl].Split(':'));
		maxPR = int.Parse(lvlPart[1]);
		maxBL = int.Parse(lvlPart[2]);
		maxSS = int.Parse(lvlPart[3]);
		maxGN = int.Parse(lvlPart[4]);
		cacheM = float.Parse(lvlPart[5], System.Globalization.CultureInfo.InvariantCulture);
		expToUpgrade = float.Parse(lvlPart[6], System.Globalization.CultureInfo.InvariantCulture);
	
		
		float cacheBuf = float.Parse(lvlPart[8], System.Globalization.CultureInfo.InvariantCulture);
		
		// cache is raised to the row's floor but never lowered by it.
		if (cache < cacheBuf)
		{
			cache = cacheBuf;	
		}
		
		if (int.Parse(lvlPart[7]) > 0)
		{
			lastLvl = true;
		}
		else
		{
			lastLvl = false;
		}
	}

	public static void GainExp(float exp, Cred reward)
	{
		// Money is rounded while the message shows the raw product; e.g. 10 credits at cacheM 1.25
		// adds 12, because Mathf.Round rounds halves to even, but shows "+12.5$".
		cache += Mathf.Round(reward.credits*cacheM);
		
		InGameGUI.ArenaMessage("+"+(reward.credits*cacheM)+"$");
		
		InGameGUI.UpdateArenaStats();
		
		//check for lvl
		
		if(lastLvl){}
		else
		{
			currentExp += exp;		
			// The comparison is strict: with a threshold of 200, reaching 205 levels up and drops
			// the 5 surplus, while exactly 200 does not. A call advances at most one level.
			if (currentExp > expToUpgrade)	//have upgrade
			{
				currentLvl ++;
				currentExp = 0;
				PlayerPrefs.SetInt(levelKey, currentLvl);
				PlayerPrefs.SetFloat(expKey, 0);
				UpdateExpData();
				SaveExp();
				InGameGUI.MakeWaveMessage(GetTranslate.ByCode("LEVELUP"), 1);
				
				LevelControl.playerWeapon.maximumBullets.pistolBullets = maxPR;
				LevelControl.playerWeapon.maximumBullets.autoBullets = maxBL;
				LevelControl.playerWeapon.maximumBullets.shotgunBullets = maxSS;
			}
			InGameGUI.UpdateArenaStats();		
		}
	}
	public static void SaveExp()
	{
		PlayerPrefs.SetInt(levelKey, currentLvl);
		PlayerPrefs.SetFloat(expKey, currentExp);
		
		PlayerPrefs.Save();
	}
}

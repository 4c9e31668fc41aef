/*
 * Static arena store. Configure loads the weapon and support lists, places the terminal prefab
 * under the menu canvas, caches its text and bar widgets and sends Initialize to every child.
 * Purchases subtract from Exp.cache, update weaponStatus and the player weapon, then broadcast
 * Refresh so buttons re-check what they can afford. OpenStore and CloseStore show or hide the
 * terminal and swap cursor, HUD and time scale, so Configure must run before any other call.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ArenaStore
{
	[System.NonSerialized]	 public static GameObject arenaTerminal;
	[System.NonSerialized]   public static int slot1WeaponId = 1;
	[System.NonSerialized]	 public static GameObject global;
	/// <summary>
	/// Indexed by weapon id from the weapon list; 1 means bought. Configure sizes it to 20, so ids
	/// 0–19 are valid.
	/// </summary>
	[System.NonSerialized]	 public static int[] weaponStatus;
	
	
	[System.NonSerialized]	 public static TextAsset setFile;
	[System.NonSerialized]	 public static string[] setList;
	/// <summary>
	/// The slot number is 1-based (1 or 2) and indexes SlotButton as selectedSlot-1.
	/// </summary>
	[System.NonSerialized] public static int selectedSlot;
	[System.NonSerialized] public static Button[] SlotButton;
	[System.NonSerialized] public static int slot2WeaponId;
	
	[System.NonSerialized] public static Text	lvlText;
	[System.NonSerialized] public static Image	expBar;
	[System.NonSerialized] public static Text	cacheText;
	[System.NonSerialized] public static Animation cacheAni;
	[System.NonSerialized] public static Text	pistolBulletText;
	[System.NonSerialized] public static Text	smgText;
	[System.NonSerialized] public static Text	shotgunText;
	[System.NonSerialized] public static Text	grenadesText;
	[System.NonSerialized] public static Text	medPackText;
	
	
	[System.NonSerialized] public static Transform weaponStore;
	[System.NonSerialized] public static Transform ammoStore;
	[System.NonSerialized] public static Transform supportStore;
	
	[System.NonSerialized] public static TextAsset supportFile;
	[System.NonSerialized] public static string[] supportList;	
	
	
	
	
	
	public static void Configure()
	{
		weaponStatus = new int[20];
		// Weapon id 1 starts as owned, which matches the default slot1WeaponId.
		weaponStatus[1] = 1;
		
		SlotButton = new Button[2];
		selectedSlot = 1;
		
		setFile = (TextAsset)Resources.Load("Settings/ArenaWeapon", typeof(TextAsset));
		// Each line is one weapon entry. BuyWeapon splits it on ':' and reads the cost from field
		// 2 and the prefab resource path from field 3.
		setList = setFile.text.Split("\n"[0]);
		
		supportFile = (TextAsset)Resources.Load("Settings/ArenaSupport", typeof(TextAsset));
		// Uses the same line and field layout as the weapon list and is read by BuySupport.
		supportList = supportFile.text.Split("\n"[0]);
		
		arenaTerminal = (GameObject)Resources.Load("Prefabs/Gui/Arena/ArenaTerminal", typeof(GameObject));
		if(!arenaTerminal)
		{
			Debug.LogWarning("Can't find terminal prefab");
		}
		arenaTerminal = GameObject.Instantiate(arenaTerminal,Vector3.zero,Quaternion.identity);
		
		weaponStore = arenaTerminal.transform.Find("WeaponStore");
		ammoStore = arenaTerminal.transform.Find("AmmoStore");
		supportStore = arenaTerminal.transform.Find("SupportStore");
		
		// The stores are activated before the Initialize broadcast below because SendMessage skips
		// inactive objects.
		weaponStore.gameObject.SetActive(true);
		ammoStore.gameObject.SetActive(true);
		supportStore.gameObject.SetActive(true);
			
		// Runs before any stats text is filled, because it treats each Text's current content as a
		// translation code.
		TranslateAllMenus();
		
		
		//stats
		lvlText = arenaTerminal.transform.Find("MoneyNCache/Lvl").GetComponent<Text>();
		expBar  = arenaTerminal.transform.Find("MoneyNCache/ExpBar").GetComponent<Image>();
		cacheText = arenaTerminal.transform.Find("MoneyNCache/D").GetComponent<Text>();
		
		cacheAni =  cacheText.gameObject.GetComponent<Animation>();
		
		pistolBulletText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/PB/Count/BulletText").GetComponent<Text>();
		smgText =  arenaTerminal.transform.Find("AmmoStore/CurrentStats/SMG/Count/BulletText").GetComponent<Text>();
		shotgunText =  arenaTerminal.transform.Find("AmmoStore/CurrentStats/SG/Count/BulletText").GetComponent<Text>();
		grenadesText =  arenaTerminal.transform.Find("AmmoStore/CurrentStats/GREN/Count/BulletText").GetComponent<Text>();
		medPackText =  arenaTerminal.transform.Find("AmmoStore/CurrentStats/HP/Count/BulletText").GetComponent<Text>();
		UpdateStats();
		
		
		
		global = GameObject.Find("_global");// меню это дочерний обьект global
		Transform menuCanvas = global.transform.Find("/_global/Menu Canvas");
		
		// SetParent keeps the world transform by default, so the scale is reset to 1 afterwards to
		// undo any canvas scaling.
		arenaTerminal.transform.SetParent(menuCanvas);
		arenaTerminal.transform.localScale = new Vector3(1,1,1);
		
		
		Transform[] allTr = arenaTerminal.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTr)
		{
			tr.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		}
		// The terminal stays hidden until OpenStore.
		arenaTerminal.SetActive(false);
	}
	
	
	
	public static void TranslateAllMenus()
	{
		Text[] allTexts = arenaTerminal.GetComponentsInChildren<Text>(true);
		foreach(Text txt in allTexts)
		{
			string code = txt.text;
			string translated = GetTranslate.ByCode(code);
			if(translated != null)
			{	
				txt.text = translated;
			}
			else
			{
				// A missing code keeps its original text and is written to System.Console, not the
				// Unity log.
				System.Console.WriteLine(code + " not found in translation");
			}
		}
	}
	
	public static bool IsWeaponBought(int id)
	{
		if(weaponStatus[id] == 1)
			return true;
		return false;	
	}
	
	public static void BuyWeapon(int id)
	{		
		string[] data = setList[id].Split(":"[0]);		
		
		bool weaponTaken = false;
		
		// A weapon already held in either slot is rejected with no charge and no slot change.
		for(int i=0; i<2; i++)
		{	
			if(SlotButton[i].gameObject.GetComponent<ArenaWeaponSlot>().currentWeaponId == id)
			{	
				weaponTaken =true;
			}
			
		}
		if(weaponTaken)
		{
			MonoBehaviour.print("already have this weapon");
			return;
		}
		
		// Only the first purchase of an id charges. Buying it again later just equips it into the
		// selected slot for free.
		if(!IsWeaponBought(id))
		{
			float cost = float.Parse(data[2]);
			Exp.cache -= cost;
			weaponStatus[id] = 1;
			UpdateStats();
		}
		SlotButton[selectedSlot-1].gameObject.SendMessage("UpdateSlot",id);
		
		Transform[] allTr = arenaTerminal.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTr)
		{
			// After the charge, buttons compare Exp.cache with their price again.
			tr.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
		
		GameObject weapon = (GameObject)Resources.Load(data[3],typeof(GameObject));			
		GameObject instWeapon;		
		
		instWeapon = GameObject.Instantiate(weapon);
		// A fresh instance is created on every call, including when an owned weapon is equipped
		// again.
		LevelControl.playerWeapon.SetBoughtWeapon(instWeapon.transform,selectedSlot);
	}
	
	public static void UpdateStats()
	{
		cacheText.text = "$" + Exp.cache;
		
		// Rewinding to time 0 and crossfading with zero fade restarts the TextBump animation on
		// every update, even mid-play.
		cacheAni["TextBump"].normalizedTime = 0;
		cacheAni.CrossFade("TextBump",0);
		
		expBar.fillAmount = Exp.currentExp/Exp.expToUpgrade;
		lvlText.text = "LVL:" + Exp.currentLvl;
	}
	
	public static void UpdateAmmo()
	{
		pistolBulletText.text = LevelControl.playerWeapon.mm42 + "/" + Exp.maxPR;// пока пистолет будет 42 глоком
		smgText.text = LevelControl.playerWeapon.bullets + "/" + Exp.maxBL;
		shotgunText.text = LevelControl.playerWeapon.shells + "/" + Exp.maxSS;
		grenadesText.text = LevelControl.playerWeapon.grenades + "/" + Exp.maxGN;
		// The health pack shows a count out of 1, matching BuyAmmo's limit of one pack.
		medPackText.text = LevelControl.playerWeapon.gotHealthPack + "/1";
	}
	
	public static void OpenStore()
	{
		arenaTerminal.SetActive(true);
		
		// All three stores are activated so their children receive Refresh. Ammo and support are
		// hidden again below, which leaves the weapon store showing. Support children are not
		// refreshed here.
		weaponStore.gameObject.SetActive(true);
		ammoStore.gameObject.SetActive(true);
		supportStore.gameObject.SetActive(true);
		
		Transform[] allTr = weaponStore.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTr)
		{
			tr.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
		Transform[] allTra = ammoStore.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTra)
		{
			tr.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
		
		UpdateStats();
		UpdateAmmo();
		
		ammoStore.gameObject.SetActive(false);
		supportStore.gameObject.SetActive(false);
		
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.Confined;
		InGameGUI.arenaStats.gameObject.SetActive(false);
		LevelControl.guiHolder.gameObject.SetActive(false);
		
		
		arenaTerminal.transform.localPosition = new Vector3(0,0,1);
		
		// Slows the game to 1% speed while the store is open. CloseStore writes back 1 and 0.02
		// rather than the earlier values.
		Time.timeScale = 0.01f;
		Time.fixedDeltaTime = 0.001f;
	}
	
	public static void CloseStore()
	{
		weaponStore.gameObject.SetActive(false);
		ammoStore.gameObject.SetActive(false);
		supportStore.gameObject.SetActive(false);
		
		Cursor.visible = false;
		
		arenaTerminal.SetActive(false);
		
		Cursor.lockState = CursorLockMode.Locked;
		InGameGUI.arenaStats.gameObject.SetActive(true);
		InGameGUI.UpdateArenaStats();
		LevelControl.guiHolder.gameObject.SetActive(true);
		
		Time.fixedDeltaTime = 0.02f;
		Time.timeScale = 1;
	}
	
	public static void BuyAmmo(int type, float cost, int count)
	{	
		// Types are 0 mm42, 1 bullets, 2 shells, 3 grenades and 4 health pack. The cost is charged
		// only when the current count is below its Exp maximum, or when no pack is held, and
		// grenades and packs ignore count.
		if(type == 0)
		{
			if(LevelControl.playerWeapon.mm42 < Exp.maxPR)
			{	
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddMm42(count);
				UpdateStats();
			}
		}
		else if(type == 1)
		{
			if(LevelControl.playerWeapon.bullets < Exp.maxBL)
			{	
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddBullets(count);
				UpdateStats();
			}
		}
		else if(type == 2)
		{
			if(LevelControl.playerWeapon.shells < Exp.maxSS)
			{	
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddShells(count);
				UpdateStats();
			}
		}
		else if(type == 3)
		{
			if(LevelControl.playerWeapon.grenades < Exp.maxGN)
			{	
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddGrenade();
				UpdateStats();
			}
		}
		else if(type == 4)
		{
			if(LevelControl.playerWeapon.gotHealthPack != 1)
			{	
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddHealthPack();
				UpdateStats();
			}
		}
		// Any other type charges nothing but still redraws the counts and refreshes the buttons.
		UpdateAmmo();
		Transform[] allTr = arenaTerminal.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTr)
		{
			tr.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
	}	
	
	public static void BuySupport(int id)
	{
		string[] data = supportList[id].Split(":"[0]);		
		float cost = float.Parse(data[2]);
		// The cost is charged before spawning, and the support prefab is placed at
		// ArenaWaveGenerator.supportSpawn.
		Exp.cache -= cost;
		UpdateStats();
		
		GameObject toSpawn = (GameObject)Resources.Load(data[3],typeof(GameObject));			
		GameObject instSupport = GameObject.Instantiate(toSpawn,ArenaWaveGenerator.supportSpawn.position,ArenaWaveGenerator.supportSpawn.rotation);
		
		Transform[] allTr = arenaTerminal.GetComponentsInChildren<Transform>(true);
		foreach(Transform tr in allTr)
		{
			tr.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
}

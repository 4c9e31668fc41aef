/*
 * Shop button for an arena weapon, read from Settings/ArenaWeapon in the same colon-separated
 * format as the support buttons. Clicking it calls ArenaStore.BuyWeapon. A weapon that ArenaStore
 * reports as bought shows the WEAPONOPENED text instead of a price and is not gated by Exp.cache.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArenaWeaponButton : MonoBehaviour
{
	[NonSerialized] public int lvl;
	[NonSerialized] public string nameCode;
	[NonSerialized] public string name;
	[NonSerialized] public int price;
	
	[NonSerialized] public Button butt;
	[NonSerialized] public Sprite icon;
	
	[Header("Components")]
	public Text lvlText;
	public Image lvlPic;
	
	public Image weaponIcon;
	public Text weaponPriceText;
	public Text weaponNameText;				

	[Header("Settings")]
	public int id;

	public void Start ()
	{

	}

	public void Initialize()
	{
		butt = this.GetComponent<Button>();
		butt.onClick.AddListener(() => { this.BuyThis(); });			

		TextAsset itemsData = (TextAsset)Resources.Load(@"Settings/ArenaWeapon", typeof(TextAsset));				
		string[] weaponsArr = itemsData.text.Split('\n');
		var weaponData = weaponsArr[id].Split(':');

		icon = (Sprite)Resources.Load(weaponData[4], typeof(Sprite));
		weaponIcon.sprite = icon;
		
		weaponNameText.text = weaponData[0];
		weaponNameText.text = GetTranslate.ByCode(weaponNameText.text);
		
		lvl = int.Parse(weaponData[1]);
		if (Exp.currentLvl < lvl)
		{
			butt.interactable = false;
			lvlPic.color = Color.red;
		}
		else
		{
			butt.interactable = true;
			lvlPic.color = Color.white;
		}
		lvlText.text = "LVL" + weaponData[1];
			
		price = int.Parse(weaponData[2]);
		weaponPriceText.text = "$" + weaponData[2];
		// In Initialize, a bought weapon keeps only the level gate; Refresh handles it
		// differently.
		if(!ArenaStore.IsWeaponBought(id))
		{
			if (Exp.cache < price)
			{
				butt.interactable = false;
			}
		}
		else
		{
			weaponPriceText.text = GetTranslate.ByCode("WEAPONOPENED");
		}

	}
	
	public void Refresh()
	{				
		if (Exp.currentLvl < lvl)
		{
			butt.interactable = false;
			lvlPic.color = Color.red;
		}
		else
		{
			butt.interactable = true;
			lvlPic.color = Color.white;
		}
		// This runs after the level test, so a bought weapon is made clickable even below its
		// level. Only an unbought weapon is disabled when Exp.cache is under the price.
		if(ArenaStore.IsWeaponBought(id))
		{
			weaponPriceText.text = GetTranslate.ByCode("WEAPONOPENED");
			butt.interactable = true;
		}
		else if (Exp.cache < price)
		{
			butt.interactable = false;
		}
	}

	public void OnEnable()
	{
		if (!butt)
		{
			butt = this.GetComponent<Button>();
		}
		Refresh();
	}

	public void BuyThis()
	{
		ArenaStore.BuyWeapon(id);
	}
	
	public void Main(){}
}

/*
 * Drives one shop button for an arena support item. Initialize reads line id of the
 * Settings/ArenaSupport text resource, fills in the icon, the translated name, the level and the
 * price, and wires the click to ArenaStore.BuySupport. Refresh, which OnEnable calls, reapplies
 * the level and price gates against Exp.currentLvl and Exp.cache.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArenaSupportButton : MonoBehaviour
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
	
	public Image supportIcon;
	public Text supportPriceText;
	public Text supportNameText;				

	[Header("Settings")]
	public int id;

	public void Start ()
	{

	}

	public void Initialize()
	{
		butt = this.GetComponent<Button>();
		butt.onClick.AddListener(() => { this.BuyThis(); });			

		// Each line is colon-separated: field 0 is the name code, 1 the level, 2 the price and 4 a
		// Resources sprite path. int.Parse throws if field 1 or 2 is not a number.
		TextAsset itemsData = (TextAsset)Resources.Load(@"Settings/ArenaSupport", typeof(TextAsset));				
		string[] supportsArr = itemsData.text.Split('\n');
		var supportData = supportsArr[id].Split(':');

		icon = (Sprite)Resources.Load(supportData[4], typeof(Sprite));
		supportIcon.sprite = icon;
		
		supportNameText.text = supportData[0];
		supportNameText.text = GetTranslate.ByCode(supportNameText.text);
		
		lvl = int.Parse(supportData[1]);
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
		lvlText.text = "LVL" + supportData[1];
			
		price = int.Parse(supportData[2]);
		supportPriceText.text = "$" + supportData[2];	
		if (Exp.cache < price)
		{
			butt.interactable = false;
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
		// The price test comes after the level test, so it can only disable. For example, with the
		// level met but Exp.cache at 50 against a price of 100, the button stays off.
		if (Exp.cache < price)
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
		// Before Initialize, lvl and price are 0, so this enables the button for any non-negative
		// level and Exp.cache.
		Refresh();
	}

	public void BuyThis()
	{
		ArenaStore.BuySupport(id);
	}
	
	public void Main(){}
}

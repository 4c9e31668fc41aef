/*
 * One of two loadout slot buttons. Initialize registers its Button in ArenaStore.SlotButton and
 * tints it. SelectSlot stores the one-based choice in ArenaStore.selectedSlot and recolors both
 * slots. UpdateSlot shows the icon of an ArenaStore.setList entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArenaWeaponSlot : MonoBehaviour
{
	public int slotId;
	public Button slotButton;
	public Image weaponIcon;
	
	public int currentWeaponId;
	
	public void Initialize()
	{
		slotButton = this.GetComponent<Button>();
		slotButton.onClick.AddListener(() => { this.SelectSlot(); });

		ArenaStore.SlotButton[slotId] = slotButton;
		
		//select currentSlot
		if(ArenaStore.selectedSlot == slotId + 1)
		{
			// selectedSlot is one-based: slot 0 is highlighted in green when it holds 1, and other
			// slots are gray.
			var slotColor = new Color(0.7f, 0.9f, 0.38f, 1f);
			var colors = slotButton.colors;
			colors.normalColor = slotColor;
			slotButton.colors = colors;
		}else{
			var slotColor = Color.gray;
			var colors = slotButton.colors;
			colors.normalColor = slotColor;
			slotButton.colors = colors;					
		}
	}

	public void SelectSlot()
	{
		ArenaStore.selectedSlot = slotId + 1;
		
		// Reads SlotButton[0] and [1], so both slots must be initialized before either is clicked.
		for(var i = 0; i < 2; i++)
		{
			//select currentSlot
			if(i == slotId)
			{
				var slotColor = new Color(0.7f, 0.9f, 0.38f, 1f);
				var colors = ArenaStore.SlotButton[i].colors;
				colors.normalColor = slotColor;
				ArenaStore.SlotButton[i].colors = colors;				
			}else{
				var slotColor = Color.gray;
				var colors = ArenaStore.SlotButton[i].colors;
				colors.normalColor = slotColor;
				ArenaStore.SlotButton[i].colors = colors;					
			}
		}		
	}
	
	public void UpdateSlot(int weaponId)
	{		
		// Field 4 of the colon-separated entry is the Resources sprite path.
		var weaponData = ArenaStore.setList[weaponId].Split(':');

		weaponIcon.sprite = (Sprite)Resources.Load(weaponData[4], typeof(Sprite));
		
		currentWeaponId = weaponId;
	}

	public void Main(){}
}

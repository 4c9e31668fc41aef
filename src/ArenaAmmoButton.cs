/*
 * Shows an ammo price and amount, passes clicks to ArenaStore.BuyAmmo with its type, price and
 * count, and stays clickable only while Exp.cache covers the price. The store sends Initialize
 * once and Refresh after purchases.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ArenaAmmoButton : MonoBehaviour
{
	public float price;
	public int addCount;
	public int type;	
	
	[Header("components")]
	public Text priceText;
	public Text countText;
	public Button butt;
	
	public virtual void Initialize()
	{	
		butt = GetComponent<Button>();
		butt.onClick.AddListener(  ()=> {BuyAmmo(); } );
		priceText.text = "$" + price;
		countText.text = addCount + "";
		if(Exp.cache >= price)
		{
			butt.interactable = true;
		}		
		else
		{
			butt.interactable = false;
		}
	}
	
	public virtual void BuyAmmo()
	{
		ArenaStore.BuyAmmo(type,price,addCount);
	}
	
	public virtual void Refresh()
	{		
		if(Exp.cache >= price)
		{
			butt.interactable = true;
		}		
		else
		{
			butt.interactable = false;
		}
	}
	
	public virtual void OnEnable()
	{
		// OnEnable can run before Initialize, so the Button is fetched here if it is still unset.
		if(!butt)
		{	
			butt = GetComponent<Button>();
		}
		Refresh();
	}
}

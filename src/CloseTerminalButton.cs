/*
 * Closes the arena store when this button is clicked, once Initialize has added the click
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CloseTerminalButton : MonoBehaviour {
	
	public new void  Initialize (){ 
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(() =>  Close()   ); 
	}
	
	public new void  Close (){ 
		ArenaStore.CloseStore();
	}
	
}

using UnityEngine;

[System.Serializable]
public class cameraMoveX : MonoBehaviour {
	
	
    // Use this for initialization
   	public new void  Start (){ 
		
	}
	
	// Update is called once per frame
	public new void  Update (){ 
		Vector3 pos = transform.position;
		// Moves one unit per second along world X.
		pos.x = transform.position.x+1*Time.deltaTime;
		transform.position = pos;
	}
}

/*
 * When a collider on layer 8 enters the trigger, adds the objective note objCode once, using the
 * sprite overload when a sprite is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AddObjective : MonoBehaviour {

	public 	InGameGUI 	inGameGui;
	public 	Sprite		sprite;
	public 	string 		objCode;
	public 	bool		objectiveAdded;
    
    /// <summary>
    /// Requires a GameObject named _global carrying InGameGUI in the scene.
    /// </summary>
    public void Start() {
    	inGameGui = GameObject.Find("_global").GetComponent<InGameGUI>();
    }

    public void OnTriggerEnter(Collider col) {
    	if(col.gameObject.layer == 8 && !objectiveAdded) 
		{
            // Set first and never cleared here, so this component adds its objective only once.
            objectiveAdded = true;

			if( sprite != null){ SetComplexObjective(); }else{ SetTextObjective(); }

		}
    }

	public void SetTextObjective() {
		NoteHelper.AddNote(objCode);
	}
	
	public void SetComplexObjective() {
		NoteHelper.AddNote(objCode, sprite);
	}
}

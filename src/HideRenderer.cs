/*
 * Hides this object's mesh renderer when the scene starts.
 */
using UnityEngine;

[System.Serializable]
public class HideRenderer : MonoBehaviour {
	public MeshRenderer render;
	
	public virtual void Start () {
		render = GetComponent<MeshRenderer> ();
		render.enabled = false;
	}

}

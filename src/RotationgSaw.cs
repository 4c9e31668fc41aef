/*
 * Spins continually and sends Kill to what touches it: layer 8 objects directly, and layer 13
 * objects through their root.
 */
using UnityEngine;

[System.Serializable]
public class RotationgSaw : MonoBehaviour
{
	public Transform thisTransform;
	/// <summary>
	/// Sign of the spin; -1 reverses it.
	/// </summary>
	public int dir = 1;
		
	public virtual void Start ()
	{
		thisTransform = GetComponent <Transform> ();

	}
		
	public virtual void Update ()
	{
		thisTransform.RotateAround (thisTransform.up, 2000 * Time.deltaTime * dir);
	}
	
	public virtual void OnTriggerEnter (Collider col)
	{
		if (col.gameObject.layer == 8)
			col.gameObject.SendMessage ("Kill");
		else if (col.transform.root.gameObject.layer == 13) {
			col.transform.root.gameObject.SendMessage ("Kill");
		}
		
	}

}

/*
 * Hides its own game object at start on every platform except Android.
 */
using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class ar : MonoBehaviour
{
  
// Use this for initialization
public void Start () {
	if (Application.platform != RuntimePlatform.Android) gameObject.SetActive(false);
}
}

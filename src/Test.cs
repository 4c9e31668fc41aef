using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class Test : MonoBehaviour
{
  
public float horizontal;
public float vertical;
public int number = 0;
// Use this for initialization
public void Start () {

}

// Update is called once per frame
public void Update () {
    // Each press of M adds 10 and logs the total, for example 0, 10, 20.
    if (Input.GetKeyDown ("m")) { 
    	number = Add10(number);
    	Debug.Log(number);
    }
}

public int Add10(int val) {
	return val + 10;
}
}

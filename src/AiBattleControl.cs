/*
 * Cycles the view through the scene cameras, skipping any whose root object's MainDamageReciever
 * reports it dead. When too many dead cameras are found in a row, it falls back to a single
 * overhead camera. GetRandomCamera steps lastCamera forward by one and wraps, rather than choosing
 * at random, and calls itself again to pass over dead cameras. CameraIsDead also stores its last
 * lookup in damageRec and currentCamIsdead. SetTopCamera cancels pending Invoke calls and clears
 * changeCamera.
 */
using UnityEngine;

[System.Serializable]
public class AiBattleControl : MonoBehaviour {
	public MainDamageReciever damageRec;
	public GameObject[] camerasInScene;
	public int lastCamera = 0;
	public float lastTimeCameraChanged = 0.0f;
	public int cameraTime = 10;
	public int deadCameras = 0;
	public bool currentCamIsdead = false;
	public GameObject topCamera;
	public bool changeCamera = true;
	public bool autoChange = true;
	
	public virtual void Start () {
	
	}
	
	public virtual void SetAutoChange (bool on) {
		autoChange = on;
	}
	
	public virtual void  RestartLevel () {
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual void  SetTopCamera (){
		changeCamera = false;
		CancelInvoke();
		for (int cc = 0; cc < camerasInScene.Length; cc++) {
			camerasInScene[cc].SetActive(false);
		}
		topCamera.SetActive(true);
	}
	
	public virtual void  GetRandomCamera () {
		changeCamera = true;
		CancelInvoke();
		camerasInScene[lastCamera].SetActive(false);
		int nextCam = lastCamera + 1;
		// Wraps to the start, e.g. with 4 cameras and lastCamera 3 the next index is 0.
		if (nextCam > camerasInScene.Length - 1) {
			nextCam = 0;
		}
		lastCamera = nextCam;
		if (!CameraIsDead(camerasInScene[nextCam])) {
			camerasInScene[nextCam].SetActive(true);
			deadCameras = 0;
			lastTimeCameraChanged = Time.time;
			// Integer Random.Range excludes the upper bound, so cameraTime is 5 to 9.
			cameraTime = Random.Range(5,10);
		} else if (CameraIsDead(camerasInScene[nextCam])) {
			deadCameras ++;
			// The switch to the top camera happens once the dead count reaches length minus one;
			// the count starts again for the next cycle.
			if (deadCameras == camerasInScene.Length - 1) {
				deadCameras = 0;
				SetTopCamera();
			} else {
				GetRandomCamera();
			}
		}
	}
	
	public virtual bool CameraIsDead (GameObject cam){
		damageRec = cam.transform.root.gameObject.GetComponent<MainDamageReciever>();
		currentCamIsdead = damageRec.dead;
		if (damageRec.dead) {
			return true;
		} else {
			return false;
		}
	}

}

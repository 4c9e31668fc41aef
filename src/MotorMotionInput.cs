/*
 * Turns a 2D movement input into a world move direction for the attached CharacterMotor, and
 * drives either an orbiting third-person camera or a head-mounted first-person one. Awake detaches
 * the child camera holder and publishes it and its camera through static fields that ProtoWeapon
 * reads for aiming. Each Update moves the character, then shortens the orbit distance against
 * walls and repositions the holder, or snaps it to the head in fpsMode. LateUpdate aligns the body
 * to the camera yaw when autoRotate is off and applies any pending shake. GetNear, GetNearNoZoom
 * and GetFar blend the side offset and distance for aiming.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterMotor))]
public class MotorMotionInput : MonoBehaviour {
	public CharacterMotor motor;

	[System.NonSerialized]
	public Vector3 movementVector;
	[System.NonSerialized]
	public	Vector3 cameraVector;

	public Transform root;
	public	bool autoRotate = true;
	[System.NonSerialized]
	public float maxRotationSpeed = 360.0f;

	[System.NonSerialized]
	public static Transform cameraHolder;
	[System.NonSerialized]
	public static Transform cameraObject;

	public Vector3 angles;
	[System.NonSerialized]
	public int ignoringLayer = (1<<8) | (1<<12);

	public Vector3 cameraPosition;
	[System.NonSerialized]
	public Vector3 orbitCenter;
	[System.NonSerialized]
	public float cameraDistance = 10;
	[System.NonSerialized]
	public float cameraZoomDisplaceX = 0.6f;
	private float startTime = 0;
	public float camSpeed = 0.1f;
	[System.NonSerialized]
	public bool zoomed = false;
	private float floatingDist = 2;
	private float nearDist = 0.2f;
	private float aimDist = 0.7f;
	private float farDist;
	private RaycastHit hit;
	private RaycastHit sideHit;
	private float wallDist = 1;

	public bool canControl = true;

	public bool springCamera = true;
	public float springCameraSpeed = 20;
	
	public bool springZoom = true;
	public float springZoomSpeed = 10;
	
	public bool needCameraShaking = false;
	public Timer cameraShakeTimer;
	[System.NonSerialized]
	public float shakeTime = 0.3f;
	[System.NonSerialized]
	public float shakePart = 0.2f;
	public float amplitude = 0;
	public float upperAmplitude = 0;
	public float returnAmplitude = 0;
	public float upperShakeTime;
	
	public bool fpsMode = false;
	public Transform playerHead;

	public virtual void Awake () {
		root = transform.root;
		motor = GetComponent (typeof (CharacterMotor)) as CharacterMotor;
		cameraHolder = transform.Find("PlayerCameraHolder");
		cameraObject = cameraHolder.Find("PlayerCamera");
		cameraHolder.parent = null;
		angles = root.rotation.eulerAngles;
		// cameraVector keeps yaw in x and pitch in y, the reverse of Euler order.
		cameraVector.x = angles.y;
		cameraVector.y = angles.x;
		CameraMovement();
		cameraShakeTimer = new Timer();
	}
	
	public virtual void Start () {
	
	}

	public virtual void SetCameraRotation (Quaternion rot) {
		angles = rot.eulerAngles;
		cameraVector.x = angles.y;
		cameraVector.y = angles.x;
		CameraMovement();
	}

	/// <summary>
	/// shakePt is the fraction of time spent kicking up and retAmp scales the return amplitude,
	/// e.g. time 0.3 and shakePt 0.2 give 0.06 s up and 0.24 s back.
	/// </summary>
	public virtual void ShakeCamera (float amp, float time, float retAmp, float shakePt) {
		needCameraShaking = true;
		cameraShakeTimer.Reset();
		shakePart = shakePt;
		upperAmplitude = amp;
		returnAmplitude = amp * retAmp;
		shakeTime = time;
		upperShakeTime = shakeTime * shakePart;
	}

	public virtual void ShakingCamera () {
		if (cameraShakeTimer.Seconds () < upperShakeTime) {
			cameraVector.y -= amplitude * Time.deltaTime;
			// Amplitude is applied before it is updated, then falls linearly to zero over the
			// phase and is divided by shakePart, e.g. upperAmplitude 10 with shakePart 0.2 starts
			// at 50 degrees per second.
			amplitude = Mathf.Lerp(upperAmplitude, 0, cameraShakeTimer.Seconds() / upperShakeTime)/shakePart;
		} else if (cameraShakeTimer.Seconds () < shakeTime) {
			cameraVector.y += amplitude * Time.deltaTime;
			amplitude = Mathf.Lerp(returnAmplitude, 0, (cameraShakeTimer.Seconds() - upperShakeTime)/(shakeTime - upperShakeTime))/(1 - shakePart);
		} else {
			needCameraShaking = false;
		}
	}

	public virtual void RecoilToCamera (float force) {
		// Lowering the Euler x pitch tilts the view upward.
		cameraVector.y -= force;
	}
	
	public virtual void  Update (){
		if (motor.canControl) {
			Movement();
		}
		if (!fpsMode) {
			WallDistance();
			CameraMovement();
		} else {
			FPSCameraMovement();
		}

	}
	
	public virtual void  LateUpdate (){
		if (!autoRotate) {
			transform.eulerAngles = new Vector3(0, cameraHolder.eulerAngles.y, 0);
		}
		if (needCameraShaking) {
			ShakingCamera();
		}
	}
	
	public virtual void  Movement (){
		Vector3 movement = new Vector3(movementVector.x, movementVector.y, 0);
		
		if (movement != Vector3.zero) {
			float magnitude = movement.magnitude;
			movement /= magnitude;
			// Input is normalized, capped at length 1 and then squared, so half deflection gives a
			// move length of 0.25.
			magnitude = Mathf.Min(1, magnitude);
			
			magnitude = magnitude * magnitude;
			movement *= magnitude;
		}
		
		movement = cameraHolder.rotation * movement;
		
		Quaternion upRot = Quaternion.FromToRotation(-cameraHolder.forward, transform.up);
		// Turns the camera's back direction onto the character's up, so with a level camera the y
		// input ends up along the camera's horizontal forward.
		movement = upRot * movement;
		
		motor.inputMoveDirection = movement;
		
		if (autoRotate && movement.sqrMagnitude > 0.01f) {
			// Turns at most maxRotationSpeed degrees per second, about 6 per frame at 60 fps, and
			// the result is flattened onto the character's horizontal plane.
			Vector3 constSlerp = ConstantSlerp(transform.forward, movement, maxRotationSpeed * Time.deltaTime);
			constSlerp = ProjectOntoPlane(constSlerp, transform.up);
			
			transform.rotation = Quaternion.LookRotation(constSlerp, transform.up);
		}
	}

	public virtual Vector3 ProjectOntoPlane (Vector3 v, Vector3 normal) {
		return (v - Vector3.Project(v, normal));
	}

	public virtual Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle) {
		// Caps the step fraction at 1 so the turn never overshoots; when the vectors already
		// match, a positive step divided by zero gives infinity, which Min reduces to 1.
		float value = Mathf.Min(1, angle / Vector3.Angle(from, to));
		return Vector3.Slerp(from, to, value);
	}
	
	public virtual void CameraMovement (){
		cameraVector.y = ClampAngle (cameraVector.y, -50, 80);
		Quaternion newCamRot = Quaternion.Euler (cameraVector.y, cameraVector.x, 0);

		// The orbit centre is cameraPosition.y along the character's up axis; the holder sits
		// cameraDistance behind it and cameraPosition.x to the side, both measured in the camera's
		// rotation.
		orbitCenter = transform.rotation * new Vector3(0, cameraPosition.y, 0) + transform.position;
		Vector3 targetPosition = newCamRot * new Vector3 (cameraPosition.x, 0, -cameraDistance) + orbitCenter;

		cameraHolder.rotation = newCamRot;
		if (!springCamera) {
			cameraHolder.position = targetPosition;
		} else {
			cameraHolder.position = Vector3.Lerp(cameraHolder.position, targetPosition, Time.deltaTime * springCameraSpeed);
		}
	}

	public static float ClampAngle (float angle, float min, float max) {
		// Only one turn is removed: 400 becomes 40 and -400 becomes -40 before clamping.
		if (angle < -360){
			angle += 360;
		}
		if (angle >  360){
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
	
	public virtual void FPSCameraMovement (){
		cameraHolder.position = playerHead.position + playerHead.forward * 0.2f + new Vector3(0,0.3f,0); 
		cameraVector.y = ClampAngle (cameraVector.y, -50, 70);
		Quaternion newCamRot = Quaternion.Euler (cameraVector.y, cameraVector.x, 0);
		cameraHolder.rotation = newCamRot;
	}
	
	public virtual void WallDistance (){
		int mask = ignoringLayer;
		mask = ~mask;
		float tdist = cameraDistance;
		// A sphere of radius 0.3 is cast backward from the orbit centre for up to 20 units; on a
		// hit the distance is the hit distance minus wallDist, kept between nearDist and
		// floatingDist, e.g. a hit at 1.5 gives 0.5.
		bool cast1 = Physics.SphereCast(orbitCenter, 0.3f, cameraHolder.transform.TransformDirection(-Vector3.forward), out hit,20, mask);
		// Short ray to the character's right; a wall 0.25 away gives a side offset of lerp(0.6, 0,
		// 0.75) = 0.15.
		bool cast2 = Physics.Raycast(orbitCenter, root.rotation * -Vector3.left, out sideHit,1, mask);
		if (cast1) {
			// farDist keeps the clamped hit distance, and GetFar blends toward it.
			farDist = Mathf.Clamp(hit.distance, nearDist, 2);
			tdist = Vector3.Distance(orbitCenter, hit.point) - wallDist;
			tdist = Mathf.Clamp(tdist, nearDist, floatingDist);
		} else {
			tdist = floatingDist;
			farDist = 2;
		}
		if (springZoom) {
			cameraDistance = Mathf.Lerp(cameraDistance, tdist, Time.deltaTime * springZoomSpeed);
		} else {
			cameraDistance = tdist;
		}
		if (cast2) {
			cameraZoomDisplaceX = Mathf.Lerp(0.6f, 0, 1 - sideHit.distance);
		} else {
			cameraZoomDisplaceX = 0.6f;
		}
	}
	
	public virtual void GetNear (){
		if (!zoomed) {
			// startTime is set only on the first call of a zoom; the blend factor reaches 1 after
			// camSpeed real seconds and uses unscaled time, so changes to the time scale do not
			// slow it.
			startTime = Time.realtimeSinceStartup;
			zoomed = true;
			autoRotate = false;
		}
		floatingDist = Mathf.Lerp(floatingDist, aimDist, (Time.realtimeSinceStartup - startTime)/camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, cameraZoomDisplaceX, (Time.realtimeSinceStartup - startTime)/camSpeed);
	}
	
	public virtual void GetNearNoZoom (){
		// Leaves zoomed and startTime untouched, so its blend runs from whatever startTime the
		// last GetNear or GetFar set.
		autoRotate = false;
		floatingDist = Mathf.Lerp(floatingDist, aimDist, (Time.realtimeSinceStartup - startTime)/camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, cameraZoomDisplaceX, (Time.realtimeSinceStartup - startTime)/camSpeed);
	}
	
	public virtual void GetFar (){
		if (zoomed) {
			startTime = Time.realtimeSinceStartup;
			zoomed = false;
			autoRotate = true;
		}
		// Distance is rebuilt from aimDist toward farDist on each call, not from its current
		// value.
		floatingDist = Mathf.Lerp(aimDist, farDist, (Time.realtimeSinceStartup - startTime)/camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, 0.3f, (Time.realtimeSinceStartup - startTime)/camSpeed);
	}

}

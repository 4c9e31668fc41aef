/*
 * Drives a boss that alternates between throwing stones and barrels at the player, using the
 * currentAction delegate as its state: each state method is polled and replaces currentAction to
 * move on. The boss walks to the stone point closest to the player and throws, then does so again;
 * after two stone throws it walks to the nearest barrel point and throws a barrel, and the count
 * resets. Projectile spawning and release live in public hooks such as StoneRON, BarrelON,
 * ThrowLeftStone and ThrowBarrel, which no state method here calls. Health is mirrored to the HUD
 * boss bar, and death hides the bar and starts a cutscene two seconds later.
 */
using UnityEngine;

[System.Serializable]
public class Mickey : ArenaBot {

[Header("Mickey Specials")]

public AnimationClip stoneThrowAnimation;
public AnimationClip barrelThrowAnimation;
public AnimationClip explosionReact;
public GameObject stonePoints;
public GameObject barrelPoints;
public Transform currentStonePoint;
public Transform currentBarrelPoint;
public GameObject rightStone;
public GameObject leftStone;
public GameObject stonePrefab;
public GameObject barrel;
public GameObject barrelPrefab;
public GameObject newBarrel;
/// <summary>
/// Stone throws since the last barrel throw or explosion reaction; ThrowingStones switches to the
/// barrel once it reaches 2.
/// </summary>
public int stoneThrowCount;

[Header("Body Parts")]

public DamageReciever lHand;
public DamageReciever rHand;
public DamageReciever head;

[Header("Boss Settings")]

public Sprite bossImage;
public string bossNameCode;
public VideoCutscene cutscene;

[Header("Player Specials")]

public PlayerDamageReciever playerDamRec;

public override void BloodyKill () {}

public Mickey () {
	stoneThrowCount = 0;
}

public override void Start () {
	setBotUp();
	
	//Assign player damage reciever	
	playerDamRec = playerObject.gameObject.GetComponent<PlayerDamageReciever>();	
	thisCollider.enabled = false;
	
	//Grab Boss Text from Main Menu
	bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
	
	//Send image and text to HUD Boss Health Bar
	LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
	// The pile and barrel groups are found by scene object name, and their children are the
	// candidate destinations for FindStonePile and FindBarrel.
	stonePoints = GameObject.Find("MicStones");
	
	if (!stonePoints) {
		Debug.LogWarning("Mickey can't find stone points");
	}
	barrelPoints = GameObject.Find("MicBarrels");
	
	if (!barrelPoints) {
		Debug.LogWarning("Mickey can't find barrel points");
	}
	// Starts the cycle at once, then hides both hand stones and the barrel prop so they show only
	// when the hooks turn them on.
	FindStonePile();
	StoneROFF();
	StoneLOFF();
	BarrelOFF();	
}

public override void LegacyUpdate () {
	// Sent on every update so the bar follows the main damage receiver's health.
	LevelControl.gameGui.UpdateBossHealth( mainDamageRec.health / mainDamageRec.defaultHealth);
}

public override void AssignAnimations () {
	stabRotationTimer = new Timer();
	thisAnimation = GetComponent<Animation>();
	
	// Basic Walk/Stand/Graze Animations
	if (stayAnimation) {	
		thisAnimation.AddClip(stayAnimation, stayAnimation.name);
		thisAnimation.CrossFade(stayAnimation.name);
	}
	if (walkAnimation) {	
		thisAnimation.AddClip(walkAnimation, walkAnimation.name);
		thisAnimation[walkAnimation.name].layer = 2;
	}
	if (runAnimation) {	
		thisAnimation.AddClip(runAnimation, runAnimation.name);
		thisAnimation[runAnimation.name].layer = 1;
	}
	
	// Bot Animations
	thisAnimation.AddClip(stoneThrowAnimation, stoneThrowAnimation.name);
	// Both throws share layer 25, above walk (2) and run (1). The explosion reaction sits on 26 so
	// it overrides a throw in progress. The speed of 1.5 is why ThrowingStones divides the clip
	// length by 1.5.
	thisAnimation[stoneThrowAnimation.name].layer = 25;
	thisAnimation[stoneThrowAnimation.name].speed = 1.5f;
	thisAnimation.AddClip(barrelThrowAnimation, barrelThrowAnimation.name);
	thisAnimation[barrelThrowAnimation.name].layer = 25;
	thisAnimation.AddClip(explosionReact, explosionReact.name);
	thisAnimation[explosionReact.name].layer = 26;
	
	// General Hit Animations
	if (getHitAnimations.Length > 0 ) {
		for (var l=0;l<getHitAnimations.Length;l++) {
			thisAnimation.AddClip(getHitAnimations[l], getHitAnimations[l].name);
			thisAnimation[getHitAnimations[l].name].layer = 40;
			thisAnimation[getHitAnimations[l].name].blendMode = AnimationBlendMode.Additive;
		}
	}
}

public void FindStonePile() {
	// Starts from child 0, so the group needs at least one child. Because the test uses <=, a tie
	// goes to the later child. The agent is sent there only if it is active, and CheckPileDistance
	// then waits for arrival.
	currentStonePoint = stonePoints.transform.GetChild(0);
	
	//find the closest stone point 
	for (var i=0;i<stonePoints.transform.childCount;i++) {
		if ( Vector3.Distance( stonePoints.transform.GetChild(i).position, playerObject.position) <= 
			Vector3.Distance (currentStonePoint.position, playerObject.position)) {
			currentStonePoint = stonePoints.transform.GetChild(i);
		}
	}
	
	if (navAgent.isActiveAndEnabled){
		navAgent.Resume();
		navAgent.SetDestination(currentStonePoint.position);
	}
	currentAction = CheckPileDistance;
}

public void CheckPileDistance() {
	// Polled until the boss is within 1 unit of the pile; CheckBarrelDistance allows 1.5 for
	// barrels.
	if ( Vector3.Distance (currentStonePoint.position, transform.position) < 1) {
		StartThrowingStones();
	}
}

public void StartThrowingStones() {
	// Counted when the throw starts, so the second stone throw is followed by the barrel.
	stoneThrowCount++;
	
	if (navAgent.enabled == true){
		navAgent.Stop();
	}
	// lastActionTimer times the clip from this point; ThrowingStones reads it.
	lastActionTimer.Reset();
	thisAnimation.CrossFade(stoneThrowAnimation.name, 0.20f);
	currentAction = ThrowingStones;
}

public void ThrowingStones() {
	RotateToTarget();
	
	// The clip plays at speed 1.5, so a 3 second clip ends after 2 seconds; only then is the next
	// move chosen.
	if (lastActionTimer.Seconds() > 
		thisAnimation[stoneThrowAnimation.name].length/1.5f) {

		if (stoneThrowCount >= 2){
			FindBarrel();
		}
		
		else {
			FindStonePile();
		}

	}
}

public void FindBarrel() {
		
	// Same nearest-to-player search as FindStonePile, over the barrel point group.
	currentBarrelPoint = barrelPoints.transform.GetChild(0);
	
	//find the closest barrel point 
	for (var i=0;i<barrelPoints.transform.childCount;i++) {
		if ( Vector3.Distance( barrelPoints.transform.GetChild(i).position, playerObject.position) <= 
			Vector3.Distance (currentBarrelPoint.position, playerObject.position)) {
			currentBarrelPoint = barrelPoints.transform.GetChild(i);
		}
	}
	
	if (navAgent.isActiveAndEnabled){
		navAgent.Resume();
		navAgent.SetDestination(currentBarrelPoint.position);
	}
	currentAction = CheckBarrelDistance;

}

public void CheckBarrelDistance() {
	if ( Vector3.Distance (currentBarrelPoint.position, transform.position) < 1.5f) {
	StartThrowingBarrel();
	}
} 
public void StartThrowingBarrel() {
	// Drops the barrel clip's weight to 0 at once, so the crossfade below starts from zero.
	thisAnimation.Blend(barrelThrowAnimation.name, 0, 0);

	if (navAgent.enabled == true){
		navAgent.Stop();
	}

	lastActionTimer.Reset();
	thisAnimation.CrossFade(barrelThrowAnimation.name, 0.20f);
	currentAction = ThrowingBarrel;
}

public void ThrowingBarrel() {
	RotateToTarget();
	
	if (lastActionTimer.Seconds() > 
		thisAnimation[barrelThrowAnimation.name].length ) {
		// The count is reset only after a full barrel throw or a reaction, so every barrel follows
		// two stone throws.
		stoneThrowCount= 0;
 		FindStonePile();
	}
			
}

/// <summary>
/// Called by MickeyBarrels when a barrel bursts within 2 units, and by ThrowBarrel when the held
/// barrel is gone. The barrel throw is dropped and the boss goes back to the stone piles
/// afterwards, starting the two-stones-then-barrel cycle over.
/// </summary>
public override void ReactToExplosion() {
	stoneThrowCount = 0;

	if (navAgent.enabled == true){
		navAgent.Stop();
	}

	lastActionTimer.Reset();
	// Cuts the barrel throw to zero weight immediately, so the reaction clip does not blend with
	// an unfinished throw.
	thisAnimation.Blend(barrelThrowAnimation.name, 0, 0);
	thisAnimation.CrossFade(explosionReact.name, 0.20f);
	currentAction = Reacting;
}

public void Reacting() {
	
	// Waits the reaction clip's full length, since it plays at normal speed, before heading back
	// to a pile.
	if (lastActionTimer.Seconds() > 
		thisAnimation[explosionReact.name].length ) {
 		FindStonePile();
	}
			
}

public void KillPlayer() {	
	playerDamRec.Kill();
}

public override void GetHit(Transform shooter) {
	if (mainDamageRec.dead) {
	}
	else {
		
		// Each hit clip's weight is zeroed first so a new hit restarts cleanly. Random.Range with
		// ints excludes the upper bound, so any clip index can be chosen.
		for (var i=0; i < getHitAnimations.Length; i++) {
			thisAnimation.Blend(getHitAnimations[i].name, 0, 0);
		}
		thisAnimation.CrossFade(getHitAnimations[Random.Range(0, getHitAnimations.Length)].name, 0.1f);
		soundManager.HitSound();
	}			
}

public override void KillMain () {
	// Runs only while the receiver is not yet marked dead. AI stops through Wait, navigation and
	// the collider are switched off, and CancelInvoke drops pending Invoke calls on this component
	// so only the cutscene call remains.
	if (mainDamageRec.dead==false) {
		LevelControl.gameGui.HideBossHealthBar();	
   		soundManager.DieSound();
		currentAction=Wait;
		if (navAgent.isActiveAndEnabled){
			navAgent.Stop();
		}
		navAgent.enabled = false;
		thisCollider.enabled = false;
		CancelInvoke();
		Invoke("ActivateCutscene", 2);
	}
}

public void SetDamage(){
	// Deals 20% of the default health per call, e.g. 100 of 500, with the player as the source.
	var damageParams = new DamageParams(playerObject, transform.position, 0, mainDamageRec.defaultHealth * 0.20f);
    mainDamageRec.GetDamage(damageParams);
}

public void KillMickey(){
	mainDamageRec.Kill();
}
public void ActivateCutscene () {
	if (cutscene) {
		cutscene.StartAction(transform);
		// The cutscene ends half a second after its fade time, through Invoke on the cutscene
		// component.
		cutscene.Invoke ("EndAction", cutscene.fadeTime + 0.5f);
	}
}

// SPECIAL

public void StoneRON() {
	// Shows the stone held in the right hand; the OFF methods below hide the hand stones and the
	// barrel prop again.
	rightStone.SetActive(true);
}
public void StoneLON() {
	leftStone.SetActive(true);
}

public void StoneROFF() {
	rightStone.SetActive(false);
}
public void StoneLOFF() {
	leftStone.SetActive(false);
}

public void BarrelON() {
	// Spawns a fresh barrel at the prop and gives it Mickey's transform and damage receiver so its
	// burst can hurt him. It stays kinematic without gravity, parented to the prop's parent, so it
	// moves with the hand until ThrowBarrel.
	newBarrel = Instantiate(barrelPrefab, barrel.transform.position, Quaternion.identity);
	MickeyBarrels newBarrelScript = newBarrel.GetComponent<MickeyBarrels>();
	newBarrelScript.mickey = transform;
	newBarrelScript.mickeyDamg = mainDamageRec;
	newBarrel.GetComponent<Rigidbody>().useGravity = false;
	newBarrel.GetComponent<Rigidbody>().isKinematic = true;
	newBarrel.transform.SetParent(barrel.transform.parent);
	newBarrel.transform.position = barrel.transform.position;
	newBarrel.transform.rotation = barrel.transform.rotation;
}

public void BarrelOFF() {
	barrel.SetActive(false);
}

public void ThrowLeftStone() {
	GameObject thrownStone = Instantiate(stonePrefab, leftStone.transform.position, Quaternion.identity );
	var distanceToPlayer = Vector3.Distance(playerObject.position, transform.position);
	
	// The hand position is lowered by 20% of the distance to the player before aiming, which tilts
	// the shot upward more the farther the player is. At 10 units the aim starts 2 units below the
	// hand. Stones get an impulse of 20, barrels 30.
	var stoneDir =  Vector3.Normalize(playerObject.position - (leftStone.transform.position + 
		new Vector3(0 , distanceToPlayer*-0.20f , 0)));
	thrownStone.GetComponent<Rigidbody>().AddForce(stoneDir * 20, ForceMode.Impulse);
}

public void ThrowRightStone() {
	
	
	var distanceToPlayer = Vector3.Distance(playerObject.position, transform.position);
	
	var stoneDir =  Vector3.Normalize(playerObject.position - (rightStone.transform.position + 
		new Vector3(0 , distanceToPlayer*-0.20f , 0)));
		
	GameObject thrownStone = Instantiate(stonePrefab, rightStone.transform.position, Quaternion.identity );
	thrownStone.GetComponent<Rigidbody>().AddForce(stoneDir * 20, ForceMode.Impulse);
}

public void ThrowBarrel() {

	var distanceToPlayer = Vector3.Distance(playerObject.position, transform.position);
	
	var barrelDir =  Vector3.Normalize(playerObject.position - (barrel.transform.position + 
		new Vector3(0 , distanceToPlayer*-0.20f , 0)));

	// A destroyed barrel compares equal to null in Unity, so if the held barrel was already shot
	// apart the throw turns into the reaction.
	if (newBarrel == null){
		ReactToExplosion();
	}
	else{
		MickeyBarrels newBarrelScript = newBarrel.GetComponent<MickeyBarrels>();
		// Arming barActive lets MickeyBarrels respond to proximity and collisions. Physics is
		// switched on and the barrel unparented before the impulse so it flies free.
		newBarrelScript.barActive = true;
		newBarrel.GetComponent<Rigidbody>().useGravity = true;
		newBarrel.GetComponent<Rigidbody>().isKinematic = false;
		newBarrel.transform.parent = null;
		newBarrel.GetComponent<Rigidbody>().AddForce(barrelDir * 30, ForceMode.Impulse);
	}
	
}

public void explodeBody() {
	// Detaches both hands and the head at their current positions; MickeyBarrels calls this when a
	// barrel blast kills the boss.
	lHand.Detach (lHand.transform.position);
	rHand.Detach (rHand.transform.position);
	head.Detach (head.transform.position);
}
}

/*
 * Runs the in-game heads-up display and pause menu. Awake and Start find GUI objects by absolute
 * scene paths. Other code starts an effect through a public method that sets a flag and resets a
 * Timer, and Update keeps stepping that effect each frame until it clears its own flag. The log
 * bar is a chain of stages held in the logAction delegate. The file also keeps the menu's SMS and
 * notes list and applies saved PlayerPrefs settings. In arena scenes it fills static references
 * for the static arena methods.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[Serializable]
public class InGameGUI : MonoBehaviour
{
	[NonSerialized]
	public Vector2 originalScreenSize;
	[NonSerialized]
	public static int desiredFPS = 1;
	[NonSerialized]
	public GameObject player;
	[NonSerialized]
	public CutsceneManager currentCutscene;
	[NonSerialized]
	public Transform skipButton;
	[NonSerialized]
	public Transform cross;
	[NonSerialized]
	public GUITexture crossGui;
	[NonSerialized]
	public Transform screenBlood;
	[NonSerialized]
	public GUITexture screenBloodGui;
	[NonSerialized]
	public Transform deathPanel;
	[NonSerialized]
	public Transform arenaEndPanel;
	[NonSerialized]
	public GUITexture blackScreenGui;
	/// <summary>
	/// When true, Update raises the black screen's alpha each frame, and OpenMenu refuses to open.
	/// </summary>
	[NonSerialized]
	public bool blackout;
	[NonSerialized]
	public bool screenBloodIsUpdating;
	/// <summary>
	/// While true, the blood overlay keeps its current alpha, because Update skips
	/// UpdateScreenBlood.
	/// </summary>
	[NonSerialized]
	public bool lockScreenBlood;
	[NonSerialized]
	public Image damageRing;
	[NonSerialized]
	public Vector3 damageSourcePosition;
	[NonSerialized]
	public Transform playerCameraTransform;
	/// <summary>
	/// Set by ShowDamageRing and cleared by CalculateDamageRing once damageRingShowTime seconds
	/// have passed.
	/// </summary>
	[NonSerialized]
	public bool updateDamageRing;
	[NonSerialized]
	public Timer damageRingTimer;
	[NonSerialized]
	public float damageRingShowTime;
	[NonSerialized]
	public Transform weaponIcon;
	[NonSerialized]
	public Transform weaponIconText;
	[NonSerialized]
	public GUITexture weaponIconGui;
	[NonSerialized]
	public GUIText weaponIconTextGui;
	[NonSerialized]
	public Transform menuButton;
	[NonSerialized]
	public GUITexture menuButtonGui;
	/// <summary>
	/// Timer for BlinkMenuButton, created and reset in SetupWeaponGui.
	/// </summary>
	[NonSerialized]
	public Timer menuButtonBlinkTimer;
	public Texture2D menuNotesTexture;
	public Texture2D menuSmsTexture;
	/// <summary>
	/// Set when a new SMS or MMS arrives; cleared when the SMS panel opens or the list is emptied.
	/// </summary>
	[NonSerialized]
	public bool showSms;
	[NonSerialized]
	public bool blink;
	[NonSerialized]
	public Transform grenadeIcon;
	[NonSerialized]
	public Transform grenadeIconText;
	[NonSerialized]
	public GUITexture grenadeIconGui;
	[NonSerialized]
	public GUIText grenadeIconTextGui;
	[NonSerialized]
	public Transform messageBar;
	[NonSerialized]
	public Transform messageText;
	[NonSerialized]
	public GUIText messageTextGui;
	/// <summary>
	/// True while logAction must be stepped each frame; HidingLog clears it once the bar is fully
	/// down.
	/// </summary>
	[NonSerialized]
	public bool logIsUpdating;
	[NonSerialized]
	public Transform logBar;
	[NonSerialized]
	public GUITexture logBarGui;
	/// <summary>
	/// Bar and text positions for both ends of the slide, computed in SetupTextGui after resizing.
	/// </summary>
	[NonSerialized]
	public float logHiddenPosY;
	[NonSerialized]
	public float logShowingPosY;
	[NonSerialized]
	public Transform logMessage;
	[NonSerialized]
	public GUIText logMessageGui;
	[NonSerialized]
	public float logMessageHiddenY;
	[NonSerialized]
	public float logMessageShowingY;
	/// <summary>
	/// Duration in seconds of the current log stage; each stage sets the next stage's value before
	/// switching logAction.
	/// </summary>
	[NonSerialized]
	public float logSpeed;
	/// <summary>
	/// Seconds the log text stays fully shown, taken from the time argument of LogMessage.
	/// </summary>
	[NonSerialized]
	public float logTextTime;
	[NonSerialized]
	public Timer logTimer;
	/// <summary>
	/// While true, LogMessage drops new messages; HidingMessage clears it when the text has faded.
	/// </summary>
	[NonSerialized]
	public bool importantMessage;
	[NonSerialized]
	public UniversalJoystick joystick;
	[NonSerialized]
	public LevelControl levelControl;
	[NonSerialized]
	public Transform guiHolder;
	[NonSerialized]
	public bool pauseStatus;
	[NonSerialized]
	public Transform menuCanvas;
	[NonSerialized]
	public Transform mainPanel;
	[NonSerialized]
	public Transform settingsPanel;
	[NonSerialized]
	public Transform debugPanel;
	[NonSerialized]
	public Transform menuDescriptions;
	[NonSerialized]
	public Transform notesPanel;
	[NonSerialized]
	public Transform diaryPanel;
	[NonSerialized]
	public Transform diaryContent;
	[NonSerialized]
	public Image diaryPic;
	[NonSerialized]
	public Transform smsPanel;
	[NonSerialized]
	public Transform objectivesScroll;
	[NonSerialized]
	public Transform messagesScroll;
	[NonSerialized]
	public Slider lookSlider;
	[NonSerialized]
	public Slider aimSlider;
	[NonSerialized]
	public Toggle autoloadSwitch;
	[NonSerialized]
	public string chosenLanguage;
	[NonSerialized]
	public Timer fadeTimer;
	[NonSerialized]
	public bool updateFading;
	/// <summary>
	/// Alpha range that FadingScreen interpolates over fadeTime seconds.
	/// </summary>
	[NonSerialized]
	public float from;
	[NonSerialized]
	public float to;
	[NonSerialized]
	public float fadeTime;
	[NonSerialized]
	public Text findCoverText;
	[NonSerialized]
	public bool updateTextBlink;
	[NonSerialized]
	public Timer blinkTextTimer;
	[NonSerialized]
	public Transform healthBack;
	[NonSerialized]
	public GUITexture healthBackGui;
	public Texture2D healthSimpleTexture;
	public Texture2D healthPackTexture;
	[NonSerialized]
	public Transform healthText;
	[NonSerialized]
	public GUIText healthTextGui;
	[NonSerialized]
	public Transform screenHeal;
	[NonSerialized]
	public GUITexture screenHealGui;
	[NonSerialized]
	public bool screenHealIsUpdating;
	[NonSerialized]
	public Image bossHealth;
	[NonSerialized]
	public Transform bossPanel;
	[NonSerialized]
	public Action logAction;
	[NonSerialized]
	public AudioSource audioSrc;
	public AudioClip notificationSound;
	public SplashScreen splash;
	public int nextLevel;
	[NonSerialized]
	public Transform messageHolder;
	[NonSerialized]
	public Transform[] messages;
	/// <summary>
	/// Static so that the static ArenaMessage can reach the slots; filled only in arena scenes by
	/// SetUpArenaLog.
	/// </summary>
	[NonSerialized]
	public static Animation[] mesAnimations;
	/// <summary>
	/// Index of the next slot ArenaMessage writes to; it wraps to 0 after the last slot.
	/// </summary>
	[NonSerialized]
	public static int lastMessage;
	[NonSerialized]
	public static Transform arenaStats;
	[NonSerialized]
	public static Text cacheText;
	[NonSerialized]
	public static Text enemyLeftText;
	[NonSerialized]
	public static Text waveText;
	[NonSerialized]
	public static Image expBar;
	[NonSerialized]
	public static Text waveMessage;
	[NonSerialized]
	public static Animation waveMesAni;
	/// <summary>
	/// Can be set in the Inspector, and ConfigureVR also turns it on when the saved "vr" preference
	/// is 1.
	/// </summary>
	public bool vrMode;
	[NonSerialized]
	public static bool vr;
	public Transform rightCameraTransform;
	
	/// <summary>
	/// The log starts in HidingLog with logIsUpdating true. On the first frames the bar therefore
	/// runs its 0.3 s slide-out, then stops hidden until the first LogMessage.
	/// </summary>
	public InGameGUI() {
		damageRingShowTime = 2f;
		logIsUpdating = true;
		logSpeed = 0.3f;
		logTextTime = 1f;
		chosenLanguage = "English";
		fadeTime = 2f;
		logAction = this.HidingLog;
	}
	
	public void Awake() {
		if (PlayerPrefs.HasKey("Language") ) {
			chosenLanguage = "English";
		}
		// Quality, screen size and frame cap are applied from PlayerPrefs before any GUI lookup.
		SetQualitySettings();
		// Arena objects are set up here, so that Start's LoadArenaStats and the static arena
		// methods find their references.
		if (SceneParams.arenaStatus ) {
			SetUpArenaLog();
			SetUpArenaStats();
			ArenaStore.Configure();
		}
		audioSrc = ((AudioSource)gameObject.GetComponent(typeof(AudioSource)));
		joystick = ((UniversalJoystick)gameObject.GetComponentInChildren(typeof(UniversalJoystick)));
		levelControl = ((LevelControl)gameObject.GetComponent(typeof(LevelControl)));
		// Both timers must exist before the first Update, because logAction reads logTimer on that
		// frame.
		logTimer = new Timer();
		fadeTimer = new Timer();
		logTimer.Reset();
		// Paths are absolute from the scene root object "_global". Transform.Find returns null for
		// a missing path, and the GetComponent call that follows then throws.
		guiHolder = transform.Find("/_global/Gui");
		cross = transform.Find("/_global/Gui/Onscreen/Cross");
		crossGui = ((GUITexture)cross.GetComponent(typeof(GUITexture)));
		screenBlood = transform.Find("/_global/Gui/Onscreen/ScreenBlood");
		screenBloodGui = ((GUITexture)screenBlood.GetComponent(typeof(GUITexture)));
		screenHeal = transform.Find("/_global/Gui/Onscreen/ScreenHeal");
		screenHealGui = ((GUITexture)screenHeal.GetComponent(typeof(GUITexture)));
		blackScreenGui = ((GUITexture)transform.Find("/_global/BlackScreen").gameObject.GetComponent(typeof(GUITexture)));
		damageRing = ((Image)guiHolder.Find("Onscreen/DamageRingCanvas/DamageRing").gameObject.GetComponent(typeof(Image)));
		findCoverText = ((Text)guiHolder.Find("Onscreen/DamageRingCanvas/CoverText").gameObject.GetComponent(typeof(Text)));
		playerCameraTransform = GameObject.Find("PlayerCamera").transform;
		damageRingTimer = new Timer();
		blinkTextTimer = new Timer();
		// ConfigureVR needs playerCameraTransform, which is found just above.
		ConfigureVR();
		SetGuiToScreenSize();
	}
	
	/// <summary>
	/// A "vr" value of 1 enables split screen: the child camera is activated, and the main camera's
	/// viewport shrinks to the left half (x 0, width 0.5). Otherwise only the static flag is
	/// cleared, so a vrMode already set in the Inspector still enables VR.
	/// </summary>
	public void ConfigureVR() {
		if (PlayerPrefs.GetInt("vr") == 1 ) {
			vrMode = true;
		}
		if (vrMode ) {
			vr = true;
			rightCameraTransform = playerCameraTransform.Find("PlayerCameraRigth");
			rightCameraTransform.gameObject.SetActive(true);
			Camera leftCamera = ((Camera)playerCameraTransform.gameObject.GetComponent(typeof(Camera)));
			leftCamera.rect = new Rect(0, 0, 0.5f, 1f);
		}
		else {
			vr = false;
		}
	}
	
	/// <summary>
	/// On first launch the quality level falls back to 1 and the frame cap to 40 fps. SetQualityTo
	/// writes the quality back to PlayerPrefs; SetNewFPS does not save the cap.
	/// </summary>
	public void SetQualitySettings() {
		if (!PlayerPrefs.HasKey("Quality") ) {
			SetQualityTo(1);
		}
		else {
			SetQualityTo(PlayerPrefs.GetInt("Quality"));
		}
		StoreAndLoadScreenRes();
		if (!PlayerPrefs.HasKey("LimFPS") ) {
			SetNewFPS(40);
		}
		else {
			SetNewFPS(PlayerPrefs.GetInt("LimFPS"));
		}
	}
	
	/// <summary>
	/// Start runs after every Awake, so the joystick found there is ready when SetMenuVariables
	/// calls UpdateValues. The game begins unpaused, with the cursor hidden and locked, and the
	/// health text taken from the player's current health.
	/// </summary>
	public void Start() {
		SetMenuVariables();
		TranslateAllMenus();
		SetPause(false);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		PlayerDamageReciever damageReciever = ((PlayerDamageReciever)LevelControl.player.GetComponent(typeof(PlayerDamageReciever)));
		UpdateHealthText(damageReciever.health);
		splash = ((SplashScreen)GameObject.Find("LoadScreenCanvas").GetComponent(typeof(SplashScreen)));
		if (SceneParams.arenaStatus ) {
			LoadArenaStats();
		}
		// Saved trigger mode is applied only when it was switched off (0), and saved FPS mode only
		// when it was on (1). Other cases keep the player state machine's defaults.
		if (PlayerPrefs.HasKey("triggermode") && PlayerPrefs.GetInt("triggermode") == 0 ) {
			TurnTriggerMode(false);
		}
		if (PlayerPrefs.HasKey("fpsmode") && PlayerPrefs.GetInt("fpsmode") == 1 ) {
			LevelControl.playerStateMachine.FPSMode();
		}
	}
	
	public void SetGuiToScreenSize() {
		Resize.ScreenRelative(blackScreenGui.transform, true);
		Resize.ScreenRelative(cross, true);
		Resize.ScreenRelative(screenBlood, true);
		Resize.ScreenRelative(screenHeal, true);
		SetupWeaponGui();
		// SetupTextGui reads the log positions after resizing the bar, so they match the scaled
		// layout.
		SetupTextGui();
	}
	
	/// <summary>
	/// Effects run only while their flags are set. Escape or joystick button 10 toggles the menu.
	/// The cutscene skip keys work only while the skip button is visible.
	/// </summary>
	public void Update() {
		if (logIsUpdating ) {
			logAction();
		}
		if (screenBloodIsUpdating && !lockScreenBlood ) {
			UpdateScreenBlood();
		}
		if (screenHealIsUpdating ) {
			UpdateScreenHeal();
		}
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button10) ) {
			if (!pauseStatus ) {
				OpenMenu();
			}
			else {
				CloseMenu();
			}
		}
		if (blink ) {
			BlinkMenuButton();
		}
		if (blackout ) {
			BlackOutTheScreen();
		}
		if (updateDamageRing ) {
			CalculateDamageRing();
		}
		if (updateFading ) {
			FadingScreen();
		}
		if (updateTextBlink ) {
			BlinkingText();
		}
		if (skipButton.gameObject.activeSelf && Input.GetKeyDown("space") ) {
			SkipCutscene();
		}
		if (skipButton.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Joystick1Button1) ) {
			SkipCutscene();
		}
		// The "o" and "p" keys open and close the arena store in every scene, not only in arena
		// scenes.
		if (Input.GetKeyDown("o") ) {
			ArenaStore.OpenStore();
		}
		if (Input.GetKeyDown("p") ) {
			ArenaStore.CloseStore();
		}
	}
	
	/// <summary>
	/// The first launch stores the screen size in PlayerPrefs and later launches read it back.
	/// originalScreenSize therefore keeps the first-launch size even after the resolution changes.
	/// </summary>
	public void StoreAndLoadScreenRes() {
		if (!PlayerPrefs.HasKey("OrigSceenWidth") ) {
			PlayerPrefs.SetInt("OrigSceenWidth", Screen.width);
			PlayerPrefs.SetInt("OrigSceenHeight", Screen.height);
			originalScreenSize = new Vector2(Screen.width, Screen.height);
		}
		else {
			originalScreenSize = new Vector2(PlayerPrefs.GetInt("OrigSceenWidth"), PlayerPrefs.GetInt("OrigSceenHeight"));
		}
	}
	
	/// <summary>
	/// Flips the icon each time more than 0.5 s have passed on its timer, so while blink is set the
	/// icon is about half a second on and half a second off.
	/// </summary>
	public void BlinkMenuButton() {
		if (!(menuButtonBlinkTimer.Seconds() <= 0.5f) ) {
			menuButtonBlinkTimer.Reset();
			menuButtonGui.enabled = !menuButtonGui.enabled;
		}
	}
	
	/// <summary>
	/// Forces the icon back on, since the blink may have stopped during an off phase.
	/// </summary>
	public void StopBlinkMenuButton() {
		menuButtonGui.enabled = true;
		blink = false;
	}
	
	/// <summary>
	/// Adds 0.2 alpha per second with no upper stop; starting from 0, the screen is fully black
	/// after 5 s.
	/// </summary>
	public void BlackOutTheScreen() {
		float alpha = blackScreenGui.color.a + 0.2f * Time.deltaTime;
		Color color = blackScreenGui.color;
		color.a = alpha;
		blackScreenGui.color = color;
	}
	
	public void ShowCross() {
		crossGui.enabled = true;
	}
	
	public void HideCross() {
		crossGui.enabled = false;
	}
	
	public void SetupWeaponGui() {
		weaponIcon = transform.Find("/_global/Gui/Onscreen/WeaponIcon");
		weaponIconGui = ((GUITexture)weaponIcon.GetComponent(typeof(GUITexture)));
		Resize.ScreenRelative(weaponIcon, true);
		weaponIconText = transform.Find("/_global/Gui/Onscreen/WeaponIconText");
		weaponIconTextGui = ((GUIText)weaponIconText.GetComponent(typeof(GUIText)));
		Resize.Text(weaponIconText);
		menuButton = transform.Find("/_global/Gui/Onscreen/MenuIcon");
		menuButtonGui = ((GUITexture)menuButton.GetComponent(typeof(GUITexture)));
		Resize.ScreenRelative(menuButton, true);
		menuButtonBlinkTimer = new Timer();
		menuButtonBlinkTimer.Reset();
		grenadeIcon = transform.Find("/_global/Gui/Onscreen/GrenadeIcon");
		grenadeIconGui = ((GUITexture)grenadeIcon.GetComponent(typeof(GUITexture)));
		Resize.ScreenRelative(grenadeIcon, true);
		grenadeIconText = transform.Find("/_global/Gui/Onscreen/GrenadeIconText");
		grenadeIconTextGui = ((GUIText)grenadeIconText.GetComponent(typeof(GUIText)));
		Resize.Text(grenadeIconText);
		healthBack = transform.Find("/_global/Gui/Onscreen/HealthBar");
		healthBackGui = ((GUITexture)healthBack.GetComponent(typeof(GUITexture)));
		Resize.ScreenRelative(healthBack, true);
		healthText = transform.Find("/_global/Gui/Onscreen/HealthText");
		healthTextGui = ((GUIText)healthText.GetComponent(typeof(GUIText)));
		Resize.Text(healthText);
	}
	
	public void SetNewWeaponIcon(Texture2D newTexture) {
		weaponIconGui.texture = newTexture;
	}
	
	/// <summary>
	/// For example, mag 12 and all 90 show "12/90".
	/// </summary>
	public void SetWeaponBulletText(int mag, int all) {
		weaponIconTextGui.text = mag + "/" + all;
	}
	
	/// <summary>
	/// A count of 0 hides the icon and the text, and any other count shows both again. The text is
	/// updated in every case, so it already shows the right number when it reappears.
	/// </summary>
	public void SetGrenadeGui(int val) {
		if (val == 0 ) {
			grenadeIconGui.enabled = false;
			grenadeIconTextGui.enabled = false;
		}
		else {
			if (!grenadeIconGui.enabled ) {
				grenadeIconGui.enabled = true;
				grenadeIconTextGui.enabled = true;
			}
		}
		grenadeIconTextGui.text = val + String.Empty;
	}
	
	/// <summary>
	/// Hidden positions sit one bar height below the shown ones. For a bar with inset y 20 and
	/// height 40, the bar slides between -20 and 20, and the text offset moves by the same 40.
	/// </summary>
	public void SetupTextGui() {
		messageBar = transform.Find("/_global/Gui/Onscreen/MessageBar");
		messageText = transform.Find("/_global/Gui/Onscreen/Message");
		messageTextGui = ((GUIText)messageText.GetComponent(typeof(GUIText)));
		Resize.ScreenRelative(messageBar, true);
		Resize.Text(messageText);
		logBar = transform.Find("/_global/Gui/Onscreen/LogBar");
		Resize.ScreenRelative(logBar, true);
		logBarGui = ((GUITexture)logBar.GetComponent(typeof(GUITexture)));
		logMessage = transform.Find("/_global/Gui/Onscreen/LogMessage");
		logMessageGui = ((GUIText)logMessage.GetComponent(typeof(GUIText)));
		Resize.Text(logMessage);
		logHiddenPosY = logBarGui.pixelInset.y - logBarGui.pixelInset.height;
		logShowingPosY = logBarGui.pixelInset.y;
		logMessageHiddenY = logMessageGui.pixelOffset.y - logBarGui.pixelInset.height;
		logMessageShowingY = logMessageGui.pixelOffset.y;
	}
	
	public void SetMessageText(string text) {
		messageBar.gameObject.SetActive(true);
		messageTextGui.text = text;
	}
	
	public void DisableMessage() {
		messageBar.gameObject.SetActive(false);
		messageTextGui.text = String.Empty;
	}
	
	/// <summary>
	/// If the log is idle, the full slide-in runs; a bar still sliding slides in whole first. If a
	/// non-important message is on screen, the new one replaces it and restarts the text stage. An
	/// important message is never replaced while it is still showing.
	/// </summary>
	public void LogMessage(string message, float time, bool importance) {
		// When the log is idle, the text and timing are stored first, then the chain starts from
		// the bar slide-in.
		if (!logIsUpdating ) {
			importantMessage = importance;
			logMessageGui.text = message;
			logTextTime = time;
			ShowLog();
		}
		else {
			if (logIsUpdating && !importantMessage ) {
				importantMessage = importance;
				logMessageGui.text = message;
				logTextTime = time;
				// A bar sliding out slides in again, and one sliding in goes on, before the text shows.
				if (logAction == (Action)this.HidingLog) ShowLog();
				// After ShowLog, or while the bar is already sliding in, ShowingLog hands over to
				// ShowingMessage on its own, so nothing more is set here.
				if (logAction == (Action)this.ShowingLog) return;
				// While the text is sliding in, holding or fading, the text stage restarts from
				// the start with the new message and a 0.2 s slide-in.
				logSpeed = 0.2f;
				logTimer.Reset();
				logAction = this.ShowingMessage;
			}
		}
	}
	
	/// <summary>
	/// Entry to the chain ShowingLog → ShowingMessage → HidingMessage → HidingLog; the bar slides
	/// in over 0.1 s.
	/// </summary>
	public void ShowLog() {
		logTimer.Reset();
		logIsUpdating = true;
		logSpeed = 0.1f;
		logAction = this.ShowingLog;
	}
	
	/// <summary>
	/// Moves the bar from the hidden to the shown y while its alpha rises to 0.5. At t = 0.05 s of
	/// 0.1 s the bar is halfway up with alpha 0.25. When the time is up, it resets the timer and
	/// hands over to ShowingMessage with 0.2 s.
	/// </summary>
	public void ShowingLog() {
		if (!(logTimer.Seconds() >= logSpeed) ) {
			float posY = Mathf.Lerp(logHiddenPosY, logShowingPosY, logTimer.Seconds() / logSpeed);
			Rect inset = logBarGui.pixelInset;
			inset.y = posY;
			logBarGui.pixelInset = inset;
			Color color = logBarGui.color;
			color.a = logTimer.Seconds() / logSpeed / 2;
			logBarGui.color = color;
		}
		else {
			logTimer.Reset();
			logSpeed = 0.2f;
			logAction = this.ShowingMessage;
		}
	}
	
	/// <summary>
	/// Slides the text up over 0.2 s while its alpha goes from 0 to 1. It then holds the text,
	/// writing nothing, until the timer passes logSpeed + logTextTime; for an SMS notice that is
	/// 0.2 + 6 = 6.2 s. Then it hands over to HidingMessage with 0.1 s.
	/// </summary>
	public void ShowingMessage() {
		if (!(logTimer.Seconds() >= logSpeed) ) {
			float posY = Mathf.Lerp(logMessageHiddenY, logMessageShowingY, logTimer.Seconds() / logSpeed);
			Vector2 offset = logMessageGui.pixelOffset;
			offset.y = posY;
			logMessageGui.pixelOffset = offset;
			Color color = logMessageGui.color;
			color.a = logTimer.Seconds() / logSpeed;
			logMessageGui.color = color;
		}
		else {
			if (!(logTimer.Seconds() <= logSpeed + logTextTime) ) {
				logTimer.Reset();
				logSpeed = 0.1f;
				logAction = this.HidingMessage;
			}
		}
	}
	
	/// <summary>
	/// The alpha drops to 0.5 at once and reaches 0 at 0.1 s. The handover comes on the first frame
	/// the alpha is below zero: the chain switches to HidingLog for 0.3 s and releases the
	/// important-message lock.
	/// </summary>
	public void HidingMessage() {
		float alpha = 0.5f - logTimer.Seconds() / logSpeed / 2;
		Color color = logMessageGui.color;
		color.a = alpha;
		logMessageGui.color = color;
		if (!(alpha >= 0) ) {
			logTimer.Reset();
			logSpeed = 0.3f;
			logAction = this.HidingLog;
			importantMessage = false;
		}
	}
	
	/// <summary>
	/// Slides the bar down over 0.3 s while its alpha goes from 0.5 to 0. When done it only clears
	/// logIsUpdating, so logAction stays HidingLog, and LogMessage treats the log as idle.
	/// </summary>
	public void HidingLog() {
		if (!(logTimer.Seconds() >= logSpeed) ) {
			float posY = Mathf.Lerp(logShowingPosY, logHiddenPosY, logTimer.Seconds() / logSpeed);
			Rect inset = logBarGui.pixelInset;
			inset.y = posY;
			logBarGui.pixelInset = inset;
			Color color = logBarGui.color;
			color.a = 0.5f - logTimer.Seconds() / logSpeed / 2;
			logBarGui.color = color;
		}
		else {
			logIsUpdating = false;
		}
	}
	
	/// <summary>
	/// Saves arena experience, shows the restart splash, and after the splash's fadeTime reloads
	/// the current scene through ActualRestart, which Invoke calls by name.
	/// </summary>
	public void RestartLevel() {
		if (SceneParams.arenaStatus ) {
			Exp.SaveExp();
		}
		splash.ShowRestartSplash();
		Invoke("ActualRestart", splash.fadeTime);
	}
	
	public void ActualRestart() {
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Invoke cannot pass arguments, so the level index is kept in nextLevel for ActualLoad.
	/// </summary>
	public void LoadNextLevel(int next) {
		splash.ShowNextLevelSplash(next);
		nextLevel = next;
		Invoke("ActualLoad", splash.fadeTime);
	}
	
	public void ActualLoad() {
		Application.LoadLevel(nextLevel);
	}
	
	/// <summary>
	/// Each call restarts the overlay at alpha 0.5. UpdateScreenBlood lowers it by 0.5 per second
	/// and snaps it to 0 once it falls below 0.1, about 0.8 s later.
	/// </summary>
	public void ShowScreenBlood() {
		float alpha = 0.5f;
		Color color = screenBloodGui.color;
		color.a = alpha;
		screenBloodGui.color = color;
		screenBloodIsUpdating = true;
	}
	
	public void UpdateScreenBlood() {
		float alpha = screenBloodGui.color.a - 0.5f * Time.deltaTime;
		Color color = screenBloodGui.color;
		color.a = alpha;
		screenBloodGui.color = color;
		if (!(screenBloodGui.color.a >= 0.1f) ) {
			screenBloodIsUpdating = false;
			Color cleared = screenBloodGui.color;
			cleared.a = 0;
			screenBloodGui.color = cleared;
		}
	}
	
	public void ShowScreenHeal() {
		float alpha = 0.5f;
		Color color = screenHealGui.color;
		color.a = alpha;
		screenHealGui.color = color;
		screenHealIsUpdating = true;
	}
	
	/// <summary>
	/// The same fade as the blood overlay, but with a cutoff of 0.01, so it clears after about 0.98
	/// s.
	/// </summary>
	public void UpdateScreenHeal() {
		float alpha = screenHealGui.color.a - 0.5f * Time.deltaTime;
		Color color = screenHealGui.color;
		color.a = alpha;
		screenHealGui.color = color;
		if (!(screenHealGui.color.a >= 0.01f) ) {
			screenHealIsUpdating = false;
			Color cleared = screenHealGui.color;
			cleared.a = 0;
			screenHealGui.color = cleared;
		}
	}
	
	/// <summary>
	/// Each hit restarts the 2 s fade at full alpha and aims the ring at the new source.
	/// </summary>
	public void ShowDamageRing(Vector3 sourcePos) {
		damageSourcePosition = sourcePos;
		Color color = damageRing.color;
		color.a = 1;
		damageRing.color = color;
		updateDamageRing = true;
		damageRingTimer.Reset();
	}
	
	/// <summary>
	/// Fades the alpha from 1 to 0 over damageRingShowTime and turns the ring toward the source.
	/// Vector3.Angle gives only 0 to 180 degrees, so the angle to the camera's right decides the
	/// sign. A source directly right gives forwardAngle 90, rightAngle 0, z = -90; directly left
	/// gives rightAngle 180, z = +90; straight ahead gives z = 0.
	/// </summary>
	public void CalculateDamageRing() {
		Vector3 toSource;
		Vector3 forward;
		Vector3 right;
		if (!(damageRingTimer.Seconds() >= damageRingShowTime) ) {
			float alpha = Mathf.Lerp(1, 0, damageRingTimer.Seconds() / damageRingShowTime);
			Color color = damageRing.color;
			color.a = alpha;
			damageRing.color = color;
			toSource = damageSourcePosition - playerCameraTransform.position;
			// Heights are dropped, so a source above or below points only by its direction on the
			// ground plane.
			toSource = new Vector3(toSource.x, 0, toSource.z);
			forward = new Vector3(playerCameraTransform.forward.x, 0, playerCameraTransform.forward.z);
			right = new Vector3(playerCameraTransform.right.x, 0, playerCameraTransform.right.z);
			float forwardAngle = Vector3.Angle(forward, toSource);
			float rightAngle = Vector3.Angle(right, toSource);
			if (!(rightAngle >= 90) ) {
				Quaternion rotation = damageRing.rectTransform.rotation;
				Vector3 euler = rotation.eulerAngles;
				euler.z = -forwardAngle;
				rotation.eulerAngles = euler;
				damageRing.rectTransform.rotation = rotation;
			}
			else {
				Quaternion rotation = damageRing.rectTransform.rotation;
				Vector3 euler = rotation.eulerAngles;
				euler.z = forwardAngle;
				rotation.eulerAngles = euler;
				damageRing.rectTransform.rotation = rotation;
			}
		}
		else {
			updateDamageRing = false;
			Color cleared = damageRing.color;
			cleared.a = 0;
			damageRing.color = cleared;
		}
	}
	
	/// <summary>
	/// Saves arena experience, then loads scene index 0.
	/// </summary>
	public void Quit() {
		if (SceneParams.arenaStatus ) {
			Exp.SaveExp();
		}
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Pausing slows time rather than stopping it: timeScale 0.01 with fixedDeltaTime 0.001 means
	/// one physics step every 0.1 s of real time (0.001 / 0.01). Unpausing restores 1 and 0.02.
	/// </summary>
	public void SetPause(bool val) {
		if (val ) {
			Time.timeScale = 0.01f;
			Time.fixedDeltaTime = 0.001f;
			pauseStatus = true;
		}
		else {
			pauseStatus = false;
			Time.fixedDeltaTime = 0.02f;
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Most paths are relative to "Menu Canvas". UpdateValues at the end needs the joystick found
	/// in Awake.
	/// </summary>
	public void SetMenuVariables() {
		menuCanvas = transform.Find("/_global/Menu Canvas");
		diaryPanel = menuCanvas.Find("DiaryPanel");
		diaryContent = menuCanvas.Find("DiaryPanel/Scroll View/Viewport/Content");
		diaryPic = ((Image)menuCanvas.Find("DiaryPanel").GetComponent(typeof(Image)));
		skipButton = menuCanvas.Find("SkipButton");
		mainPanel = menuCanvas.Find("MainPanel");
		deathPanel = menuCanvas.Find("DeathPanel");
		arenaEndPanel = menuCanvas.Find("ArenaEndPanel");
		menuDescriptions = mainPanel.Find("MenuDescription");
		settingsPanel = menuCanvas.Find("MainPanel/MenuDescription/Settings");
		notesPanel = menuCanvas.Find("MainPanel/MenuDescription/Notes");
		smsPanel = menuCanvas.Find("MainPanel/MenuDescription/SMS");
		debugPanel = menuCanvas.Find("MainPanel/MenuDescription/Debug");
		objectivesScroll = menuCanvas.Find("MainPanel/MenuDescription/Notes/ObjectivesPanel/ScrollContent");
		messagesScroll = smsPanel.Find("ObjectivesPanel/ScrollContent");
		lookSlider = ((Slider)menuDescriptions.Find("Settings/ScrollContent/LookSlider").gameObject.GetComponent(typeof(Slider)));
		aimSlider = ((Slider)menuDescriptions.Find("Settings/ScrollContent/AimSlider").gameObject.GetComponent(typeof(Slider)));
		autoloadSwitch = ((Toggle)menuDescriptions.Find("Debug/ScrollContent/ALToggle").gameObject.GetComponent(typeof(Toggle)));
		UpdateValues();
	}
	
	/// <summary>
	/// Also called from OpenMenu, so the menu shows values changed elsewhere since the last
	/// opening.
	/// </summary>
	public void UpdateValues() {
		lookSlider.value = joystick.viewSensivity;
		aimSlider.value = joystick.aimSensivity;
		autoloadSwitch.isOn = LevelControl.loadAtStart;
	}
	
	/// <summary>
	/// Opening the SMS panel counts the messages as read: the menu icon returns to the notes
	/// texture and showSms is cleared.
	/// </summary>
	public void ShowSMSPanel() {
		HideAllPanels();
		smsPanel.gameObject.SetActive(true);
		menuButtonGui.texture = menuNotesTexture;
		showSms = false;
	}
	
	public void ShowSettingsPanel() {
		HideAllPanels();
		settingsPanel.gameObject.SetActive(true);
	}
	
	public void ShowDebugPanel() {
		HideAllPanels();
		debugPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Deactivates every child of the description area, so each Show...Panel method leaves only its
	/// own panel visible.
	/// </summary>
	public void HideAllPanels() {
		int count = menuDescriptions.childCount;
		for (int i = 0; i < count; i++ ) {
			menuDescriptions.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Scans from the top, passing over the items without an SmsItem (MMS). Only the first matching
	/// item is removed, and Destroy takes effect at the end of the frame.
	/// </summary>
	public void RemoveObjectiveByCode(string code) {
		for (int i = 0; i < messagesScroll.childCount; i++ ) {
			SmsItem item = ((SmsItem)messagesScroll.GetChild(i).gameObject.GetComponent(typeof(SmsItem)));
			if (!item ) {
				continue;
			}
			// If several items share a code, the one nearest the top goes; AddNewSMS inserts at
			// the top, so that is the newest.
			if (item.objectiveCode == code ) {
				Destroy(messagesScroll.GetChild(i).gameObject);
				break;
			}
		}
	}
	
	/// <summary>
	/// Notes are the list items that show the note icon (AddNewSMS with note set); SMS and MMS stay.
	/// </summary>
	public void RemoveAllObjectives() {
		// Destroy takes effect at the end of the frame, so childCount and the indexes don't shift
		// during the loop, and each child is checked once.
		for (int i = 0; i < messagesScroll.childCount; i++ ) {
			SmsItem item = ((SmsItem)messagesScroll.GetChild(i).gameObject.GetComponent(typeof(SmsItem)));
			if (item && item.pic.sprite == item.noteIcon ) {
				Destroy(messagesScroll.GetChild(i).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Loads the SimpleSMS prefab from Resources and fills it with the level text for code, turning
	/// "***" into line breaks, with the newest item on top. It then plays a sound, posts a 6 s
	/// important log notice, and sets the SMS icon blinking until the menu opens.
	/// </summary>
	public void AddNewSMS(string code, bool note) {
		string prefabPath = "Prefabs/Gui/GameMenu/SimpleSMS";
		GameObject sms = ((GameObject)Instantiate(Resources.Load(prefabPath)));
		SmsItem item = ((SmsItem)sms.GetComponent(typeof(SmsItem)));
		item.FindComponents();
		if (note ) {
			item.SetNoteIcon();
		}
		item.objectiveCode = code;
		item.objectiveText.text = GetTranslatedStringByLevel(code);
		item.objectiveText.text = item.objectiveText.text.Replace("***", "\n");
		sms.transform.SetParent(messagesScroll);
		sms.transform.SetAsFirstSibling();
		((RectTransform)sms.GetComponent(typeof(RectTransform))).localScale = new Vector3(1, 1, 1);
		// Because the notice is posted as important, other LogMessage calls cannot replace it
		// while it shows.
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		LogMessage(GetMenuTranslatedString("ADDNEWSMS"), 6, true);
		menuButtonGui.texture = menuSmsTexture;
		showSms = true;
		blink = true;
	}
	
	/// <summary>
	/// Works like AddNewSMS, but uses an MmsItem with a picture and has no note-icon option.
	/// </summary>
	public void AddNewMMS(string code, Sprite pic) {
		string prefabPath = "Prefabs/Gui/GameMenu/SimpleMMS";
		GameObject mms = ((GameObject)Instantiate(Resources.Load(prefabPath)));
		MmsItem item = ((MmsItem)mms.GetComponent(typeof(MmsItem)));
		item.FindComponents();
		item.objectiveCode = code;
		item.objectiveText.text = GetTranslatedStringByLevel(code);
		item.objectiveText.text = item.objectiveText.text.Replace("***", "\n");
		item.mmsPic.sprite = pic;
		mms.transform.SetParent(messagesScroll);
		mms.transform.SetAsFirstSibling();
		((RectTransform)mms.GetComponent(typeof(RectTransform))).localScale = new Vector3(1, 1, 1);
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		LogMessage(GetMenuTranslatedString("ADDNEWSMS"), 6, true);
		menuButtonGui.texture = menuSmsTexture;
		showSms = true;
		blink = true;
	}
	
	/// <summary>
	/// Destroy is deferred, so every child is removed. The icon and flag are reset inside the loop,
	/// so an empty list leaves both unchanged.
	/// </summary>
	public void RemoveAllMessages() {
		for (int i = 0; i < messagesScroll.childCount; i++ ) {
			Destroy(messagesScroll.GetChild(i).gameObject);
			menuButtonGui.texture = menuNotesTexture;
			showSms = false;
		}
	}
	
	/// <summary>
	/// The menu opens only if pausing is allowed, the player isn't aiming and no blackout is
	/// running. It slows time, frees the cursor (confined to the window), hides the onscreen GUI,
	/// shows the SMS panel and stops the icon blink.
	/// </summary>
	public void OpenMenu() {
		if (LevelControl.allowPause && !LevelControl.playerWeapon.state.aimed && !blackout ) {
			SetPause(true);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.Confined;
			guiHolder.gameObject.SetActive(false);
			mainPanel.gameObject.SetActive(true);
			UpdateValues();
			ShowSMSPanel();
			StopBlinkMenuButton();
		}
	}
	
	/// <summary>
	/// Undoes OpenMenu and has no preconditions; Update calls it whenever pauseStatus is set.
	/// </summary>
	public void CloseMenu() {
		SetPause(false);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		guiHolder.gameObject.SetActive(true);
		mainPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A coroutine, so the caller must start it with StartCoroutine. The blackout begins darkening
	/// at once through Update. The death panel appears after 2 s of scaled time, since
	/// WaitForSeconds counts scaled time.
	/// </summary>
	public IEnumerator SetDeathScreen() {
		blackout = true;
		guiHolder.gameObject.SetActive(false);
		blackScreenGui.transform.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		deathPanel.gameObject.SetActive(true);
		HideBossHealthBar();
	}
	
	/// <summary>
	/// Runs the same sequence as SetDeathScreen but ends on the arena end panel.
	/// </summary>
	public IEnumerator SetWinScreen() {
		blackout = true;
		guiHolder.gameObject.SetActive(false);
		blackScreenGui.transform.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		arenaEndPanel.gameObject.SetActive(true);
		HideBossHealthBar();
	}
	
	/// <summary>
	/// The text table is named by the level codename followed by the language, so a level coded
	/// "L1" in English uses "L1English".
	/// </summary>
	public string GetTranslatedStringByLevel(string code) {
		TextManager manager = new TextManager(levelControl.currentLevelCodename + chosenLanguage);
		return manager.GetText(code);
	}
	
	/// <summary>
	/// Menu strings come from a table named only by the language; a missing or empty entry returns
	/// the key itself.
	/// </summary>
	public string GetMenuTranslatedString(string code) {
		TextManager manager = new TextManager(chosenLanguage);
		string text = manager.GetText(code);
		return String.IsNullOrEmpty(text) ? code : text;
	}
	
	/// <summary>
	/// Every Text under this object, inactive ones included, holds its key as text and is
	/// overwritten with the translation. Keys containing "LEVELDESCR" come from the level table
	/// instead.
	/// </summary>
	public void TranslateAllMenus() {
		Text[] labels = gameObject.GetComponentsInChildren<Text>(true);
		foreach (Text label in labels) {
			string original = label.text;
			string translated = GetMenuTranslatedString(original);
			if (original.Contains("LEVELDESCR") ) {
				translated = GetTranslatedStringByLevel(original);
			}
			// Only the level lookup can give null here, since GetMenuTranslatedString falls back
			// to the key. Such a label keeps its key, and a note is printed.
			if (translated != null ) {
				label.text = translated;
			}
			else {
				MonoBehaviour.print(original + " not found in translation");
			}
		}
	}
	
	/// <summary>
	/// Applies the level with expensive changes allowed, then saves it.
	/// </summary>
	public void SetQualityTo(int level) {
		QualitySettings.SetQualityLevel(level, true);
		PlayerPrefs.SetInt("Quality", level);
	}
	
	/// <summary>
	/// Update's skip keys work only while this button is active, and SkipCutscene hides it. A skip
	/// therefore triggers once per cutscene set here.
	/// </summary>
	public void SetSkipCutsceneButton(CutsceneManager cutsceneManager) {
		currentCutscene = cutsceneManager;
		skipButton.gameObject.SetActive(true);
	}
	
	public void SkipCutscene() {
		skipButton.gameObject.SetActive(false);
		currentCutscene.StopCutscene();
	}
	
	/// <summary>
	/// Fades the black screen from its current alpha to opaque over time seconds.
	/// </summary>
	public void ScreenFadeIn(float time) {
		fadeTime = time;
		fadeTimer.Reset();
		from = blackScreenGui.color.a;
		to = 1;
		updateFading = true;
	}
	
	/// <summary>
	/// Always starts from fully black, so fading out from a partly dark screen first jumps to
	/// black.
	/// </summary>
	public void ScreenFadeOut(float time) {
		fadeTime = time;
		fadeTimer.Reset();
		from = 1;
		to = 0;
		updateFading = true;
	}
	
	/// <summary>
	/// With fadeTime 2, at t = 0.5 s the alpha is from + (to - from) × 0.25. A time of 0 or less
	/// ends the fade on the first frame without changing the alpha.
	/// </summary>
	public void FadingScreen() {
		if (!(fadeTimer.Seconds() >= fadeTime) ) {
			float alpha = Mathf.Lerp(from, to, fadeTimer.Seconds() / fadeTime);
			Color color = blackScreenGui.color;
			color.a = alpha;
			blackScreenGui.color = color;
		}
		else {
			updateFading = false;
		}
	}
	
	/// <summary>
	/// Makes the health text opaque and starts BlinkingText on a fresh timer.
	/// </summary>
	public void BlinkFindCoverText() {
		int alpha = 1;
		Color color = healthTextGui.color;
		color.a = alpha;
		healthTextGui.color = color;
		blinkTextTimer.Reset();
		updateTextBlink = true;
	}
	
	/// <summary>
	/// Each time more than 0.2 s have passed, flips the health text between shown and hidden. The
	/// exact test against 1 works because these methods write only 0 or 1.
	/// </summary>
	public void BlinkingText() {
		if (!(blinkTextTimer.Seconds() <= 0.2f) ) {
			blinkTextTimer.Reset();
			if (healthTextGui.color.a == 1 ) {
				Color color = healthTextGui.color;
				color.a = 0;
				healthTextGui.color = color;
			}
			else {
				Color color = healthTextGui.color;
				color.a = 1;
				healthTextGui.color = color;
			}
		}
	}
	
	/// <summary>
	/// Leaves the text fully visible.
	/// </summary>
	public void StopBlinkingText() {
		updateTextBlink = false;
		int alpha = 1;
		Color color = healthTextGui.color;
		color.a = alpha;
		healthTextGui.color = color;
	}
	
	/// <summary>
	/// The panel is found on each call rather than in Awake. bossHealth is set here, so this must
	/// run before UpdateBossHealth.
	/// </summary>
	public void SetBossHealthBar(Sprite face, string bName) {
		bossPanel = transform.Find("/_global/Menu Canvas/BossHealth/Panel");
		bossPanel.gameObject.SetActive(true);
		Image faceImage = ((Image)bossPanel.Find("BossFace").GetComponent(typeof(Image)));
		faceImage.sprite = face;
		Text nameText = ((Text)bossPanel.Find("BossName").GetComponent(typeof(Text)));
		nameText.text = bName;
		bossHealth = ((Image)bossPanel.Find("HealthBar").gameObject.GetComponent(typeof(Image)));
	}
	
	/// <summary>
	/// Unboxes a boxed number to float as the fill amount. Image clamps fillAmount to 0..1, so 0.25
	/// shows a quarter bar.
	/// </summary>
	public void UpdateBossHealth(object bHealth) {
		bossHealth.fillAmount = RuntimeServices.UnboxSingle(bHealth);
	}
	
	/// <summary>
	/// Does nothing if SetBossHealthBar never ran, because bossPanel is still unset.
	/// </summary>
	public void HideBossHealthBar() {
		if (bossPanel ) {
			bossPanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Not saved; SetQualitySettings reads "LimFPS" from PlayerPrefs.
	/// </summary>
	public void SetNewFPS(int val) {
		Application.targetFrameRate = val;
	}
	
	public void SetHealthPack(bool val) {
		if (val ) {
			healthBackGui.texture = healthPackTexture;
		}
		else {
			healthBackGui.texture = healthSimpleTexture;
		}
	}
	
	/// <summary>
	/// Rounds to the nearest integer; for example, 57.6 shows "hp: 58".
	/// </summary>
	public void UpdateHealthText(float val) {
		int rounded = Mathf.RoundToInt(val);
		healthTextGui.text = "hp: " + rounded;
	}
	
	/// <summary>
	/// Stores one Animation per child of the Messages holder, in child order; ArenaMessage cycles
	/// through them.
	/// </summary>
	public void SetUpArenaLog() {
		messageHolder = transform.Find("/_global/Menu Canvas/Messages");
		mesAnimations = new Animation[messageHolder.childCount];
		for (int i = 0; i < messageHolder.childCount; i++ ) {
			mesAnimations[i] = ((Animation)messageHolder.GetChild(i).GetComponent(typeof(Animation)));
		}
	}
	
	/// <summary>
	/// Writes the message into the next slot, hides every slot, then shows that one and replays
	/// "TextFade" from the start. With three slots, calls use 0, 1, 2, 0 and so on. SetUpArenaLog
	/// must have run. lastMessage is static, so a scene reload doesn't reset it.
	/// </summary>
	public static void ArenaMessage(string message) {
		if (lastMessage == mesAnimations.Length ) {
			lastMessage = 0;
		}
		Text text = ((Text)mesAnimations[lastMessage].gameObject.GetComponent(typeof(Text)));
		text.text = message;
		for (int i = 0; i < mesAnimations.Length; i++ ) {
			mesAnimations[i].gameObject.SetActive(false);
		}
		mesAnimations[lastMessage].gameObject.SetActive(true);
		mesAnimations[lastMessage]["TextFade"].normalizedTime = 0;
		mesAnimations[lastMessage].Play();
		lastMessage++;
	}
	
	/// <summary>
	/// Shows the stats panel and keeps its texts in static fields, so the static UpdateArenaStats
	/// and MakeWaveMessage need no instance.
	/// </summary>
	public void SetUpArenaStats() {
		arenaStats = transform.Find("/_global/Menu Canvas/ArenaStats");
		arenaStats.gameObject.SetActive(true);
		cacheText = ((Text)arenaStats.Find("Cache").GetComponent(typeof(Text)));
		enemyLeftText = ((Text)arenaStats.Find("Enemies").GetComponent(typeof(Text)));
		waveText = ((Text)arenaStats.Find("Wave").GetComponent(typeof(Text)));
		expBar = ((Image)arenaStats.Find("ExpBar").GetComponent(typeof(Image)));
		waveMessage = ((Text)transform.Find("/_global/Menu Canvas/MessagePanel/WaveMessage").GetComponent(typeof(Text)));
		waveMesAni = ((Animation)waveMessage.transform.parent.GetComponent(typeof(Animation)));
	}
	
	/// <summary>
	/// Initial values: the wave reads "1/10" and the enemy count "0" until other code updates them.
	/// </summary>
	public void LoadArenaStats() {
		cacheText.text = "$" + Exp.cache;
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
		waveText.text = "wave" + "\n" + "1/10";
		enemyLeftText.text = "0";
	}
	
	/// <summary>
	/// Refreshes only the money text and the experience bar.
	/// </summary>
	public static void UpdateArenaStats() {
		cacheText.text = "$" + Exp.cache;
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
	}
	
	/// <summary>
	/// Type 0 plays the next-wave animation and type 1 the level-up animation, each from the start;
	/// a fade length of 0 switches at once. Any other type only sets the text.
	/// </summary>
	public static void MakeWaveMessage(string mes, int type) {
		waveMesAni.gameObject.SetActive(true);
		waveMessage.text = mes;
		if (type == 0 ) {
			waveMesAni["ArenaMessageNextwave"].normalizedTime = 0;
			waveMesAni.CrossFade("ArenaMessageNextwave", 0);
		}
		else {
			if (type == 1 ) {
				waveMesAni["ArenaMessageLevelup"].normalizedTime = 0;
				waveMesAni.CrossFade("ArenaMessageLevelup", 0);
			}
		}
	}
	
	/// <summary>
	/// Saves the opposite of the current static flag and reloads the scene; ConfigureVR in Awake
	/// then applies it.
	/// </summary>
	public void TurnVR() {
		bool enableVr = !vr;
		if (enableVr ) {
			PlayerPrefs.SetInt("vr", 1);
		}
		else {
			PlayerPrefs.SetInt("vr", 0);
		}
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// The choice is saved so Start can reapply it. Turning it on moves to the far camera unless
	/// first-person mode is active; turning it off moves to the close camera.
	/// </summary>
	public void TurnTriggerMode(bool val) {
		if (val ) {
			PlayerPrefs.SetInt("triggermode", 1);
			if (!LevelControl.playerStateMachine.motion.fpsMode ) {
				LevelControl.playerStateMachine.FarCameraMode();
			}
			LevelControl.playerStateMachine.TriggerMode(val);
		}
		else {
			PlayerPrefs.SetInt("triggermode", 0);
			LevelControl.playerStateMachine.CloseCameraMode();
			LevelControl.playerStateMachine.TriggerMode(val);
		}
	}
	
	/// <summary>
	/// Saved as "fpsmode", which Start reapplies only when it is 1.
	/// </summary>
	public void TurnFPSMode(bool val) {
		if (val ) {
			PlayerPrefs.SetInt("fpsmode", 1);
			LevelControl.playerStateMachine.FPSMode();
		}
		else {
			PlayerPrefs.SetInt("fpsmode", 0);
			LevelControl.playerStateMachine.TPSMode();
		}
	}
}

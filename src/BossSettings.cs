/*
 * Connects a boss object to the game GUI. On Start it caches its damage receiver and bot, replaces
 * bossNameCode with its translated text, and, if assignAtStart is set, shows the boss health bar
 * and idles the bot. Each frame it sends the health fraction to the bar; at zero health it hides
 * the bar and messages postbossObj.
 */
using UnityEngine;

[System.Serializable]
public class BossSettings : MonoBehaviour {
	public bool assignAtStart = true;
	public Sprite bossImage;
	public string bossNameCode;
	public MainDamageReciever bossDamageRec;
	public Ubot bot;
	public bool bossIsDead;

	public GameObject postbossObj;

	public BossSettings () {}

	public virtual void Start () {
		bossDamageRec = this.GetComponent <MainDamageReciever> ();
		bossNameCode = LevelControl.gameGui.GetMenuTranslatedString (bossNameCode);
		bot = this.GetComponent <Ubot> ();
		if (assignAtStart) {
			AssignBossParams ();
		}
	}

	/// <summary>
	/// Uses bot, which Start assigns, so when assignAtStart is false this must only be called after
	/// Start has run.
	/// </summary>
	public virtual void AssignBossParams () {
		LevelControl.gameGui.SetBossHealthBar (bossImage, bossNameCode);
		bot.Idle ();
	}

	public virtual void Update () {
		LevelControl.gameGui.UpdateBossHealth (bossDamageRec.health / bossDamageRec.defaultHealth);
		// The flag ensures the post-boss sequence starts only once; the boss is dead at zero, as
		// MainDamageReciever counts it.
		if (!bossIsDead && bossDamageRec.health <= 0) {
			StartPostBotScript ();
		}
	}

	public virtual void StartPostBotScript () {
		LevelControl.gameGui.HideBossHealthBar ();
		bossIsDead = true;
		if (postbossObj) {
			postbossObj.SendMessage ("StartCutsceneActions");
		}
	}

	public virtual void Main () {}
}

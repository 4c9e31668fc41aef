using UnityEngine;

// The east wing of sector 2 in levels 2..6, as those scenes hold it ("Sector2/EastWing"): its own floor
// (x 15..60, z 20..40, layer 9) behind a wall at x = 16 whose doorway (z 21.5..23.5) opens on a corridor
// that turns north behind a second wall (x = 18.5, z 20..27), so nothing in the wing sees the main path.
// From the portal the player walks along z = 22.5 with "d" through the doorway to x = 17.3, then with "w"
// up the corridor over "WingEntry" (z = 25: an Activator that wakes the wing's bots, roots of the scene
// standing inactive until then, since their hit boxes find their health at the root) into the wing.
// The wing's bots are placed in the editor (not respawned, not in the sector's enemy list, which the
// level's respawn and the west wing's ambushes handle); the patrol route "PatrolPoints/1/EastRoute" lies
// at the wing's far corner, so only the wing's bots take it.
//   level 2  a Sentry (x 34, z 31) facing away from the entrance, "Reprogram" at its back, and a shield
//            guy (Spec/ShieldGuy) at x 48, z 35
//   level 3  a grenadier (Spec/GromSpecialUbot) at x 26, z 36, facing the corridor's mouth
//   level 4  the allies SupportHeavy and SupportSpecial (x 40 and 42, z 38), a brawler (Thug/HitGuy) at
//            x 24, z 22, a gangster soldier (Thug/Ubot) at x 50, z 36, and "TurretPost" (a
//            BotTurretMode trigger, x 26..30, z 29..33)
//   level 5  "HitWall" (HitTheWall: f gives 200 bullets) at the corridor's mouth (x 17.3, z 28.8), the
//            furnace's "MetalCastGlow" (MetalCastParticlesFollow, x 40, z 39, 4 up), the cell
//            (Props/CellDoorKnife: its lock, stabbed, opens the door) at x 30, z 34.5 with the knifeman
//            lying behind it (Props/PrisonMeleeGuy, z 37.5), and a bomber (Neutral/SquareHeadBomber)
//            at x 54, z 38
//   level 6  "BattleControl" (AiBattleControl): two gangster soldiers (x 44, z 30 and 34) facing two spec
//            soldiers (x 52), each with its "BotCamera", the "TopCamera" above the wing, and the panel
//            "BattleCameras" (Next: GetRandomCamera, Top: SetTopCamera, Restart: RestartLevel)
public static class LevelEastWing
{
	public static Transform wing;
	public static Activator entry;
	public static Sentry sentry;
	public static SupportBot[] allies;
	public static MetalCastParticlesFollow glow;
	public static GameObject cell, prisoner;
	public static AiBattleControl battle;

	public static void Build(LevelSpec spec)
	{
		if (spec.buildIndex < 2 || LevelScene.sectors.Length < 2) return;
		Transform sector = LevelScene.sectors[1].transform;
		wing = LevelScene.Object("EastWing", sector, sector.position).transform;
		LevelProps.Floor("EastFloor", wing, new Vector3(37.5f, -0.5f, 30), new Vector3(45, 1, 20));
		PlayerScene.Block("EastWallSouth", new Vector3(16, 1.5f, 20.75f), new Vector3(0.4f, 3, 1.5f), wing);
		PlayerScene.Block("EastWallNorth", new Vector3(16, 1.5f, 31.75f), new Vector3(0.4f, 3, 16.5f), wing);
		PlayerScene.Block("EastBaffle", new Vector3(18.5f, 1.5f, 23.5f), new Vector3(0.4f, 3, 7), wing);
		entry = LevelScene.Trigger("WingEntry", wing, new Vector3(17.3f, 1, 25), new Vector3(2, 2, 0.5f)).AddComponent<Activator>();
		Transform route = LevelScene.Object("EastRoute", LevelScene.patrolPoints.Find("1"), new Vector3(55, 0, 38)).transform;
		foreach (Vector3 p in new[] { new Vector3(30, 0, 32), new Vector3(42, 0, 37), new Vector3(54, 0, 31) })
			LevelScene.Object("Point", route, p);

		switch (spec.buildIndex)
		{
			case 2:
				sentry = Bot("Sentries/Sentry", new Vector3(34, 0, 31), 90).GetComponent<Sentry>();
				Bot("Spec/ShieldGuy", new Vector3(48, 0, 35), -90);
				break;
			case 3:
				Bot("Spec/GromSpecialUbot", new Vector3(26, 0, 36), -135);
				break;
			case 4:
				allies = new[]
				{
					Bot("Allies/SupportHeavy", new Vector3(40, 0, 38), -90).GetComponent<SupportBot>(),
					Bot("Allies/SupportSpecial", new Vector3(42, 0, 38), -90).GetComponent<SupportBot>(),
				};
				Bot("Thug/HitGuy", new Vector3(24, 0, 22), 0);
				LevelScene.Trigger("TurretPost", wing, new Vector3(28, 1, 31), new Vector3(4, 2, 4)).AddComponent<BotTurretMode>();
				Bot("Thug/Ubot", new Vector3(50, 0, 36), -90);
				break;
			case 5:
				cell = LevelScene.Enemy("Props/CellDoorKnife", wing, new Vector3(30, 0, 34.5f), 0);
				prisoner = LevelScene.Enemy("Props/PrisonMeleeGuy", wing, new Vector3(30, 0, 37.5f), 90);
				GameObject wall = LevelStory.ActionObject("HitWall", wing, new Vector3(17.3f, 0.5f, 28.8f), "HITWALL");
				wall.AddComponent<HitTheWall>().actionAnimation = LevelPlayer.Clip("RickHitWall", 1, WrapMode.Once);
				glow = LevelScene.Object("MetalCastGlow", wing, new Vector3(40, 4, 39)).AddComponent<MetalCastParticlesFollow>();
				Bot("Neutral/SquareHeadBomber", new Vector3(54, 0, 38), -90);
				break;
			case 6:
				BuildBattle();
				break;
		}
	}

	/// <summary>"BattleControl": the soldiers' cameras, the top camera and the buttons that switch them.</summary>
	static void BuildBattle()
	{
		var bots = new[]
		{
			Bot("Thug/Ubot", new Vector3(44, 0, 30), 90), Bot("Thug/Ubot", new Vector3(44, 0, 34), 90),
			Bot("Spec/Ubot", new Vector3(52, 0, 30), -90), Bot("Spec/Ubot", new Vector3(52, 0, 34), -90),
		};
		GameObject go = LevelScene.Object("BattleControl", wing, new Vector3(48, 0, 32));
		battle = go.AddComponent<AiBattleControl>();
		battle.camerasInScene = new GameObject[bots.Length];
		for (int i = 0; i < bots.Length; i++)
		{
			battle.camerasInScene[i] = LevelScene.Object("BotCamera", bots[i].transform, bots[i].transform.position + new Vector3(0, 2, 0), typeof(Camera));
			battle.camerasInScene[i].transform.rotation = bots[i].transform.rotation;
			battle.camerasInScene[i].SetActive(false);
		}
		battle.topCamera = LevelScene.Object("TopCamera", go.transform, new Vector3(48, 15, 32), typeof(Camera));
		battle.topCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		battle.topCamera.SetActive(false);
		Transform panel = Ui.Panel("BattleCameras", wing);
		Ui.Button("Next", panel, "Next camera", battle.GetRandomCamera);
		Ui.Button("Top", panel, "Top camera", battle.SetTopCamera);
		Ui.Button("Restart", panel, "Restart the battle", battle.RestartLevel);
	}

	/// <summary>What "show" adds for the wing once the player has entered it: the sentry, the wing's
	/// bots, the grenadier's throw, the bomber's blast, a dropped shield, the cell and its knifeman,
	/// the furnace glow.</summary>
	public static System.Collections.Generic.IEnumerable<string> Lines()
	{
		var lines = new System.Collections.Generic.List<string>();
		// told once the player has come in (WingEntry has fired and put itself away)
		if (entry == null || entry.gameObject.activeSelf) return lines;
		if (sentry != null && sentry.gameObject.activeInHierarchy)
			lines.Add("[east] sentry " + (sentry.reprogrammed ? "reprogrammed" : "hostile") + ", light " + (sentry.redLight.color.Equals(Color.green) ? "green" : "red")
				+ ", health " + sentry.health + (sentry.targetObject != null ? ", tracking " + sentry.targetObject.name : ""));
		var bots = new System.Collections.Generic.List<string>();
		foreach (Transform bot in entry.toActivate)
			if (bot != null && bot.gameObject.activeSelf && bot.GetComponent<MainDamageReciever>() is MainDamageReciever health && bot.GetComponent<SupportBot>() == null)
				bots.Add(bot.name + (health.dead ? " (dead)" : "") + " at " + Number(bot.position.x) + "," + Number(bot.position.z));
		if (bots.Count > 0) lines.Add("[east] bots: " + string.Join(", ", bots));
		foreach (GameObject go in Host.AllObjects())
		{
			if (go.GetComponent<GromSpecialUbot>() is GromSpecialUbot grom && grom.lastGrenadeTime > 0)
				lines.Add("[east] the grenadier threw a grenade " + Number(Time.time - grom.lastGrenadeTime) + " s ago");
			if (go.GetComponent<SquareHeadBomber>() is SquareHeadBomber bomber && bomber.alreadyExplode)
				lines.Add("[east] the bomber blew up" + (bomber.lightObj.gameObject.activeSelf ? ": its flash is on" : ""));
		}
		if (GameObject.Find("Shield(Clone)") is GameObject shield)
			lines.Add("[east] a dropped shield lies at " + Number(shield.transform.position.x) + "," + Number(shield.transform.position.z));
		if (cell != null && cell.activeInHierarchy)
			lines.Add("[east] cell " + (cell.transform.Find("Door").GetComponent<Animation>().IsPlaying("CellDoorOpen") ? "open" : "locked")
				+ ", knifeman " + (prisoner.transform.Find("MgSit").gameObject.activeSelf ? "sitting up, his gun shown" : prisoner.GetComponent<PrisonMeleeGuy>().damageDone > 3 ? "dead" : "lying"));
		if (glow != null && glow.gameObject.activeInHierarchy)
			lines.Add("[east] metal cast glow at " + Number(glow.transform.position.y) + " high");
		return lines;
	}

	static string Number(float value) { return (Mathf.Abs(value) < 0.05f ? 0f : value).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture); }

	// ---- parts ----

	/// <summary>A bot standing in the wing: a root of the scene, inactive until WingEntry wakes it, placed
	/// in the editor (it is not respawned).</summary>
	static GameObject Bot(string kind, Vector3 position, float yaw)
	{
		GameObject go = LevelScene.Enemy(kind, null, position, yaw);
		go.SetActive(false);
		if (go.GetComponent<MainDamageReciever>() is MainDamageReciever health) health.wasBornInEditor = true;
		if (go.GetComponent<Ubot>() is Ubot ubot) ubot.wasBornInEditor = true;
		System.Array.Resize(ref entry.toActivate, entry.toActivate.Length + 1);
		entry.toActivate[entry.toActivate.Length - 1] = go.transform;
		return go;
	}
}

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// "player": the state of the player in a level, read from the scripts where they keep it: where he stands
// and how fast he moves (and whether the weapon in hand is put away), whether he aims (and the crosshair shows), the camera (yaw, pitch, distance, first or third person, zoomed), the weapon
// slots and the one held, the ammunition pools, grenades, the health pack, health, and the locks.
public static class PlayerReport
{
	public static void Show()
	{
		foreach (string line in Lines()) Host.Say(line);
	}

	public static List<string> Lines()
	{
		var lines = new List<string>();
		GameObject player = LevelControl.player;
		if (player == null || LevelControl.playerWeapon == null)
		{
			lines.Add("[player] no player in this scene");
			return lines;
		}
		Transform t = player.transform;
		var motion = player.GetComponent<MotorMotionInput>();
		PlayerStateMachine state = LevelControl.playerStateMachine;
		WeaponController weapons = LevelControl.playerWeapon;
		PlayerDamageReciever damage = LevelControl.playerDamage;
		Vector3 v = player.GetComponent<CharacterController>().velocity;
		lines.Add("[player] at " + V(t.position) + " facing " + N(t.eulerAngles.y) + ", speed " + N(new Vector3(v.x, 0, v.z).magnitude)
			+ (state.aimed ? ", aiming" : "") + (LevelControl.gameGui.crossGui.enabled ? ", crosshair" : "") + (state.lockedState ? ", locked" : "") + (state.charMot.canControl ? "" : ", no control")
			+ (state.semiLockedState ? ", carrying" : "") + (weapons.weapons[weapons.currentWeapon] == null || weapons.weapons[weapons.currentWeapon].gameObject.activeSelf ? "" : ", weapon put away"));
		lines.Add("[player] camera yaw " + N(motion.cameraVector.x) + " pitch " + N(motion.cameraVector.y)
			+ (motion.fpsMode ? ", first person" : ", distance " + N(motion.cameraDistance)) + (motion.zoomed ? ", zoomed" : "")
			+ (state.cameraIsLocked && !motion.fpsMode ? ", over the shoulder" : "") + ", at " + V(MotorMotionInput.cameraObject.position));
		var slots = new List<string>();
		for (int i = 0; i < weapons.weapons.Length; i++)
			slots.Add((i == weapons.currentWeapon ? "*" : "") + i + ":" + (weapons.weapons[i] != null ? weapons.weapons[i].name : "-"));
		lines.Add("[player] slots " + string.Join(" ", slots) + "; mm42 " + weapons.mm42 + " bullets " + weapons.bullets + " shells " + weapons.shells
			+ " arrows " + weapons.arrows + " launcher " + weapons.subGrenades + " grenades " + weapons.grenades + (weapons.gotHealthPack == 1 ? ", health pack" : ""));
		lines.Add("[player] health " + N(damage.health) + (damage.criticalDamageMode && !damage.allowCritMode ? ", critical" : "") + (damage.dead ? ", dead" : ""));
		return lines;
	}

	static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

	static string V(Vector3 v) { return "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")"; }
}

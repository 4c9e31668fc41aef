/*
 * Checks the rules of the level's props. Each test starts the level, positions the player with
 * Place by lane and z, and acts with Walk and Use. Props are read through the L alias for
 * LevelProps. Results come from the props' own fields and transforms, the Inbox messages, the
 * Sounds a prop has played, and Probe objects that record what reaches them.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using L = LevelProps;

// The rules the props rest on: the hinged door's side, lock and messages, the battery's next action by
// where it is carried, the weak floor's kick count, the tripwire's damage by distance, and who starts
// the tutorial.
public class PropsRulesTests : PropsTest
{
	/// <summary>Something the tripwire can hit (layer 11) or that can hear it (layer 13).</summary>
	public class Probe : MonoBehaviour
	{
		public float damage;
		public int heard;

		/// <summary>
		/// Damage adds up, so several hits sum; HearSound only counts calls.
		/// </summary>
		public void GetDamage(DamageParams hit) { damage += hit.damage; }

		public void HearSound(SoundParemeters sound) { heard++; }
	}

	static Probe AddProbe(Vector3 position, int layer)
	{
		var go = new GameObject("Probe", typeof(BoxCollider));
		go.layer = layer;
		go.transform.position = position;
		// The centre is raised half a unit so the box sits on the ground at position.
		go.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		return go.AddComponent<Probe>();
	}

	[Fact]
	public void TheDoorSwingsAwayOnEitherSideAnswersTheAmbushsMessagesAndABotsOnlyDoorIgnoresThePlayer()
	{
		StartLevel();
		GenericDoor door = L.hingedDoor;
		Transform panel = door.transform.Find("Leaf/Panel");
		Place(L.Lane4, 6.5f);
		Walk("s", 0.3f); // in from the far side, backwards
		Run(0.5f);
		// Entering backwards from the far side gives openDirection 1. The panel swings to a lower
		// z, away from the player, and the door is shut again 3 s later.
		Assert.Equal(1, door.openDirection);
		Assert.True(panel.position.z < door.transform.position.z - 0.5f);
		Run(3);
		Assert.False(door.opened);

		var ambush = L.breakInDoor.ambushGen;
		// The ambush is pointed at this door. It opens the way it last opened, and closing puts
		// the panel back level with the door at once.
		ambush.doors = new[] { door.transform };
		ambush.OpenAllDoors();
		Run(0.6f);
		Assert.True(door.opened);
		Assert.True(panel.position.z < door.transform.position.z - 0.5f); // the way it last opened
		ambush.CloseAllDoors();
		Assert.False(door.opened);
		Assert.Equal(door.transform.position.z, panel.position.z, 2);

		door.botsOnly = true;
		// The player walking up from the near side leaves a bots-only door shut. A bot 1.2 units
		// on that side opens it the other way, towards higher z.
		Place(L.Lane4, 1.5f);
		Walk("w", 0.3f);
		Run(0.5f);
		Assert.False(door.opened);
		Spawn("Thug/Ubot", door.transform.position - new Vector3(0, 0, 1.2f), 0);
		Run(0.6f);
		Assert.True(door.opened);
		Assert.True(panel.position.z > door.transform.position.z + 0.5f);
	}

	[Fact]
	public void ALockedDoorTellsItsLockOnceUntilTheUnlockerOpensItForGood()
	{
		StartLevel();
		GenericDoor door = L.lockedDoor;
		// Two walks at the locked door give its message and its DoorLocked sound only once.
		for (int i = 0; i < 2; i++)
		{
			Place(L.Lane4, 8.6f);
			Walk("w", 0.3f);
			Run(0.6f);
		}
		Assert.False(door.opened);
		Assert.Single(Inbox(), "NOTELOCKED");
		Assert.Equal(new[] { "DoorLocked" }, Sounds(door));

		Place(L.Lane4, 7.4f);
		// Using the unlocker hides it, unlocks the door, and replaces NOTELOCKED with
		// NOTEUNLOCKED.
		Use(1.2f);
		Assert.False(L.unlocker.gameObject.activeSelf);
		Assert.False(door.lockParameters.locked);
		Assert.DoesNotContain("NOTELOCKED", Inbox());
		Assert.Contains("NOTEUNLOCKED", Inbox());
		Place(L.Lane4, 8.6f);
		Walk("w", 0.3f);
		Run(0.6f);
		Assert.True(door.opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCarriedBatteryOffersAndDoesWhatTheNearestPlaceAllowsPassingStraightFromTheFloorToTheSocket()
	{
		StartLevel();
		Battery battery = L.battery;
		Place(L.Lane7, 2.4f);
		Use(1.2f);
		Place(L.Lane5, 3.4f); // beside the cell switch
		Assert.Equal("You can't put it here", Prompt);
		// Use beside the cell switch does nothing, and the battery stays carried.
		Use(1.2f);
		Assert.True(battery.pickedUp);

		Place(L.Lane7, 7);
		Assert.Equal("Drop the battery through the floor", Prompt);
		Walk("w", 0.7f); // on to the socket without a step where nothing is near
		Assert.Equal("Install the battery", Prompt);
		Use(1.2f);
		Assert.Same(L.socket.transform, battery.transform.parent);
		// Once installed, the battery is parented to the socket and the drop zone's floor is still
		// there.
		Assert.True(battery.GetComponent<Collider>().enabled); // installed, not dropped
		Assert.True(L.dropZone.transform.Find("Floor").gameObject.activeSelf);

		// Using the installed battery takes it back. At 4.5 it is put down: no parent, pickedUp
		// cleared, collider on, and the pick-up prompt back.
		Use(1.2f);
		Place(L.Lane7, 4.5f);
		Assert.Equal("Put the battery down", Prompt);
		Use(1.2f);
		Assert.Null(battery.transform.parent);
		Assert.False(battery.pickedUp);
		Assert.True(battery.GetComponent<Collider>().enabled);
		Assert.Equal("Pick up the battery", Prompt);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheWeakFloorHoldsTenKicksBreaksOnTheEleventhAndNotesItOnce()
	{
		StartLevel();
		DropBatteryZone zone = L.dropZone;
		Place(L.Lane7, 5.5f);
		Assert.Equal("Kick the planks", Prompt);
		for (int i = 0; i < 10; i++) { Use(0.1f); Use(0.1f); Use(0.7f); } // a press while the kick plays is no kick
		Assert.Equal(10, zone.legHitCount);
		Assert.True(zone.transform.Find("Floor").gameObject.activeSelf);
		Assert.Single(Inbox(), "NOTEWEAKFLOOR");
		Use(0.5f);
		// The eleventh kick breaks the floor: floor hidden, collider off, particles playing,
		// WoodKick played 11 times and PlanksBreak once.
		Assert.False(zone.transform.Find("Floor").gameObject.activeSelf);
		Assert.False(zone.GetComponent<Collider>().enabled);
		Assert.True(zone.transform.Find("HitExplosion").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(11, System.Array.FindAll(Sounds(zone), s => s == "WoodKick").Length);
		Assert.Contains("PlanksBreak", Sounds(zone));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheTripwireWantsAGrenadeAndHitsByInverseDistanceWithinFiveAndAlertsWithinTen()
	{
		StartLevel();
		TripWire wire = L.tripWire;
		Vector3 at = wire.transform.position;
		Place(L.Lane8, 5.45f);
		// With no grenade held, the prompt differs and using the wire leaves it unset. The walk
		// from 1.5 then picks up the hazards lane's grenade.
		Assert.NotEqual("Set a tripwire (takes a grenade)", Prompt);
		Use(2.2f);
		Assert.False(wire.ready);

		Place(L.Lane8, 1.5f);
		Walk("w", 0.3f);
		Place(L.Lane8, 5.45f);
		Use(2.2f);
		// Two probes lie on layer 11 and one on layer 12, and both layers take damage. The 2-unit
		// probe takes 100 / 3, about 33.33, the 4-unit probe 100 / 6, about 16.67, and the 6-unit
		// probe none. Of the layer-13 probes, only the one at 9 hears the wire.
		Probe two = AddProbe(at + new Vector3(2, 0, 0), 11), four = AddProbe(at + new Vector3(4, 0, 0), 12);
		Probe six = AddProbe(at + new Vector3(6, 0, 0), 11);
		Probe near = AddProbe(at + new Vector3(0, 0, 9), 13), far = AddProbe(at + new Vector3(0, 0, 11), 13);
		Walk("s", 0.4f);
		Input.HoldKey("w");
		// The player walks forward in 0.02 s steps until the wire goes off, for at most 0.6 s.
		for (int i = 0; i < 30 && wire.ready; i++) Run(0.02f);
		Input.ReleaseKey("w");
		Assert.Equal(100 / (2 * 1.5f), two.damage, 3);
		Assert.Equal(100 / (4 * 1.5f), four.damage, 3);
		Assert.Equal(0, six.damage);
		Assert.Equal(0, near.damage);
		Assert.Equal(1, near.heard);
		Assert.Equal(0, far.heard);
		Assert.Equal(0, two.heard);
	}

	[Fact]
	public void OnlyThePlayerStartsTheTutorialAGrenadeThrownThroughItDoesNot()
	{
		var output = new StringWriter();
		// The log is captured so the cutscene's lines can be searched.
		Host.output = output;
		StartLevel();
		Place(L.Lane8, 1.5f);
		Walk("w", 0.3f); // the grenade on the hazards lane
		Place(L.TutorialLane, -1.5f);
		Walk("g", 0.6f); // aimed, thrown along the lane
		Run(1.2f);
		Assert.DoesNotContain("[movie]", output.ToString());
		Assert.Equal(100, LevelControl.playerDamage.health);

		// Only the player walking in starts the cutscene, exactly once, and he loses 10 health by
		// it.
		Walk("w", 0.7f);
		Assert.Single(Regex.Matches(output.ToString(), "StartCutscene"));
		Assert.Equal(90, LevelControl.playerDamage.health);
	}
}

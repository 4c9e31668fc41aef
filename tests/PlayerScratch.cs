using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class PlayerScratch : PlayerTest
{
	readonly ITestOutputHelper o;
	public PlayerScratch(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Scratch()
	{
		StartLevel();
		GameObject bot = Enemy("Thug/Ubot", new Vector3(0, 0, 1.2f), 100);
		o.WriteLine($"found {W.FoundEnemyToStab()} bot fwd {bot.transform.forward} locked {State.lockedState} ctrl {State.charMot.canControl}");
		Key("mouse 1");
		o.WriteLine($"back {Ani.IsPlaying("BackStab")} front {Ani.IsPlaying("FrontStab")} locked {State.lockedState} aimed {State.aimed}");
		foreach (var e in Host.errors) o.WriteLine(e);
	}
}

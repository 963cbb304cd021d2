/*
 * Plays the game's final room through the scripted harness, which feeds waits, key presses, holds
 * and typed cheat codes, then asserts on scene objects and on static flags such as
 * HeadShowdown.attached and CretinOK.vulnerable that the game sets as play goes on. The static
 * import of Fresh lets its members be called unqualified. Most tests start with the Showdown
 * helper and add their own steps, while the others start the run themselves to reach a different
 * state. Later tests cover winning, the crash sequence it starts, and the reload back to the menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class ShowdownTests {
	/// <summary>
	/// Looks the cretin up anew on every call because typing zxthecretin leaves a different object
	/// under that name, as the second test shows by finding it again.
	/// </summary>
	static CretinOK Cretin() { return Find("cretin").GetComponent<CretinOK>(); }

	// Room 8 with the key, head and heels kept, Henry immune to the cretin's charges.
	static void Showdown(params string[] more) {
		Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2", "type zximmune", "type zxthecretin", "wait 0.2");
		Assert.Equal(8, Room.room);
		// The caller's extra steps run on top of the same run, after the room is reached.
		Fresh.More(more);
	}

	[Fact]
	public void HenryPutsOnTheHeadFromBelowAndTheHeelsFromAbove() {
		Showdown();
		Isom head = Find("head"), heels = Find("heels");
		Assert.NotNull(head.GetComponent<HeadShowdown>());
		Assert.Equal(new Vector3(1, 7, 1), head.coords);
		Assert.Equal(new Vector3(8, 7, 8), heels.coords);
		// The head rests at (1, 7, 1), so Henry is placed directly below it; once attached, the
		// head rides 1.5 above him and the moving block is gone.
		Henry().Place(new Vector3(1, 4.5f, 1));
		Fresh.More("wait 2");
		Assert.True(HeadShowdown.attached);
		Assert.Null(Find("moving block"));
		Assert.Equal(Henry().coords + new Vector3(0, 1.5f, 0), head.coords);
		// Moving and jumping with the head on must still lift Henry above y 2.
		Fresh.More("hold right 0.2", "hold space 0.4");
		Assert.True(Henry().coords.y > 2, Henry().ToString());
		// Dropping from just above and beside the heels snaps Henry to their x and z of 8, with
		// the heels 0.5 below him.
		Henry().Place(new Vector3(7.75f, 7.5f, 8));
		Fresh.More("wait 2");
		Assert.True(HeelsShowdown.attached);
		Assert.Equal((8f, 8f), (Henry().coords.x, Henry().coords.z));
		Assert.Equal(Henry().coords - new Vector3(0, 0.5f, 0), heels.coords);
		Fresh.More("hold left 0.04");
		// A 0.04 s hold moves him 0.375 in x, from 8 to 7.625.
		Assert.Equal(7.625f, Henry().coords.x);
	}

	[Fact]
	public void TheCretinFacesHenryUntilAllThreeAreHeldThenWandersChargesAndSpawnsBaddies() {
		// zxlevel8 only reaches the room, so the cretin stays put and just turns to face Henry,
		// who stands to its south-east.
		Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2", "type zximmune", "type zxlevel8", "wait 0.2");
		Isom cretin = Find("cretin");
		Vector3 at = cretin.coords;
		Henry().Place(new Vector3(8, 0, 7.5f));
		Fresh.More("wait 1");
		Assert.Equal(Dir.SE, cretin.facing);
		Assert.Equal(at, cretin.coords);
		Fresh.More("type zxthecretin", "wait 0.2");
		cretin = Find("cretin");
		int woke = cretin.id;
		// Charges push Henry about; he stays in the room to watch.
		Henry().canLeaveRoom = false;
		bool charged = false, debris = false;
		// Forty half-second waits give about 20 s of play, during which the cretin must reach
		// walkSpeed 2 while charging and leave debris.
		for (int i = 0; i < 40; i++) {
			Fresh.More("wait 0.5");
			charged |= Cretin().walkSpeed == 2;
			debris |= Find("debris") != null;
		}
		Assert.True(charged && debris);
		// Only wanderers with ids above the woken cretin's count, so they must have been spawned
		// after it woke.
		Assert.Contains(Room.AllIsoms, i => i.GetComponent<BaddieWanderer>() != null && i.id > woke);
	}

	[Fact]
	public void DefeatingTheCretinClearsTheRoomAndDropsAStairAndThePresentThatWins() {
		Showdown("type zxeverything", "wait 3.2");
		Assert.True(HeadShowdown.attached && HeelsShowdown.attached && CretinOK.vulnerable);
		Isom cretin = Find("cretin");
		// Landing 2.6 above the cretin counts as a stomp, which defeats it here because
		// zxeverything has held both parts past the 3 s wait.
		Henry().Place(cretin.coords + new Vector3(0, 2.6f, 0));
		Fresh.More("wait 0.2");
		Assert.True(cretin == null);
		Assert.True(CretinOK.defeated);
		Assert.Equal("y'all! | ZX Party | Have a", string.Join(" | ", Engine.labels));
		Assert.DoesNotContain(Room.AllIsoms, i => !new[] { "henry", "invisible block", "pushable block", "present", "death burst" }.Contains(i.item));
		// After the defeat only Henry, the invisible blocks, eleven pushable blocks, the present
		// and the death burst remain.
		Assert.Equal(11, Room.AllIsoms.Count(i => i.item == "pushable block"));
		Fresh.More("wait 3");
		Isom present = Find("present");
		Assert.False(present.isFloating);
		// The present must have settled before Henry, standing just beside it, touches it.
		Henry().Place(present.coords + new Vector3(0, 0.5f, -0.75f));
		Fresh.More("wait 0.1");
		Assert.True(ZXCrash.main.crashing);
		Assert.False(HROKGame.playing);
	}

	[Fact]
	public void AWinUnlocksEveryCheatAndRunsTheCrashThenLoadsAndTheMenuSaysYouWon() {
		Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2");
		HROKGame.Win();
		// Winning writes one Y for each of the 24 cheats.
		Assert.Equal("CheatCodesUnlocked=" + new string('Y', 24), System.IO.File.ReadAllText(PlayerPrefs.path).Trim());
		Fresh.More("wait 0.02");
		// The crash shows frame 1 at 0.02 s, frame 2 by 0.52 s and frame 3 by 0.62 s, and is gone
		// by 2.62 s.
		Assert.Equal("crash 1", Fresh.Drawn("crash").renderer.material.name);
		Fresh.More("wait 0.5");
		Assert.Equal("crash 2", Fresh.Drawn("crash").renderer.material.name);
		Fresh.More("wait 0.1");
		Assert.Equal("crash 3", Fresh.Drawn("crash").renderer.material.name);
		Fresh.More("wait 2");
		Assert.Equal("© 1982 Sinclair Research Ltd", Engine.labels.Single());
		Assert.Null(Fresh.Drawn("crash"));
		Fresh.More("press l");
		Assert.Equal("LOAD \"\"", Engine.labels.Single());
		// After L is pressed, LOAD "" stays on screen through 15.7 s and is replaced by 15.8 s.
		Fresh.More("wait 15.7");
		Assert.Equal("LOAD \"\"", Engine.labels.Single());
		Fresh.More("wait 0.1");
		Assert.Equal("Cylarix presents", Engine.labels.Single());
		Fresh.More("wait 6");
		Assert.Equal("YOU WON!\nPress Return to play again\n\nPress R to redefine keys", Engine.labels[0]);
	}

	[Fact]
	public void TheHeadAndHeelsAttachOnlyFromTheirOwnSideOrByCheat() {
		Showdown();
		// Henry is placed beside the head and then beside the heels at their own height; neither
		// attaches from the side, and only the cheats attach them there.
		Henry().Place(new Vector3(1.75f, 7, 1));
		Fresh.More("wait 0.2");
		Henry().Place(new Vector3(7.25f, 7, 8));
		Fresh.More("wait 0.2");
		Assert.False(HeadShowdown.attached || HeelsShowdown.attached);
		Fresh.More("type zxwithskull");
		Assert.True(HeadShowdown.attached);
		Fresh.More("type zxwithheels");
		Assert.True(HeelsShowdown.attached);
	}

	[Fact]
	public void OnePartGivesAn8sTantrumBothAPanicThatIsVulnerableAfter3sToAStompOnly() {
		Showdown("type zxwithskull");
		Assert.True(Cretin().panicking);
		Fresh.More("wait 8");
		Assert.False(Cretin().panicking);
		Fresh.More("type zxwithheels");
		Isom cretin = Find("cretin");
		// A stomp straight after both parts attach does nothing, since the cretin becomes
		// vulnerable only about 3 s later.
		Henry().Place(cretin.coords + new Vector3(0, 2.6f, 0));
		Fresh.More("wait 0.2");
		Assert.False(CretinOK.vulnerable);
		Assert.True(cretin != null);
		Fresh.More("wait 3");
		Assert.True(CretinOK.vulnerable);
		Henry().Place(cretin.coords + new Vector3(0, 2.6f, 0));
		Fresh.More("wait 0.2");
		Assert.True(cretin == null);
	}

	[Fact]
	public void TheCrashCheatRunsTheCrashInPlayThenItLoadsAfter10sUnlessCrashedAgain() {
		Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2", "type zxreset", "wait 2.7");
		Assert.True(ZXCrash.crashed && HROKGame.playing);
		Assert.Contains("© 1982 Sinclair Research Ltd", Engine.labels);
		// Loading begins about 10 s after the crash: it has not begun 9.8 s on, but has by 10.1 s.
		Fresh.More("wait 9.8");
		Assert.False(ZXCrash.main.loading);
		Fresh.More("wait 0.3");
		Assert.True(ZXCrash.main.loading);
		Assert.Contains("LOAD \"\"", Engine.labels);
		// Crashing again cancels the load in progress and restarts the crash.
		ZXCrash.main.Crash();
		Assert.False(ZXCrash.main.loading);
		Assert.True(ZXCrash.main.crashing);
	}
}

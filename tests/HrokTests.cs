/*
 * Plays the hrok scene end to end through Fresh; the using static line lets Henry() and Find()
 * look up room objects by item name without a prefix. Play gets from the splash into room 0, and
 * from there cheat codes such as zxlevel3 jump to other rooms. Tests then place Henry by hand or
 * hold keys, and read coordinates, facing, HROKGame's statics and the labels. Labels joins
 * Engine.labels so a whole screen of text can be compared at once. The last test saves its
 * unlocked cheats and reads them back in a second run with newPrefs false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class HrokTests {
	static string Labels() { return string.Join(" | ", Engine.labels); }

	// From the menu into room 0, loaded.
	static List<string> Play(params string[] more) {
		// Return starts a game, and the 0.2 s wait lets room 0 load.
		List<string> lines = Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2");
		Assert.Equal(0, Room.room);
		lines.AddRange(Fresh.More(more));
		return lines;
	}

	[Fact]
	public void StartUpShowsEachSplashCardFor2sOrUntilAKeyThenTheMenu() {
		Assert.Equal(new[] { "0.02 label: Cylarix presents", "0.52 label: A AldeNex Software experience" },
			Fresh.Run("hrok", "wait 0.5", "press x"));
		Assert.Equal(new[] { "2.00 label: HROK", "4.00 label: Press Return to start\\n\\nPress R to redefine keys" },
			Fresh.More("wait 4"));
	}

	[Fact]
	public void RedefinedKeysAreListedThenMoveHenry() {
		Fresh.Run("hrok", "wait 6.1", "press r", "type ijk");
		// Keys typed on the redefine screen are listed in upper case as they are taken, in the
		// order up, down, left, right, jump; a typed space shows as "Space".
		Assert.Equal("REDEFINE KEYS | UP\n\nDOWN\n\nLEFT\n\nRIGHT | I\n\nJ\n\nK", Labels());
		Fresh.More("type l ", "wait 0.5");
		Assert.Equal("REDEFINE KEYS | UP\n\nDOWN\n\nLEFT\n\nRIGHT\n\nJUMP | I\n\nJ\n\nK\n\nL\n\nSpace", Labels());
		Fresh.More("wait 0.6");
		Assert.StartsWith("Press Return to start", Labels());
		// Henry's keys are now i, j, k, l and space, so holding o leaves him at x 3, while l moves
		// him SE.
		Fresh.More("press return", "wait 0.2", "hold o 0.2");
		Assert.Equal(3f, Henry().coords.x);
		Fresh.More("hold l 0.2");
		Assert.True(Henry().coords.x > 3f);
		Assert.Equal(Dir.SE, Henry().facing);
		// Return and Backspace are keys too, for Henry and for the mirror baddie.
		Fresh.Run("hrok", "wait 6.1", "press r", "type ijk", "press return", "press backspace", "wait 1.1",
			"press return", "wait 0.2", "type zxlevel7", "wait 0.2", "hold return backspace 0.2");
		// Return is right and Backspace is jump here: holding both walks Henry right and up off
		// the floor in room 7, and the mirror baddie goes the other way, NW.
		Assert.True(Henry().coords.x > 2f && Henry().coords.y > 0f);
		Isom mirror = Find("mirror baddie");
		Assert.True(mirror.coords.x < 7f && mirror.coords.y > 0f);
		Assert.Equal(Dir.NW, mirror.facing);
	}

	[Fact]
	public void ReturnStartsAGameInRoom0WithTheLivesOnTheHud() {
		Play();
		Assert.Equal(new Vector3(3, 0, 1), Henry().coords);
		Assert.Equal(Dir.SW, Henry().facing);
		Assert.Equal("room 0", Fresh.Scene("room").renderer.material.name);
		// The CODE UNLOCKED label comes first and gives way to the lives after 5 s.
		Assert.Equal("CODE UNLOCKED", Labels());
		Fresh.More("wait 5");
		Assert.Equal("Lives: 5", Labels());
	}

	[Fact]
	public void HenryWalksTurnsJumpsAndFallsAndIsStoppedByWallsAndBlocks() {
		// show prints Henry's room coordinates, his position on screen and his material.
		Assert.Contains("6.32 show: henry@ (3.0, 0.0, 1.0) at (-3.2, -1.6, 0.0) mat henry", Play("show"));
		Fresh.More("hold right 1");
		// A second of right moves him 1.125 in x and turns him SE; half a second of down then
		// moves him only 0.125 in z.
		Assert.Equal(new Vector3(4.125f, 0, 1), Henry().coords);
		Assert.Equal(Dir.SE, Henry().facing);
		Fresh.More("hold down 0.5");
		Assert.Equal(new Vector3(4.125f, 0, 0.875f), Henry().coords);
		Assert.Equal(Dir.SW, Henry().facing);
		Fresh.More("hold space 0.12");
		float up = Henry().coords.y;
		// A 0.12 s jump lifts him above 0.6, and a second later he is back on the floor.
		Assert.True(up > 0.6f, up.ToString());
		Fresh.More("wait 1");
		Assert.Equal(0, Henry().coords.y);
	}

	[Fact]
	public void HenryPushesBlocksRidesConveyorsAndMovingBlocksAndDissolvesBlocks() {
		Play("type zxlevel3", "wait 0.2");
		Assert.Equal(3, Room.room);
		// The pushable block that starts at x 6.75 is picked out by that value and checked to have
		// moved left.
		Isom pushed = Room.AllIsoms.Find(i => i.item == "pushable block" && i.coords.x == 6.75f);
		Fresh.More("hold left 0.6");
		Assert.True(pushed.coords.x < 6.75f, pushed.ToString());
		Henry().Place(new Vector3(1, 1, 1.5f));
		Fresh.More("wait 0.3");
		// Placed at (1, 1, 1.5) in room 3 and left alone, Henry drifts toward larger z.
		Assert.True(Henry().coords.z > 1.5f, Henry().ToString());
		Fresh.More("type zxlevel1", "wait 0.2");
		Isom lift = Find("moving block");
		Henry().Place(lift.coords + new Vector3(0, 1, 0));
		Fresh.More("wait 0.5");
		// Standing one unit above the moving block, Henry rises with it and stays exactly one unit
		// above.
		Assert.True(lift.coords.y > 0 && Henry().coords.y == lift.coords.y + 1, lift + " " + Henry());
		Fresh.More("type zxlevel0", "wait 0.2");
		Isom dissolving = Find("dissolving block");
		Henry().Place(dissolving.coords + new Vector3(0, 1, 0));
		Fresh.More("wait 0.1");
		// The dissolving block is gone within 0.1 s of Henry standing on it.
		Assert.True(dissolving == null);
	}

	[Fact]
	public void BaddiesFollowTheirRoutes() {
		Play();
		Isom baddie = Room.AllIsoms.Find(i => i.item == "baddie" && i.coords.z == 7);
		List<float> xs = new List<float>();
		for (int i = 0; i < 150; i++) {
			Fresh.More("wait 0.02");
			xs.Add(baddie.coords.x);
		}
		// 150 samples 0.02 s apart cover 3 s, enough for the baddie at z 7 to run its route both
		// ways between x 4 and 8 without leaving its row.
		Assert.Equal(8f, xs.Max());
		Assert.Equal(4f, xs.Min());
		Assert.Equal(7f, baddie.coords.z);
	}

	[Fact]
	public void WalkingOutThroughADoorLoadsTheRoomItNamesAtItsDoorBack() {
		Play("type zxlevel1", "wait 0.2");
		Assert.Equal(new Vector3(7, 0, 5), Henry().coords);
		Fresh.More("hold right 0.04", "wait 0.2");
		Assert.Equal(0, Room.room);
		Assert.Equal(1, Room.previousRoom);
		// One tick of right from (7, 0, 5) in room 1 goes through the door, and room 0 then puts
		// Henry at (0, 0, 7) facing SE.
		Assert.Equal(new Vector3(0, 0, 7), Henry().coords);
		Assert.Equal(Dir.SE, Henry().facing);
	}

	[Fact]
	public void APickUpIsTakenThenKeptOnLeavingTheRoomAndOpensItsDoor() {
		Play("type zxlevel5", "wait 0.2");
		AudioSource triumph = Fresh.Scene("game").GetComponents<AudioSource>()[1];
		Assert.False(triumph.isPlaying);
		Isom head = Find("head");
		Henry().Place(head.coords + new Vector3(0, 0, 0.75f));
		Fresh.More("wait 0.1");
		Assert.True(head == null);
		// The head counts only for now until Henry leaves the room; taking it adds 2 to the 5
		// lives and starts the game object's second audio source.
		Assert.True(HROKGame.gotHeadForNow && !HROKGame.gotHead);
		Assert.NotNull(Fresh.Drawn("head icon"));
		Assert.Equal(7, HROKGame.lives);
		Assert.True(triumph.isPlaying);
		Henry().Place(new Vector3(7, 0, 0));
		Fresh.More("hold down 0.04", "wait 0.2");
		Assert.Equal(3, Room.room);
		// Leaving down from (7, 0, 0) goes to room 3, and the head is then kept.
		Assert.True(HROKGame.gotHead);
		Fresh.More("type zxlevel2", "wait 0.2");
		// With the head kept, room 2's two door blocks both sit at z 2.
		Assert.Equal(new[] { 2f, 2f }, Room.AllIsoms.FindAll(i => i.item == "door block").Select(i => i.coords.z));
		Fresh.More("type zxlevel6", "wait 0.2");
		Isom heels = Find("heels");
		Henry().Place(heels.coords + new Vector3(0, 0, -0.75f));
		Fresh.More("wait 0.1");
		Assert.True(heels == null);
		// After the heels are taken in room 6, a moving block stands at x 4, z 2.
		Assert.NotNull(Room.AllIsoms.Find(i => i.item == "moving block" && i.coords.x == 4 && i.coords.z == 2));
	}

	[Fact]
	public void TouchingADeadlyThingCostsALifeAndTheLastLifeEndsTheGame() {
		Play("type zxlevel1", "hold right 0.04", "wait 0.2", "hold right 0.5");
		Assert.Null(Henry());
		Assert.NotNull(Find("death burst"));
		// Henry is gone and a death burst is shown at once, but the life is taken only after the
		// delay, and he comes back at (0, 0, 7).
		Assert.Equal(5, HROKGame.lives);
		Fresh.More("wait 1.5");
		Assert.Equal(4, HROKGame.lives);
		Assert.Equal(new Vector3(0, 0, 7), Henry().coords);
		Fresh.More("type zxsinglelife", "hold right 0.5", "wait 1.6");
		// With zxsinglelife, one more death ends the game and the menu shows GAME OVER with the
		// cheat cards.
		Assert.False(HROKGame.playing);
		Assert.StartsWith("GAME OVER\nPress Return to play again\n\nPress R to redefine keys | Cheat Codes (page 1 of 1)", Labels());
		// Escape during the death's delay ends the game with it: no life lost, no room behind the menu.
		Fresh.More("press return", "wait 0.2", "type zxlevel1", "hold right 0.04", "wait 0.2", "hold right 0.5", "press escape", "wait 1.6");
		Assert.Equal(5, HROKGame.lives);
		Assert.Empty(Room.AllIsoms);
	}

	[Fact]
	public void CheatsActAndTheUnlockedOnesAreSavedAndShownOnTheMenuInTheNextRun() {
		Play("type zxlives");
		Assert.Equal(999, HROKGame.lives);
		Fresh.More("type zxlevel4", "wait 0.2");
		Assert.Equal(4, Room.room);
		Fresh.More("press escape", "wait 0.2");
		Assert.Equal("Press Return to start\n\nPress R to redefine keys | Cheat Codes (page 1 of 1):\n\nRoom 0\nzxlevel0\n\nRoom 4\nzxlevel4\n\n", Labels());
		// One character a code, Y for unlocked; the Ys at positions 9 and 13, counting from 0, are
		// the two codes listed above.
		Assert.Equal("CheatCodesUnlocked=---------Y---Y----------", System.IO.File.ReadAllText(PlayerPrefs.path).Trim());
		Fresh.Run(false, "hrok", "wait 6.1");
		// The second run reads that file and lists the same two codes plus Clear hazards.
		Assert.Equal("Cheat Codes (page 1 of 1):\n\nRoom 0\nzxlevel0\n\nRoom 4\nzxlevel4\n\nClear hazards\nzxtidy\n\n", Engine.labels[1]);
	}
}

/*
 * Tests the cretin scene, where each game gives Henry four random movement keys that the game
 * prints to the log. ReadKeys pulls them out with a regex into the four statics, from which every
 * later command string is built. StartGame runs the splash, starts a game and reads the keys, and
 * the last test must read them again for its second game because they are drawn anew. Room changes
 * are checked through CretinRooms.room and CretinRooms.scrolling and through the x of the rooms
 * strip, which sits at 0 for room 0 and -8 for room 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CretinTests {
	/// <summary>
	/// Each holds one character, used as a key name in commands such as "hold x 0.6"; they are
	/// stale until ReadKeys runs for the current game.
	/// </summary>
	static string up, down, left, right;

	// Starts a game and reads Henry's four keys from the log.
	static void StartGame() {
		ReadKeys(Fresh.Run("cretin", "wait 6.1", "press space"));
	}

	static void ReadKeys(List<string> lines) {
		// Each key must be a single character between brackets; if the line is missing, the test
		// fails here rather than on a bad command.
		Match m = Regex.Match(string.Join("\n", lines), @"up=\[(.)\]; down=\[(.)\]; left=\[(.)\]; right=\[(.)\]");
		Assert.True(m.Success);
		(up, down, left, right) = (m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
	}

	static Vector3 Henry() { return Fresh.Scene("henry").transform.position; }
	static float Rooms() { return Fresh.Scene("rooms").transform.position.x; }

	// From the start into the door band, out through the right door and on to room 2.
	static void ToRoom2() {
		// 0.6 s of down brings Henry from y 0.8 into the door band at y 0; 4.3 s of right walks
		// him out of the room, and 1.5 s of waiting lets the scroll finish.
		Fresh.More("hold " + down + " 0.6", "hold " + right + " 4.3", "wait 1.5");
		Assert.Equal(1, CretinRooms.room);
		Fresh.More("hold " + right + " 5", "wait 1.5");
		Assert.Equal(2, CretinRooms.room);
	}

	[Fact]
	public void StartUpShowsTheSplashThenTheMenu() {
		Assert.Equal(new[] {
			"0.02 label: Cylarix presents",
			"2.02 label: A AldeNex Software experience",
			"4.02 label: HENRY MANCINI AND THE\\nINCREDULOUS CRETIN",
			"6.02 label: Press space to start" }, Fresh.Run("cretin", "wait 6.1"));
	}

	[Fact]
	public void HenryWalksWithHisRandomKeysInTwoPixelSteps() {
		StartGame();
		Assert.Equal(new[] { "henry", "flesh", "room 0", "room 1", "room 2" }, Engine.Drawn().Select(go => go.name));
		Fresh.Near(new Vector3(-1.92f, 0.8f, -1), Henry());
		string foot = Fresh.Scene("henry").renderer.material.name;
		Fresh.More("press " + down);
		// One press moves one step of 0.08, from y 0.8 to 0.72, and swaps the foot material.
		Assert.Equal(0.72f, Henry().y, 4);
		Assert.NotEqual(foot, Fresh.Scene("henry").renderer.material.name);
		Fresh.More("hold " + right + " 0.3");
		// 0.3 s of holding right moves 0.4, which is five steps of 0.08, from -1.92 to -1.52.
		Assert.Equal(-1.52f, Henry().x, 4);
		Vector3 face = Fresh.Scene("flesh").transform.position;
		Fresh.Near(new Vector3(-1.6f, 0.96f, -0.9f), face);
		Fresh.More("hold " + up + " " + left + " 3");
		// Three seconds of up and left would carry him further; Henry ends held at the room's left
		// edge, x -2.88, and at y 1.76.
		Fresh.Near(new Vector3(-2.88f, 1.76f, -1), Henry());
	}

	[Fact]
	public void TheFourKeysAreAllDifferent() {
		StartGame();
		CretinHenry henry = Fresh.Scene("henry").GetComponent<CretinHenry>();
		// Reseeding before each restart tries 200 different key draws, and every one must give
		// four distinct keys.
		for (int seed = 0; seed < 200; seed++) {
			UnityEngine.Random.InitState(seed);
			henry.StartGame();
			Assert.Equal(4, new[] { henry.keyU, henry.keyD, henry.keyL, henry.keyR }.Distinct().Count());
		}
	}

	[Fact]
	public void OnlyTheDoorBandLeadsOutOfARoom() {
		StartGame();
		Fresh.More("hold " + right + " 5");
		// Above the door band the right edge stops Henry at 2.88; inside the band, room 0's left
		// side has no way out either, so nothing scrolls.
		Fresh.Near(new Vector3(2.88f, 0.8f, -1), Henry());
		Fresh.More("hold " + down + " 0.6", "hold " + left + " 6");
		Fresh.Near(new Vector3(-2.88f, 0f, -1), Henry());
		Assert.Equal(0, CretinRooms.room);
		Assert.Equal(0, Rooms());
	}

	[Fact]
	public void WalkingOutScrollsToTheNextRoomAndBack() {
		StartGame();
		Fresh.More("hold " + down + " 0.6", "hold " + right + " 4.3");
		Assert.True(CretinRooms.scrolling);
		Fresh.More("wait 0.7");
		// Mid-scroll the strip lies between the two rooms' positions and on a multiple of 1.28, so
		// it moves in steps of 1.28.
		Assert.InRange(Rooms(), -7.68f, -1.28f);
		Assert.Equal(Mathf.Round(Rooms() / 1.28f) * 1.28f, Rooms(), 4);
		Fresh.More("wait 1");
		Assert.False(CretinRooms.scrolling);
		Assert.Equal(1, CretinRooms.room);
		Assert.Equal(-8f, Rooms());
		Fresh.Near(Vector3.zero, Fresh.Scene("room 1").transform.position);
		// Henry enters room 1 at its left edge, and going back left returns him to room 0 at its
		// right edge, 2.88.
		Fresh.Near(new Vector3(-2.88f, 0f, -1), Henry());
		Fresh.More("hold " + left + " 1.5", "wait 1");
		Assert.Equal(0, CretinRooms.room);
		Assert.Equal(0f, Rooms());
		Assert.Equal(2.88f, Henry().x, 4);
	}

	[Fact]
	public void Room1ShowsMoreGarbageTheFurtherRightHenryWalks() {
		StartGame();
		Fresh.More("hold " + down + " 0.6", "hold " + right + " 4.3", "wait 1.5", "hold " + right + " 0.9");
		// Just inside room 1 no labels are shown; placed further right, one step to x 0.56 shows 4
		// labels, and a step from x 2 shows 7 more.
		Assert.True(Henry().x < -1.5f, Henry().ToString());
		Assert.Empty(Engine.labels);
		Fresh.Scene("henry").transform.position = new Vector3(0.5f, 0f, -1);
		Fresh.More("press " + right);
		Assert.Equal(0.56f, Henry().x, 4);
		Assert.Equal(4, Engine.labels.Count);
		Fresh.Scene("henry").transform.position = new Vector3(2f, 0f, -1);
		Fresh.More("wait 0.1", "press " + right);
		Assert.Equal(4 + 7, Engine.labels.Count);
	}

	[Fact]
	public void TheCretinKillsHenryInRoom2WinningTheFirstGameAndLosingTheSecond() {
		StartGame();
		ToRoom2();
		Assert.NotNull(Fresh.Drawn("cretin"));
		Assert.NotNull(Fresh.Drawn("henry"));
		// Two seconds in room 2 end Henry: he and his flesh are no longer drawn, blood is, and the
		// cretin shows its down material.
		Fresh.More("wait 2");
		Assert.Null(Fresh.Drawn("henry"));
		Assert.Null(Fresh.Drawn("flesh"));
		Assert.NotNull(Fresh.Drawn("blood"));
		Assert.Equal("cretin down", Fresh.Scene("cretin").renderer.material.name);
		Assert.Contains(Fresh.More("wait 2"), l => l.EndsWith("label: WELL DONE!\\nPress space to play again"));
		ReadKeys(Fresh.More("press space"));
		ToRoom2();
		Fresh.More("wait 4");
		// The second game, on the same path, ends with the losing label as the only one.
		Assert.Equal("YOU HAVE LOST\nPress space to play again", Assert.Single(Engine.labels));
	}
}

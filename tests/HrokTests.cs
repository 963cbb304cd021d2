using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HrokTests {
	static Isom Find(string item) { return Room.AllIsoms.Find(i => i.item == item); }
	static Isom Henry() { return Find("henry"); }
	static string Labels() { return string.Join(" | ", Engine.labels); }

	// From the menu into room 0, loaded.
	static List<string> Play(params string[] more) {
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
		Assert.Equal("REDEFINE KEYS | UP\n\nDOWN\n\nLEFT\n\nRIGHT | I\n\nJ\n\nK", Labels());
		Fresh.More("type l ", "wait 0.5");
		Assert.Equal("REDEFINE KEYS | UP\n\nDOWN\n\nLEFT\n\nRIGHT\n\nJUMP | I\n\nJ\n\nK\n\nL\n\nSpace", Labels());
		Fresh.More("wait 0.6");
		Assert.StartsWith("Press Return to start", Labels());
		Fresh.More("press return", "wait 0.2", "hold o 0.2");
		Assert.Equal(3f, Henry().coords.x);
		Fresh.More("hold l 0.2");
		Assert.True(Henry().coords.x > 3f);
		Assert.Equal(Dir.SE, Henry().facing);
	}

	[Fact]
	public void ReturnStartsAGameInRoom0WithTheLivesOnTheHud() {
		Play();
		Assert.Equal(new Vector3(3, 0, 1), Henry().coords);
		Assert.Equal(Dir.SW, Henry().facing);
		Assert.Equal("room 0", Fresh.Scene("room").renderer.material.name);
		Assert.Equal("CODE UNLOCKED", Labels());
		Fresh.More("wait 5");
		Assert.Equal("Lives: 5", Labels());
	}
}

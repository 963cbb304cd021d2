/*
 * Checks the two building scenes through Fresh, which starts a clean run, applies timed key
 * commands and returns the timestamped lines printed. Each test passes the splash and menu with
 * "wait 6.1", and space starts a game with Henry on floor 0 at (0, -2, -1). Later calls to
 * Fresh.More carry on the same run, so positions build up from command to command. Positions are
 * read straight from the scene's henry object, and a game's end is seen through the printed labels
 * and Engine.Drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildingTests {
	// From floor 0 to the top floor: each floor's up lift is at its other end.
	static readonly string[] climb = {
		"press space", "hold left 1", "press up", "hold right 2", "press up", "hold left 2", "press up",
		"hold right 2", "press up" };

	static Vector3 Henry() { return Fresh.Scene("henry").transform.position; }

	[Theory, InlineData("building"), InlineData("building1")]
	public void StartUpShowsTheSplashThenTheMenu(string scene) {
		Assert.Equal(new[] {
			"0.02 label: Cylarix presents",
			"2.02 label: A AldeNex Software experience",
			"4.02 label: AAARGHH!!!",
			"6.02 label: Press space to start" }, Fresh.Run(scene, "wait 6.1"));
	}

	[Theory, InlineData("building", -0.25f), InlineData("building1", -0.2f)]
	public void SpaceStartsAGameWhereHenryWalksAndTakesTheLifts(string scene, float afterATenth) {
		Fresh.Run(scene, "wait 6.1", "press space");
		Assert.NotNull(Fresh.Drawn("building"));
		Assert.Equal(new Vector3(0, -2, -1), Henry());
		Fresh.More("hold left 0.1");
		// The two scenes walk at different speeds: a tenth of a second of left takes Henry from x
		// 0 to -0.25 in one and -0.2 in the other, compared to three decimals.
		Assert.Equal(afterATenth, Henry().x, 3);
		Fresh.More("hold left 1", "press up");
		Assert.Equal(new Vector3(-1.5f, -1, -1), Henry());
		Fresh.More("hold right 2", "press up");
		Assert.Equal(new Vector3(1.5f, 0, -1), Henry());
		Fresh.More("press down");
		Assert.Equal(new Vector3(1.5f, -1, -1), Henry());
	}

	[Theory, InlineData("building"), InlineData("building1")]
	public void EachFloorsLiftsAreAtEndsSetByItsParity(string scene) {
		Fresh.Run(scene, "wait 6.1", "press space", "hold right 1", "press up", "press down");
		// On floor 0 neither up nor down does anything at the right end, so Henry stays at (1.5,
		// -2).
		Assert.Equal(new Vector3(1.5f, -2, -1), Henry());
		Fresh.More("hold left 2", "press up", "press up");
		// The second up, and then the down at x 1.5, do nothing: on floor 1 the way up is at the
		// right end and the way down at the left.
		Assert.Equal(new Vector3(-1.5f, -1, -1), Henry());
		Fresh.More("hold right 2", "press down");
		Assert.Equal(new Vector3(1.5f, -1, -1), Henry());
		Fresh.More("hold left 2", "press down");
		Assert.Equal(new Vector3(-1.5f, -2, -1), Henry());
	}

	[Theory, InlineData("building"), InlineData("building1")]
	public void OnlyTheTopFloorLetsHenryPastTheLiftToTheEdge(string scene) {
		Fresh.Run(scene, "wait 6.1", "press space", "hold left 3");
		// Three seconds of left stop at the lift end, x -1.5, with Henry upright.
		Assert.Equal(new Vector3(-1.5f, -2, -1), Henry());
		Assert.Equal(0, Fresh.Scene("henry").transform.eulerAngles.z);
		Fresh.More(climb);
		Fresh.More("hold left 2");
		Assert.NotNull(Fresh.Drawn("henry"));
		// On the top floor the same walk carries him on to -2.5 and turns him 90 degrees about z.
		Assert.Equal(90, Fresh.Scene("henry").transform.eulerAngles.z);
		Assert.Equal(-2.5f, Henry().x);
	}

	[Theory, InlineData("building"), InlineData("building1")]
	public void FallingFromTheTopWinsTheFirstGameAndLosesTheSecond(string scene) {
		Fresh.Run(scene, "wait 6.1");
		Fresh.More(climb);
		List<string> end = Fresh.More("hold left 2", "wait 5");
		Assert.Contains(end, l => l.EndsWith("label: WELL DONE!\\nPress space to play again"));
		// The first game's fall ends in a win, after which nothing is drawn.
		Assert.Empty(Engine.Drawn());
		Fresh.More(climb);
		Fresh.More("hold left 2", "wait 2");
		Assert.NotNull(Fresh.Drawn("blood"));
		// In the second game, two seconds after the fall, blood is shown and Henry lies at (-2.5,
		// -2.5); three seconds more bring the losing label.
		Assert.Equal(new Vector3(-2.5f, -2.5f, -1), Henry());
		Assert.Contains(Fresh.More("wait 3"), l => l.EndsWith("label: YOU HAVE LOST\\nPress space to play again"));
	}
}

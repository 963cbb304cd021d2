/*
 * Tests the room game's rules directly on Isom objects loaded through Room.main.LoadObject from
 * the prefabs in Blueprints.main, with the hrok scene left at its menu. OpenFloor swaps
 * Room.floorLayout for an open floor so objects can be placed on it, and Fresh.More with short
 * waits advances the frames in which objects fall or move. The last tests use the game's own
 * state: the cheat buffer in HROKGame.main.kbInput and the cheat cards drawn as Engine.labels[1].
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the room game rests on, on objects loaded from the hrok scene's prefabs.</summary>
public class HrokRuleTests {
	static Blueprints b { get { return Blueprints.main; } }

	// The menu, with an open 8 by 8 floor (x and z 1..8) to load objects on.
	static void OpenFloor() {
		Fresh.Run("hrok", "wait 6.1");
		// Ten rows of ten characters: a blank border round '#' at indices 1 to 8, so cells 1 to 8
		// in x and z are floor.
		Room.floorLayout = new[] { "          " }.Concat(Enumerable.Repeat(" ######## ", 8)).Concat(new[] { "          " }).ToArray();
	}

	static Isom Load(GameObject prefab, float x, float y, float z) { return Room.main.LoadObject(prefab, x, y, z); }

	[Fact]
	public void TouchingAndSeparationNeedObjectsInLineAndTangible() {
		OpenFloor();
		Isom a = Load(b.blockPrefab, 2, 0, 2), next = Load(b.blockPrefab, 3, 0, 2), far = Load(b.blockPrefab, 5, 0, 2);
		Isom aside = Load(b.blockPrefab, 5, 0, 4), ghost = Load(b.deathBurstPrefab, 4, 0, 2);
		// a at x 2 and next at x 3 are one unit apart in x, so they touch on the SE side and not
		// on the NW.
		Assert.True(a.IsTouching(next, Dir.SE));
		Assert.False(a.IsTouching(next, Dir.NW));
		Assert.True(next.IsTouching(a));
		Assert.False(a.IsTouching(far));
		Assert.Equal(0, a.GetSeparation(next, Dir.SE));
		// From next at x 3 to far at x 5 the gap is 5 - 3 - 1 = 1; aside is not in line and the
		// death burst does not count, so both give -1.
		Assert.Equal(1, next.GetSeparation(far, Dir.SE));
		Assert.Equal(-1, a.GetSeparation(aside, Dir.SE));
		Assert.Equal(-1, a.GetSeparation(ghost, Dir.SE));
		Assert.False(ghost.IsOverlapping(ghost.coords, 0.5f, 1) && ghost.IsOverlappingX(far));
	}

	[Fact]
	public void AMoveStopsAtWallsAndFixedThingsAndPushesAndCarriesPushableOnes() {
		OpenFloor();
		Isom wall = Load(b.blockPrefab, 8, 0, 2);
		// A block at x 8 is at the floor's edge, so its move SE is cut to zero.
		Assert.Equal(Vector3.zero, wall.Move(Isom.OnePixelSE));
		Isom a = Load(b.blockPrefab, 2, 0, 4), gap = Load(b.blockPrefab, 3.1f, 0, 4);
		// A one-pixel SE step is 0.125 in x; with only 0.1 free before gap, the move is cut to
		// 0.1.
		Assert.Equal(0.1f, a.Move(Isom.OnePixelSE).x, 4);
		gap.Place(new Vector3(3.125f, 0, 4));
		// Once the blocks touch at 2.125 and 3.125, no move is left.
		Assert.Equal(Vector3.zero, a.Move(Isom.OnePixelSE));
		Isom mover = Load(b.blockPrefab, 2, 0, 6), pushed = Load(b.pushableBlockPrefab, 3, 0, 6), rider = Load(b.pushableBlockPrefab, 2, 1, 6);
		// The mover pushes the pushable block in front and carries the one on top, and all three
		// move 0.125.
		Assert.Equal(0.125f, mover.Move(Isom.OnePixelSE).x);
		Assert.Equal(new Vector3(3.125f, 0, 6), pushed.coords);
		Assert.Equal(new Vector3(2.125f, 1, 6), rider.coords);
		Assert.Equal(Vector3.zero, gap.Move(Isom.OnePixelNW, true));
		Load(b.blockPrefab, 4.125f, 0, 6);
		// A fixed block right behind the pushed one stops the whole push.
		Assert.Equal(Vector3.zero, mover.Move(Isom.OnePixelSE));
	}

	[Fact]
	public void UnsupportedThingsFallFasterEachTickAndLandOnTheFloorOrOnTop() {
		OpenFloor();
		Isom falling = Load(b.pushableBlockPrefab, 2, 3, 2), onTop = Load(b.pushableBlockPrefab, 5, 3, 5);
		Load(b.blockPrefab, 5, 0, 5);
		List<float> ys = new List<float>();
		for (int i = 0; i < 8; i++) {
			Fresh.More("wait 0.04");
			ys.Add(falling.coords.y);
		}
		// Each 0.04 s wait is one fall step, and each step drops 0.05 more than the last: 0.05,
		// then 0.1, then 0.15 from y 3; values are rounded to 1/40 to hide float error.
		Assert.Equal(new[] { 2.95f, 2.85f, 2.7f, 2.5f, 2.25f, 1.95f, 1.6f, 1.2f }, ys.Select(y => Mathf.Round(y * 40) / 40));
		Fresh.More("wait 1");
		Assert.Equal(0, falling.coords.y);
		Assert.False(falling.isFloating);
		// onTop lands on the block below it, at y 1, instead of on the floor.
		Assert.Equal(1, onTop.coords.y);
	}

	[Fact]
	public void MapTilesDoorsAndBoundariesFollowTheFloorPlan() {
		OpenFloor();
		Room.floorLayout = new[] { " ##", " #1", " ##" };
		// MapTile takes a column, then a row: (2, 1) is the '1' in the middle row, and a cell off
		// the layout, such as (3, 1) or (0, -1), gives "!".
		Assert.Equal(" ", Room.MapTile(0, 0));
		Assert.Equal("1", Room.MapTile(2, 1));
		Assert.Equal("!", Room.MapTile(3, 1));
		Assert.Equal("!", Room.MapTile(0, -1));
		Isom h = Load(b.henryPrefab, 2, 0, 1);
		Assert.Equal(-1, Room.CheckDoorExit(h));
		Assert.Equal(0.125f, Room.DistanceToBoundary(h, Dir.SE));
		Assert.Equal(-1.125f, Room.DistanceToBoundary(h, Dir.SW));
		Assert.Equal(12.5f - 1f, Room.DistanceToBoundary(h, Dir.Up));
		Assert.Equal(0f, Room.DistanceToBoundary(h, Dir.Down));
		h.Move(Isom.OnePixelSE);
		// One pixel SE puts Henry on the door tile and CheckDoorExit gives its number, 1; placed
		// at x 2.5, he gets -1 again.
		Assert.Equal(1, Room.CheckDoorExit(h));
		h.Place(new Vector3(1.5f, 0, 1));
		Assert.Equal(0.625f, Room.DistanceToBoundary(h, Dir.SE));
		h.Place(new Vector3(2.5f, 0, 1));
		Assert.Equal(-1, Room.CheckDoorExit(h));
	}

	[Fact]
	public void TheDepthSortPutsCloserThingsFirstAndSpreadsThemAlongZ() {
		OpenFloor();
		Isom back = Load(b.blockPrefab, 2, 0, 3), front = Load(b.blockPrefab, 3, 0, 2), top = Load(b.blockPrefab, 2, 1, 3);
		// The sort orders top, front, back and sets their z to 0, 33 and 66.
		Room.SortDepth();
		Assert.Equal(new[] { top, front, back }, Room.AllIsoms);
		Assert.Equal(new[] { 0f, 33f, 66f }, Room.AllIsoms.Select(i => i.transform.position.z));
	}

	[Fact]
	public void AFixedMoverGoesLegByLegAndWaitsInPlace() {
		OpenFloor();
		Isom lift = Load(b.movingBlockPrefab, 2, 0, 2);
		FixedMover mover = lift.GetComponent<FixedMover>();
		mover.moves.Add(new FixedMove(Dir.Up, 1));
		mover.moves.Add(new FixedMove(Dir.Up, 0.5f, true));
		mover.moves.Add(new FixedMove(Dir.Down, 0));
		List<float> ys = new List<float>();
		for (int i = 0; i < 24; i++) {
			Fresh.More("wait 0.04");
			ys.Add(lift.coords.y);
		}
		// One sample per 0.04 s: eight steps of 0.125 up to 1, four more samples held at 1 by the
		// 0.5 leg flagged true, eight steps down to 0, then the list starts over.
		Assert.Equal("0,0.125,0.25,0.375,0.5,0.625,0.75,0.875,1,1,1,1,1,0.875,0.75,0.625,0.5,0.375,0.25,0.125,0,0.125,0.25,0.375", string.Join(",", ys));
	}

	[Fact]
	public void TheCheatBufferDropsWhatFitsNoCheatAndEmptiesOnAMatch() {
		Fresh.Run("hrok", "wait 6.1", "press return", "wait 0.2", "type zxli");
		HROKGame game = HROKGame.main;
		// zxli can still grow into a cheat, so it is kept; adding k fits none and empties the
		// buffer. In wzxlives the w fits nothing and is dropped, then zxlives matches, gives 999
		// lives and empties the buffer.
		Assert.Equal("zxli", game.kbInput);
		Fresh.More("type k");
		Assert.Equal("", game.kbInput);
		Fresh.More("type wzxlives");
		Assert.Equal(999, HROKGame.lives);
		Assert.Equal("", game.kbInput);
	}

	[Fact]
	public void CheatCardsHoldFiveCodesAPageAndTurnEvery10s() {
		Fresh.Run("hrok", "wait 6.1");
		// Seven unlocked codes at five a page make two pages; the cards are the second label, and
		// page 2 comes up after 10 s.
		for (int i = 0; i < 7; i++) HROKGame.main.UnlockCheatCode(i);
		Fresh.More("wait 0.02");
		Assert.StartsWith("Cheat Codes (page 1 of 2):\n\n999 lives\nzxlives\n\n", Engine.labels[1]);
		Assert.EndsWith("Get the heels\nzxheels\n\n", Engine.labels[1]);
		Fresh.More("wait 10");
		Assert.Equal("Cheat Codes (page 2 of 2):\n\nEverything\nzxeverything\n\nWear the head\nzxwithskull\n\n", Engine.labels[1]);
	}

	[Fact]
	public void DebrisCrushesTheLivingItLandsOnButBreaksOnTheCretin() {
		OpenFloor();
		Isom baddie = Load(b.baddiePrefab, 2, 0, 2), cretin = Load(b.cretinPrefab, 6, 0, 6);
		Isom onBaddie = Load(b.cretinPrefab.GetComponent<CretinOK>().debrisPrefab, 2, 3, 2);
		Isom onCretin = Load(b.cretinPrefab.GetComponent<CretinOK>().debrisPrefab, 6, 4, 6);
		// After 1.5 s the debris dropped from y 3 has crushed the baddie, while the piece dropped
		// on the cretin is gone and the cretin remains.
		Fresh.More("wait 1.5");
		Assert.True(baddie == null);
		Assert.True(onCretin == null);
		Assert.True(cretin != null);
	}
}

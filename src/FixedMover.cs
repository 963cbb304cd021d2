/*
 * Walks its object through a looping list of FixedMove legs. NextLeg advances the index, wrapping
 * to 0, and turns the leg's absolute destination into a signed distance from the current
 * coordinate. MoveTick steps one pixel in the leg's direction, or in its reverse when the distance
 * is negative. It stops once the PixelWorldSize added each tick reaches that distance. Wait legs
 * count down the same way without moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedMover : MonoBehaviour {
	public Isom isom;
	
	List<FixedMove> _moves;
	public List<FixedMove> moves {
		get {
			// An empty list is replaced by a fresh one on each read, so the getter never returns
			// null.
			if (_moves == null || _moves.Count == 0) {

				_moves = new List<FixedMove>();
			}
			return _moves;
		}
	}
	
	FixedMove currentMove {
		get {
			// Clamping lets the starting leg of -1 read as the first move.
			return (moves.Count == 0) ? null : moves[Mathf.Clamp(leg, 0, moves.Count-1)];
		}
	}
	
	float distTravelled;
	float distToTravel;
	int leg;
	

	void Awake () {
		isom = GetComponent<Isom>();
		isom.OnMoveTick += MoveTick;
		
		// The first MoveTick sees distToTravel 0, moves nothing and calls NextLeg, which lands on
		// leg 0.
		leg = -1;
	}
	

	public void MoveTick () {

		if (currentMove == null) {
			return;
		}

		if (!currentMove.wait && distToTravel != 0) {

			Vector3 move = Vector3.zero;
			Dir dir = currentMove.dir;
			// A negative distance means the destination lies behind. For example, an NE leg with
			// dest 2 from z = 5 gives -3, so the step goes SW.
			if (distToTravel < 0) {
				dir = Isom.Reverse(dir);
			}

			if (dir == Dir.NE) {
				move = Isom.OnePixelNE;
			}
			else if (dir == Dir.NW) {
				move = Isom.OnePixelNW;
			}
			else if (dir == Dir.SE) {
				move = Isom.OnePixelSE;
			}
			else if (dir == Dir.SW) {
				move = Isom.OnePixelSW;
			}
			else if (dir == Dir.Up) {
				move = Isom.OnePixelUp;
			}
			else { // Dir.Down
				move = Isom.OnePixelDown;
			}
			
			isom.Move(move);
		}

		// Counted even when the move is blocked, so a leg ends after |distToTravel| /
		// PixelWorldSize ticks regardless of actual progress.
		distTravelled += Isom.PixelWorldSize;
		if (distTravelled >= Mathf.Abs(distToTravel)) {
			NextLeg();
		}
	}




	void NextLeg () {
		
		int safety = 0;
		// Skips legs already at their destination; safety stops the loop after eleven advances if
		// every leg reports zero.
		do {
			leg++;
			safety++;
			if (leg >= moves.Count) {
				leg = 0;
			}
			
		} while (GetDistToTravel() == 0 && safety <= 10);
		
		if (currentMove != null && currentMove.turn) {
			isom.Face(currentMove.dir);
		}

		distTravelled = 0f;
		distToTravel = GetDistToTravel();
	}

	/// <summary>
	/// NE and SW measure along z, SE and NW along x, Up and Down along y. The sign is positive when
	/// the destination lies ahead in the leg's own direction.
	/// </summary>
	float GetDistToTravel () {
		if (currentMove == null) { return 0; }
		if (currentMove.wait) { return currentMove.dest; }
		
		if (currentMove.dir == Dir.NE) {
			return currentMove.dest - isom.coords.z;
		}
		else if (currentMove.dir == Dir.SW) {
			return isom.coords.z - currentMove.dest;
		}
		else if (currentMove.dir == Dir.SE) {
			return currentMove.dest - isom.coords.x;
		}
		else if (currentMove.dir == Dir.NW) {
			return isom.coords.x - currentMove.dest;
		}
		else if (currentMove.dir == Dir.Up) {
			return currentMove.dest - isom.coords.y;
		}
		else { // Dir.Down
			return isom.coords.y - currentMove.dest;
		}		
	}
}

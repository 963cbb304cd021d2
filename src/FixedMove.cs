/*
 * One leg of a FixedMover route: a direction and an absolute destination coordinate. With wait
 * set, dest is instead a pause length; with turn set, the mover faces dir.
 */
using UnityEngine;

public class FixedMove {
	public Dir dir;
	public float dest;
	public bool wait;
	public bool turn;

	public FixedMove (Dir d, float dst) {
		dir = d;
		dest = dst;
	}

	public FixedMove (Dir d, float dst, bool wt) {
		dir = d;
		dest = dst;
		wait = wt;
	}

	public FixedMove (bool tn, Dir d, float dst) {
		turn = tn;
		dir = d;
		dest = dst;
	}
	
	public FixedMove (bool tn, Dir d, float dst, bool wt) {
		turn = tn;
		dir = d;
		dest = dst;
		wait = wt;
	}
}

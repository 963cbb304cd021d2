/*
 * Drives a non-pushable Isom character that keeps walking in the way it faces on each move tick.
 * It turns at random when its move is blocked or when its random walk time of 0.5 to 2 seconds
 * runs out.
 */
using UnityEngine;

public class BaddieWanderer : MonoBehaviour
{
	public Isom isom;
	float timeStamp;
	float duration;

	void Awake ()
	{
		isom = GetComponent<Isom> ();
		isom.OnMoveTick += MoveTick;
		timeStamp = Time.time;
		duration = Random.Range(0.5f, 2f);
		isom.AnimateWalk();
		isom.pushable = false;
		isom.Face((Dir)Random.Range(0,4));
	}

	public void MoveTick ()
	{
		Vector3 move = Isom.TranslateMove(Isom.OnePixelNE, isom.facing);
		Vector3 actual = isom.Move(move);
		// A zero result from Move means the step was blocked.
		if (actual == Vector3.zero || Time.time - timeStamp >= duration) {
			timeStamp = Time.time;
			duration = Random.Range(0.5f, 2f);
			// Random.Range(0,3) gives 0, 1 or 2, and 0 becomes -1, so Turn always gets -1, 1 or 2.
			int newFacing = Random.Range(0, 3);
			if (newFacing == 0) newFacing = -1;
			isom.Turn (newFacing);
		}
		if (actual.x != 0 || actual.z != 0) {
			isom.AnimateWalk();
		} else {
			isom.StopWalkAnim();
		}
	}
}

/*
 * Moves its object forward one pixel on every move tick. When the move is fully blocked, it turns
 * one step left or right, depending on goLeft.
 */
using UnityEngine;

public class Bumper : MonoBehaviour {

	public Isom			isom;
	public bool			goLeft;
	

	// used for initialization
	void Awake () {
		isom = GetComponent<Isom>();
		isom.OnMoveTick += MoveTick;
	}

	public void MoveTick () {
		Vector3 movementNeeded = Isom.TranslateMove(Isom.OnePixelForward, isom.facing);
		Vector3 successfulMove = isom.Move(movementNeeded);

		if (successfulMove == Vector3.zero) {

			isom.Turn(goLeft ? -1 : 1);

		}

	}
}

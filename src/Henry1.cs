/*
 * Controls the player in the lift game using movement scaled by frame time. Arrows move him at
 * runSpeed units per second inside the floor limits, and Up or Down beside a lift changes floor,
 * with the lift side alternating by floor parity. When his left-clamped position reaches edgeX,
 * Fall tips him over, pauses, drops him at fallSpeed to groundY and starts the Blood1 sequence.
 * Building1 calls Begin and Finish to reset him.
 */
using UnityEngine;
using System.Collections;

public class Henry1 : MonoBehaviour {

	public float startX;
	public float xMin;
	public float xMax;
	public float edgeX;
	public float fallX;
	public float groundY;

	public float fallSpeed;
	public float fallPause;
	public float runSpeed;

	public float liftL;
	public float liftR;
	public float liftRad;
	public float[] floorY;

	int floor;

	public Blood1 blood;

	bool falling;

	void Start () {
		// Hidden from the start until Building1 calls Begin.
		Finish ();
	}

	public void Begin()
	{
		transform.position = new Vector3 (startX, floorY[0], -1);
		transform.eulerAngles = Vector3.zero;
		floor = 0;
		renderer.enabled = true;
		falling = false;
	}

	public void Finish()
	{
		transform.position = new Vector3 (startX, floorY[0], -1);
		floor = 0;
		renderer.enabled = false;
	}

	bool nextToLiftBottom { get {
			return floor % 2 == 0 && Mathf.Abs (transform.position.x - liftL) <= liftRad ||
			floor % 2 == 1 && Mathf.Abs (transform.position.x - liftR) <= liftRad;
		}
	}

	bool nextToLiftTop { get {
			return floor % 2 == 1 && Mathf.Abs (transform.position.x - liftL) <= liftRad ||
				floor % 2 == 0 && Mathf.Abs (transform.position.x - liftR) <= liftRad;
		}
	}

	void Update () {
		if (!falling && renderer.enabled) {

			if (Input.GetKey(KeyCode.LeftArrow)) {
				float posX = transform.position.x;
				posX -= runSpeed * Time.deltaTime;
				// On floor 4 the left limit is edgeX itself, so walking into it gives posX ==
				// edgeX and the test below starts the fall.
				posX = floor < 4 ? Mathf.Max(posX, xMin) : Mathf.Max(posX, edgeX);
				transform.position = new Vector3(posX, floorY[floor], -1);
				// Fall sets falling before its first yield, so Update stops on the next frame and
				// only one fall runs.
				if (posX <= edgeX) StartFall();
			}

			// Not an else branch, so holding both arrows applies both moves in the same frame.
			if (Input.GetKey(KeyCode.RightArrow)) {
				float posX = transform.position.x;
				posX += runSpeed * Time.deltaTime;
				posX = Mathf.Min(posX, xMax);
				transform.position = new Vector3(posX, floorY[floor], -1);
			}
			
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				// Floor 4 is the highest floor this allows.
				if (nextToLiftBottom && floor < 4) {
					floor++;
				}
				// Y is reset to the floor height even when no lift is in reach.
				transform.position = new Vector3(transform.position.x, floorY[floor], -1);
			}

			if (Input.GetKeyDown(KeyCode.DownArrow)) {
				if (nextToLiftTop && floor > 0) {
					floor--;
				}
				transform.position = new Vector3(transform.position.x, floorY[floor], -1);
			}
		}
	}
	
	void StartFall()
	{	
		StartCoroutine (Fall ());
	}

	IEnumerator Fall() {
		falling = true;

		transform.eulerAngles = new Vector3 (0, 0, 90);
		// The fall always starts from the floor 4 height at fallX, whatever his current spot.
		transform.position = new Vector3 (fallX, floorY [4], -1);
		yield return new WaitForSeconds (fallPause);
		audio.Play ();
		
		// Drops fallSpeed * deltaTime each frame, clamped so the last frame lands exactly on
		// groundY and ends the loop.
		while (transform.position.y > groundY) {
			float posY = transform.position.y;
			posY -= fallSpeed * Time.deltaTime;
			posY = Mathf.Max (posY, groundY);
			transform.position = new Vector3 (fallX, posY, -1);
			yield return null;
		}

		audio.Stop ();

		blood.Animate ();
	}
}

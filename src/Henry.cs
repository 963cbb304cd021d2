/*
 * Controls the player in the lift game. Arrow keys move him by a fixed moveInc at most once per
 * runDelay, and Up or Down beside a lift moves him between floors whose heights come from floorY.
 * Which side has the up lift alternates with floor parity. A step left of edgeX starts Fall, which
 * tips him over, drops him to groundY in steps while screaming, hides him and starts the Blood
 * sequence. Building calls Begin and Finish to reset him.
 */
using UnityEngine;
using System.Collections;

public class Henry : MonoBehaviour {

	public float startX;
	public float xMin;
	public float xMax;
	public float edgeX;
	public float fallX;
	public float groundY;

	public float fallSpeed;
	public float fallPause;
	public float runSpeed;

	public float moveInc;
	public float runDelay;
	public float fallDelay;
	public float moveStamp;

	public float liftL;
	public float liftR;
	public float liftRad;
	public float[] floorY;

	int floor;

	public Blood blood;

	bool falling;


	AudioSource walking;
	AudioSource lift;
	AudioSource scream;

	void Start () {
		// Expects three AudioSources, in this order: walking, lift and scream.
		var sounds = GetComponents<AudioSource> ();
		walking = sounds [0];
		lift = sounds [1];
		scream = sounds [2];

		// Runs Finish at start, so Henry stays hidden until Building calls Begin.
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

	/// <summary>
	/// On even floors the up lift is at liftL and on odd floors at liftR, within liftRad. For
	/// example, on floor 1 he needs |x - liftR| &lt;= liftRad.
	/// </summary>
	bool nextToLiftBottom { get {
			return floor % 2 == 0 && Mathf.Abs (transform.position.x - liftL) <= liftRad ||
			floor % 2 == 1 && Mathf.Abs (transform.position.x - liftR) <= liftRad;
		}
	}

	/// <summary>
	/// The down lift is always on the opposite side from the up lift of the same floor.
	/// </summary>
	bool nextToLiftTop { get {
			return floor % 2 == 1 && Mathf.Abs (transform.position.x - liftL) <= liftRad ||
				floor % 2 == 0 && Mathf.Abs (transform.position.x - liftR) <= liftRad;
		}
	}

	void Update () {
		if (!falling && renderer.enabled) {

			float direction = 0;
	
			if (Input.GetKey(KeyCode.LeftArrow)) {
				direction = -1;
			} else if (Input.GetKey(KeyCode.RightArrow)) {
				direction = 1;
			}

			if (direction != 0) {

				// Sound starts only on a fresh key press. After it stops at a wall, holding the
				// key does not restart it.
				if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
					if (!walking.isPlaying) walking.Play();
				}

				if (Time.time - moveStamp >= runDelay) {
					moveStamp = Time.time;
					
					float posX = transform.position.x;
					posX += moveInc * direction;
					
					// Below floor 4 the walk stays between xMin and xMax. On floor 4 the left
					// limit is one step past edgeX.
					float clampedX = floor < 4 ? 
						Mathf.Clamp(posX, xMin, xMax) :
							Mathf.Clamp(posX, edgeX - moveInc, xMax);

					if (clampedX != posX && walking.isPlaying) walking.Stop();

					transform.position = new Vector3(clampedX, floorY[floor], -1);

					// Tests the unclamped position, so any step to a point left of edgeX starts
					// the fall.
					if (posX < edgeX) {
						if (walking.isPlaying) walking.Stop();
						StartFall();
					}
				}
			} else {
				if (walking.isPlaying) walking.Stop();
			}
			
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				// Floor 4 is the highest floor this allows, matching the five floorY entries used.
				if (nextToLiftBottom && floor < 4) {
					floor++;
					lift.Play();
				}
				// Y is reset to the floor height even when no lift is in reach.
				transform.position = new Vector3(transform.position.x, floorY[floor], -1);
			}

			if (Input.GetKeyDown(KeyCode.DownArrow)) {
				if (nextToLiftTop && floor > 0) {
					floor--;
					lift.Play();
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
		// Lays him sideways at fallX, 15 steps above groundY.
		transform.position = new Vector3 (fallX, groundY + moveInc * 15, -1);
		yield return new WaitForSeconds (fallPause);
		scream.Play ();
		
		while (true) {
			
			// Shares moveStamp with walking. Each fallDelay he drops moveInc, clamped at groundY
			// so the loop ends exactly on the ground.
			if (Time.time - moveStamp >= fallDelay) {
				
				moveStamp = Time.time;
				
				Vector3 pos = transform.position;
				pos.y -= moveInc;
				pos.y = Mathf.Max (pos.y, groundY);
				transform.position = new Vector3 (fallX, pos.y, -1);
				if (transform.position.y <= groundY) break;
				
			} yield return null;
		}
		
		scream.Stop ();
		renderer.enabled = false;
		blood.Animate ();
	}
}

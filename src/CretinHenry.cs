/*
 * Moves the player sprite through three rooms in pixel-snapped steps, with keys drawn at random
 * each round unless sensibleKeys is set. Move reads the static state of CretinRooms: it is skipped
 * during a scroll and in room 2. Stepping past a side wall inside the doorway band calls
 * CretinRooms.GoToRoom, which then calls Scroll on each scroll step and NewRoom at the end. In
 * room 1, moving right of x = -1.5 spawns garbled text labels that OnGUI draws, up to 100 at a
 * time. Entering room 2 starts the Cretin's attack, and Kill then hides Henry and starts the blood
 * sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CretinHenry : MonoBehaviour {

	/// <summary>
	/// Size of one screen pixel in world units. Positions are rounded to multiples of this value.
	/// </summary>
	public static readonly float ZXPixel = 0.04f;

	public float moveDelay = 0.05f;
	public float moveStamp;
	public int moveZXPixels = 2;

	public float feetDelay = 0.22f;
	public int foot = 0;

	public string keyU;
	public string keyD;
	public string keyL;
	public string keyR;

	public Flesh flesh;

	public bool sensibleKeys = false;

	public Material[] feetMats;

	AudioSource walking;

	public Cretin cretin;

	List<Crash> _crashes;

	public GUIStyle style;

	public CretinBlood blood;

	void Start () {
		var sounds = GetComponents<AudioSource> ();
		// Only the first AudioSource is used, as the walking loop.
		walking = sounds [0];

		EndGame ();
	}

	public void StartGame()
	{
		SetKeys (sensibleKeys);

		NewRoom (0, 0);
		renderer.enabled = true;
		flesh.renderer.enabled = true;
	}

	public void EndGame()
	{
		renderer.enabled = false;
		flesh.renderer.enabled = false;
	}

	/// <summary>
	/// When sensible is set the keys are w, a, s and d. Otherwise four keys are drawn from the 36
	/// letters and digits, and each loop redraws until its key differs from those already chosen,
	/// so all four are distinct. The "!" values are always overwritten.
	/// </summary>
	void SetKeys (bool sensible)
	{
		keyU = "w";
		keyD = "s";
		keyL = "a";
		keyR = "d";
		if (!sensible) {
			keyU = "!";
			keyD = "!";
			keyL = "!";
			keyR = "!";
			string keys = "1234567890qwertyuiopasdfghjklzxcvbnm";
			keyU = keys [Random.Range (0, keys.Length)].ToString ();
			keyD = keyU;
			while (keyD == keyU)
					keyD = keys [Random.Range (0, keys.Length)].ToString ();
			keyL = keyU;
			while (keyL == keyU || keyL == keyD)
					keyL = keys [Random.Range (0, keys.Length)].ToString ();
			keyR = keyU;
			while (keyR == keyU || keyR == keyD || keyR == keyL)
					keyR = keys [Random.Range (0, keys.Length)].ToString ();
		}
		Debug.Log (string.Format ("up=[{0}]; down=[{1}]; left=[{2}]; right=[{3}]", keyU, keyD, keyL, keyR));
	}
	
	void Update () {
		if (!CretinRooms.scrolling && CretinRooms.room != 2 && renderer.enabled) {
			Move ();
		}
	}
	
	/// <summary>
	/// Places Henry for the room just entered. The same room as before means a fresh start. A
	/// higher room puts him at the left edge (x = -2.88) and a lower one at the right edge (2.88),
	/// keeping y. Room 2 overrides this with a fixed spot and starts the Cretin's attack.
	/// </summary>
	public void NewRoom(int newRoom, int oldRoom)
	{
		// Any pending scroll step and all labels are dropped so nothing carries over from the
		// previous room.
		StopCoroutine ("ScrollHenry");
		crashes.Clear ();

		Vector3 pos = transform.position;

		if (newRoom == oldRoom) {
			// start position (room 0)
			transform.position = new Vector3(-1.92f, 0.80f, -1);
		}

		if (newRoom > oldRoom) {
			transform.position = new Vector3(-2.88f, pos.y, -1);
		}
		if (newRoom < oldRoom) {
			transform.position = new Vector3(2.88f, pos.y, -1);
		}

		if (newRoom == 2) {
			transform.position = new Vector3(-0.96f, -0.16f, -1);
			cretin.Attack();
		}
	}

	public void Move ()
	{
		Vector3 pos = transform.position;

		float x = 0;
		float y = 0;

		// Up wins over down, and right over left, when both are held.
		if (Input.GetKey (keyU)) {
			y = 1;
		} else if (Input.GetKey (keyD)) {
			y = -1;
		}

		if (Input.GetKey (keyR)) {
			x = 1;
		} else if (Input.GetKey (keyL)) {
			x = -1;
		}

		float maxRight = 2.88f;
		float maxLeft = -2.88f;
		float bottom = -2.08f;
		float top = 1.76f;

		float topLeft = 0.16f;
		float botLeft = -0.48f;

		// Being past a normal side limit means Henry is in a doorway, so his vertical range
		// narrows to the band from -0.48 to 0.16.
		if (pos.x > maxRight || pos.x < maxLeft) {
			bottom = botLeft;
			top = topLeft;
		}

		// Inside the band, the side limit reaches 16 pixels (0.64) past the wall, to ±3.52, and
		// touching it starts a room change. Room 0 has no left exit and room 2 has no right exit.
		if (pos.y <= topLeft && pos.y >= botLeft) {
			
			if (CretinRooms.room > 0) {
				maxLeft -= ZXPixel * 16;

				if (pos.x <= maxLeft) {
					CretinRooms.GoToRoom(CretinRooms.room - 1);
					StopWalking();
					return;
				}
			}
			
			if (CretinRooms.room < 2) {
				maxRight += ZXPixel * 16;
				if (pos.x >= maxRight) {
					CretinRooms.GoToRoom(CretinRooms.room + 1);
					StopWalking();
					// room still holds the old value here, because GoToRoom only starts a
					// coroutine that waits before changing it. So room + 1 == 2 means Henry is
					// heading into the last room.
					if (CretinRooms.room + 1 == 2) cretin.Awaken();
					return;
				}
			}
		}

		if (x != 0 || y != 0) {

			// Allows one step per moveDelay seconds. Each step moves moveZXPixels pixels on each
			// held axis, so 2 pixels gives 0.08 units.
			if (Time.time - moveStamp >= moveDelay) {

				moveStamp = Time.time;

				pos.x += x * moveZXPixels * ZXPixel;
				pos.y += y * moveZXPixels * ZXPixel;

				pos = RoundPos(pos);

				pos.x = Mathf.Clamp (pos.x, maxLeft, maxRight);
				pos.y = Mathf.Clamp (pos.y, bottom, top);

				// More labels spawn the further right Henry is. At x = 0.5, n = round((0.5 + 1.5)
				// * 2) = 4 labels per step.
				if (pos.x > -1.5f && CretinRooms.room == 1) {
					int n = Mathf.RoundToInt((pos.x + 1.5f) * 2);
					for (int i = 0; i < n; i++) NewCrash();
				}
			}						
		}

		// Walking sound and feet run only while a held key can still move Henry, so pushing
		// against a limit stops them.
		if ((x > 0 && pos.x < maxRight) || (x < 0 && pos.x > maxLeft) || (y > 0 && pos.y < top) || (y < 0 && pos.y > bottom)) {
			StartWalking();
		} else {
			StopWalking();
		}

		transform.position = pos;
	}

	public static bool isWalking { get; private set; }

	/// <summary>
	/// The guard stops repeated calls from restarting the sound and the stepping coroutine.
	/// </summary>
	void StartWalking()
	{
		if (isWalking) return;

		isWalking = true;

		walking.Play ();
		StartCoroutine("Stepping");
	}

	void StopWalking()
	{
		if (!isWalking) return;

		isWalking = false;

		walking.Stop ();
		StopCoroutine ("Stepping");
	}

	public void Scroll (float dist)
	{
		StartCoroutine ("ScrollHenry", dist);
	}

	/// <summary>
	/// Started by name so that NewRoom can stop it by name. After a 0.075 second delay it shifts
	/// Henry, the Cretin and every label by the same world distance as the room strip.
	/// </summary>
	IEnumerator ScrollHenry(float dist) {
		yield return new WaitForSeconds (0.075f);
		Vector3 pos = transform.position;
		pos.x += dist;
		transform.position = RoundPos (pos);
		cretin.Scroll (dist);
		foreach (Crash crash in crashes) crash.Scroll (dist);
	}

	Vector3 RoundPos(Vector3 pos) {
		pos.x = Mathf.Round (pos.x / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		pos.y = Mathf.Round (pos.y / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		return pos;
	}

	/// <summary>
	/// Swaps between the two feet materials at once and then every feetDelay seconds, until
	/// StopWalking stops it.
	/// </summary>
	IEnumerator Stepping() {
		foot = (foot + 1) % 2;
		renderer.material = feetMats[foot];
		while (true) {
			yield return new WaitForSeconds(feetDelay);
			foot = (foot + 1) % 2;
			renderer.material = feetMats[foot];
		}
	}

	List<Crash> crashes { get { 
			if (_crashes == null) _crashes = new List<Crash>(); 
			return _crashes; }
	}

	void NewCrash()
	{
		// Builds a label of 1 to 5 characters picked at random from a fixed set and places it at a
		// random screen pixel.
		string chars = "1234567890qwertyuiopasdfghjklzxcvbnm!@ÂÄç$%^&*()-=_+QWERTYUIOPASDFGHJKLZXCVBNM<>[];'/.,{}|:?><`~éèëêàìíÁÉÈË####Ìöòüçþíøè";
		int n = Random.Range (1, 6);
		string str = string.Empty;
		for (int i = 0; i < n; i++) str += chars [Random.Range (0, chars.Length)];
		float x = Random.Range (0, Screen.width);
		float y = Random.Range (0, Screen.height);
		Crash crash = new Crash (str, new Vector2 (x, y));
		crashes.Add (crash);
		// Drops the oldest label once there are more than 100.
		if (crashes.Count > 100) crashes.RemoveAt (0);
	}

	/// <summary>
	/// Hides Henry and his face, then starts the blood sequence that ends the round.
	/// </summary>
	public void Kill() {
		renderer.enabled = false;
		flesh.renderer.enabled = false;
		blood.Animate ();
	}

	void OnGUI()
	{
		for (int i = 0; i < crashes.Count; i++) {
			Crash crash = crashes[i];
			// Each label is drawn in a 100 by 30 pixel box at its own screen position.
			Rect rect = new Rect(crash.pos.x, crash.pos.y, 100, 30);
			GUI.Label(rect, crash.str, style);
		}
	}
}

/// <summary>
/// A text label at a GUI screen position. Scroll turns world distance into screen pixels at a
/// factor of 100, so one room scroll step of 1.28 moves a label 128 pixels.
/// </summary>
public class Crash {

	public string str;
	public Vector2 pos;
	float stamp;

	public Crash(string s, Vector2 p)
	{
		str = s;
		pos = p;
		stamp = Time.time;
	}

	public float age { get { return Time.time - stamp; } }

	public void Scroll(float worldDist)
	{
		pos.x += worldDist * 100;
	}
}

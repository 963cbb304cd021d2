/*
 * Holds the strip of three rooms and scrolls it sideways when Henry leaves through a doorway. room
 * and scrolling are static so that CretinHenry can read them. The static GoToRoom goes through the
 * instance saved in main, so Start must have run first. A room change waits half a second, then
 * moves the strip 32 pixels every scrollDelay seconds and passes each step to Henry. At the end it
 * snaps the strip to -8 per room index and calls henry.NewRoom.
 */
using UnityEngine;
using System.Collections;

public class CretinRooms : MonoBehaviour {

	public GameObject[] roomObj;

	public CretinHenry henry;

	public float scrollDelay = 0.1f;
	float scrollStamp;

	public static int room { get; private set; }
	public static bool scrolling { get; private set; }

	public static float ZXPixel = 0.04f;

	static CretinRooms main;

	void Start () {
		main = this;
		EndGame ();
	}

	public void StartGame() {

		transform.position = Vector3.zero;
		foreach (GameObject r in roomObj) r.renderer.enabled = true;
		room = 0;
	}

	public void EndGame()
	{
		foreach (GameObject r in roomObj) r.renderer.enabled = false;
	}
	
	void Update () {
	
	}

	public static void GoToRoom(int newRoom) {
		main.GoToRoom2 (newRoom);
	}

	public void GoToRoom2(int newRoom) {	
		StartCoroutine (ChangeRoom (newRoom));	
	}

	IEnumerator ChangeRoom(int newRoom) {

		// Requests that are out of range, for the current room, or made during a scroll are
		// dropped. This way, standing in a doorway for several frames starts only one scroll.
		if (newRoom < 0 || newRoom > 2 || newRoom == room || scrolling) yield break;

		scrolling = true;

		yield return new WaitForSeconds(0.5f);

		float oldPos = transform.position.x;
		// Each room is 8 units wide. Going from room 0 to room 1 gives deltaX = -8, so the strip
		// moves left.
		float deltaX = -8 * (newRoom - room);

		while (true) {

			if (Time.time - scrollStamp >= scrollDelay) {
				scrollStamp = Time.time;

				Vector3 pos = transform.position;

				// 0.04 * 32 = 1.28 units per step. Seven steps (8.96) are needed to pass 8, and
				// the snap below sets the exact room position.
				float scrollDist = ZXPixel * 32 * Mathf.Sign(deltaX);

				pos.x += scrollDist;

				pos = RoundPos(pos);

				transform.position = pos;

				henry.Scroll(scrollDist);

				// && binds tighter than ||, so each direction is tested as its own pair.
				if (newRoom < room && pos.x - oldPos >= 8 || newRoom > room && oldPos - pos.x >= 8) {
					
					pos.x = newRoom * -8;
					transform.position = pos;

					// Cleared before NewRoom so that Move resumes as soon as Henry is placed.
					scrolling = false;
					int oldRoom = room;
					room = newRoom;
					
					henry.NewRoom(room, oldRoom);
					yield break;
				}
			}

			yield return null;
		}
	}

	Vector3 RoundPos(Vector3 pos) {
		pos.x = Mathf.Round (pos.x / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		pos.y = Mathf.Round (pos.y / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		return pos;
	}
}

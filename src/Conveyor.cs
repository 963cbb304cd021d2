/*
 * Advances a four-frame roller animation from an accumulated speed counter. It pushes anything
 * resting on top along its facing direction, or along the opposite direction when reversed.
 */
using UnityEngine;

public class Conveyor : MonoBehaviour {
	private Isom		isom;
	private float		ticker;

	public float		speed = 1f;
	public bool			reversed = false;

	private void Awake() {
		isom = GetComponent<Isom>();
		isom.OnTouchingEvent += OnTouching;
		isom.OnMoveTick += Rollers;
	}
	

	public void Rollers() {
		ticker += speed;

		int counter = Mathf.FloorToInt(ticker);
		if (reversed) {
			counter = -counter;
		}
		// C# remainder keeps the sign, so a reversed count of -5 gives -1, which the loop below
		// lifts to 3.
		counter = counter % 4;
		while (counter < 0) {
			counter += 4;
		}
		isom.SetAnimFrame(counter);
	}
		
	public void OnTouching(Isom conveyed, Dir inDir) {

		// Only objects touching from above are carried, and they move speed pixels per tick.
		if (inDir == Dir.Up) {

			Dir conveyDir = reversed ? Isom.Reverse(isom.facing) : isom.facing;
			Vector3 conveyMove = Isom.TranslateMove(new Vector3(0, 0, speed * Isom.PixelWorldSize), conveyDir);

			conveyed.Move(conveyMove, true);
		}

	}

}

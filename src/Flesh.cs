/*
 * Keeps this object over Henry's face. Each frame it takes Henry's position raised by 0.18 and
 * snaps x and y to an 8-pixel (0.32 unit) grid shifted by xOff and yOff. It then sets z 0.1
 * further than Henry's.
 */
using UnityEngine;

public class Flesh : MonoBehaviour {

	public Transform henry;

	public float xOff;
	public float yOff;

	void Start () {
	
	}
	
	void Update () {
		transform.position = facePos(henry.position);
	}

	Vector3 facePos(Vector3 henryPos)
	{
		Vector3 face = henryPos + new Vector3(0, 0.18f, 0);

		float x = face.x;
		float y = face.y;

		x -= xOff;
		// For example, with xOff at 0, x = 0.5 gives 0.5 / 0.32 = 1.5625, which rounds to 2 and
		// yields 0.64.
		x /= CretinHenry.ZXPixel * 8;
		x = Mathf.Round (x);
		x *= CretinHenry.ZXPixel * 8;
		x += xOff;

		y -= yOff;
		y /= CretinHenry.ZXPixel * 8;
		y = Mathf.Round (y);
		y *= CretinHenry.ZXPixel * 8;
		y += yOff;

		return new Vector3 (x, y, henryPos.z + 0.1f);
	}
}

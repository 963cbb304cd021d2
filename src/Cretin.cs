/*
 * Controls the enemy sprite in the last room. It stays hidden until Awaken shows it at a fixed
 * spot, and it moves with each room scroll step. Attack waits two seconds, then switches to the
 * down material and calls CretinHenry.Kill.
 */
using UnityEngine;
using System.Collections;

public class Cretin : MonoBehaviour {

	public Material up;
	public Material down;

	public CretinHenry henry;

	void Start () {
		renderer.material = up;
		renderer.enabled = false;
		transform.position = new Vector3(7.6f, 0.2f, -1.1f);
	}

	public void Awaken() {
		renderer.enabled = true;
		renderer.material = up;
		transform.position = new Vector3(7.6f, 0.2f, -1.1f);
	}

	public void Scroll(float dist) {
		Vector3 pos = transform.position;
		pos.x += dist;
		transform.position = RoundPos (pos);
	}

	Vector3 RoundPos(Vector3 pos) {
		// Snaps to the nearest multiple of 0.04. For example 7.63 / 0.04 = 190.75, which rounds to
		// 191, giving 7.64.
		pos.x = Mathf.Round (pos.x / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		pos.y = Mathf.Round (pos.y / CretinHenry.ZXPixel) * CretinHenry.ZXPixel;
		return pos;
	}

	public void Attack() {
		StartCoroutine ("AttackHenry");
	}

	IEnumerator AttackHenry() {
		yield return new WaitForSeconds (2);
		renderer.material = down;
		henry.Kill ();
	}

}

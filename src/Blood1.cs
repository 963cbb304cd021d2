/*
 * Hides its renderer at start. Animate shows it and plays its audio, then two seconds later calls
 * Building1.Finish, which scores the round and returns to the menu.
 */
using UnityEngine;
using System.Collections;

public class Blood1 : MonoBehaviour {

	public Building1 building;

	public float interval = 0.15f;

	void Start () {
		Finish();
	}

	void Update () {
	
	}

	public void Finish()
	{
		renderer.enabled = false;
	}

	public void Animate()
	{
		StartCoroutine(Anim(interval));
	}

	IEnumerator Anim(float interval) {

		renderer.enabled = true;
		audio.Play();
		yield return new WaitForSeconds(2);
		building.Finish();
	}

}

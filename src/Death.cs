/*
 * Plays the walk animation for a half-second burst, then kills its own Isom.
 */
using UnityEngine;
using System.Collections;

public class Death : MonoBehaviour {

	private Isom isom;

	private void Awake () {
		isom = GetComponent<Isom>();
		isom.AnimateWalk();
		StartCoroutine(WhileBursting());
	}



	IEnumerator WhileBursting () {

		yield return new WaitForSeconds (0.5f);

		isom.Die();
	}


}

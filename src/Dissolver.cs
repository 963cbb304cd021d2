/*
 * Kills its own Isom when a living Isom touches it with inDir equal to dissolveDir. Awake fixes
 * dissolveDir to Up, overriding any inspector value.
 */
using UnityEngine;

public class Dissolver : MonoBehaviour {

	private Isom isom;

	public Dir		dissolveDir;


	private void Awake () {
		isom = GetComponent<Isom>();
		isom.OnTouchingEvent += OnTouching;

		dissolveDir = Dir.Up;
	}
	

	public void OnTouching (Isom toucher, Dir inDir) {

		if (inDir == dissolveDir && toucher.living) {
			isom.Die();
		}

	}

}

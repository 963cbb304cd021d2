/*
 * Falling rubble that, on its first landing, kills living Isoms directly beneath it. Head, heels
 * or the boss underneath destroy the debris instead. It also vanishes when stacked too high, when
 * landing while both showdown parts are attached, one landing in four at random, or when a moving
 * block touches it with inDir Down.
 */
using UnityEngine;

public class Debris : MonoBehaviour {
	public Isom isom;
	private Isom henry;
	private bool landed;

	private void Awake () {
		isom = GetComponent<Isom>();
		isom.OnTouchingEvent += OnTouching;
		isom.OnLand += OnLand;
		isom.OnMoveTick += MoveTick;
	}
	

	public void MoveTick () {

		// start dissolving?
		var allUp = isom.GetAllStackedIsoms();
		// Dies once GetAllStackedIsoms returns more than 8.
		if (allUp.Count > 8) {
			isom.Die();
		}

	}

	public void OnLand (float landingVelocity) {

		if (landed) {
			return; // do this only once
		}
		landed = true;

		foreach (Isom other in Room.AllIsoms) {

			if (object.ReferenceEquals(isom, other)) {

				continue;

			} else {

				if (isom.IsTouching(other, Dir.Down) && other.living) {

					if (other.item == "head" || other.item == "heels") {
						isom.Die();
					}
					else if (other.item == "cretin") {
						isom.Die();
					}
					else {
						other.Die();
					}

				}

			}


		}


		if (HeadShowdown.attached && HeelsShowdown.attached) {
			isom.Die();
		}


		if (Random.Range(0f, 100f) < 25) {
			isom.Die();
		}
	}

	public void OnTouching (Isom other, Dir inDir) {

		// destroy moving blocks
		if (other.item == "moving block" && inDir == Dir.Down) {
			isom.Die();
		}
	}
}

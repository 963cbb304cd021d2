/*
 * Hides its renderer at start. Animate shows it and plays its audio, then two seconds later calls
 * CretinGame.Finish, which scores the round and returns to the menu.
 */
using UnityEngine;
using System.Collections;

public class CretinBlood : MonoBehaviour {

	public float interval;
	public CretinGame game;
	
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
	
	IEnumerator Anim(float interval) 
	{
		renderer.enabled = true;
		audio.Play();
		yield return new WaitForSeconds(2);
		game.Finish();
	}
}

/*
 * When an Isom whose item is "henry" touches this piece, it calls HROKGame.GetHeels and then Die
 * on its own Isom.
 */
using UnityEngine;

public class Heels : MonoBehaviour {

	private Isom isom;
	void Awake () {
		isom = GetComponent<Isom> ();
		isom.OnTouchingEvent += new Isom.OnTouchingHandler (OnTouching);
	}
	
	public void OnTouching( Isom other, Dir inDir ) {
		if( other.item != "henry" ) return;
		HROKGame.GetHeels();
		isom.Die ();
	}


}

/*
 * Runs the menu and round flow for the three-room game. Unlike the lift game, it tracks rounds
 * with an explicit playing flag. Start hides everything and shows three splash lines, and after
 * that Space calls StartGame on Henry and the rooms. When CretinBlood calls Finish, the play count
 * sets the result and EndGame hides Henry, the rooms, the Cretin and the blood.
 */
using UnityEngine;
using System.Collections;

public class CretinGame : MonoBehaviour {

	public CretinHenry henry;
	public CretinRooms rooms;
	public Cretin cretin;
	public CretinBlood blood;

	string splashDisp = string.Empty;
	bool playing;
	int played = 0;
	string[] splash;
	bool won;
	public GUIStyle style;
	
	void Start () {
		EndGame ();
		StartCoroutine (Splash ());
	}
	
	void Update ()
	{
		// Space does nothing while a round is running or a splash line is still showing.
		if (!playing && splashDisp == string.Empty && Input.GetKeyDown (KeyCode.Space)) {
			StartGame ();
		}
	}
	
	public void Finish()
	{
		// The first round is always a win and the second always a loss. Later rounds are a coin
		// flip from Random.Range(0,2).
		played++;
		if (played == 1) won = true;
		else if (played == 2) won = false;
		else won = Random.Range (0, 2) == 1;
		
		EndGame ();
	}
	
	void EndGame()
	{
		// Runs at Start as well as on Finish, so the scene opens with every part hidden.
		henry.EndGame ();
		rooms.EndGame ();
		cretin.renderer.enabled = false;
		blood.renderer.enabled = false;
		playing = false;
	}
	
	void StartGame()
	{
		henry.StartGame ();
		rooms.StartGame ();
		playing = true;
	}

	IEnumerator Splash() {
		splash = new string[] {"Cylarix presents", "A AldeNex Software experience", "HENRY MANCINI AND THE\nINCREDULOUS CRETIN"};
		int spl = 0;
		splashDisp = string.Empty;
		while (spl < splash.Length) {
			splashDisp = splash[spl];
			yield return new WaitForSeconds (2);
			spl++;
		}
		splashDisp = string.Empty;
	}

	void OnGUI()
	{
		if (playing) return;

		Rect win = new Rect (100, 250, 600, 100);
		
		if (splashDisp != string.Empty) {
			GUI.Label (win, splashDisp, style);
		} else {
			if (played > 0) {
				if (won) GUI.Label (win, "WELL DONE!\nPress space to play again", style);
				else GUI.Label (win, "YOU HAVE LOST\nPress space to play again", style);
			} else {
				GUI.Label (win, "Press space to start", style);
			}
		}
	}
}

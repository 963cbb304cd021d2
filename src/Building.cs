/*
 * Runs the menu and round flow. At start it hides the play area and shows three splash lines in
 * turn, and after that Space begins a round through Henry.Begin. The Building's own renderer
 * serves as the round-in-progress flag, read by both Update and OnGUI. When Blood calls Finish,
 * the play count sets the result and the menu returns with a win or loss message.
 */
using UnityEngine;
using System.Collections;

public class Building : MonoBehaviour {

	public Henry henry;
	public Blood blood;

	string splashDisp = string.Empty;
	int played = 0;
	string[] splash;
	bool won;
	public GUIStyle style;

	void Start () {
		ToMenu ();
		StartCoroutine (Splash ());
	}

	void Update ()
	{
		// Space does nothing while the splash lines run, since splashDisp is only emptied after
		// the last one.
		if (!renderer.enabled && splashDisp == string.Empty && Input.GetKeyDown (KeyCode.Space)) {
			Begin ();
		}
	}

	public void Finish()
	{
		// The first round is always a win and the second always a loss. Later rounds are a coin
		// flip, because Random.Range(0,2) returns only 0 or 1.
		played++;
		if (played == 1) won = true;
		else if (played == 2) won = false;
		else won = Random.Range (0, 2) == 1;
		
		ToMenu ();
	}

	void ToMenu()
	{
		renderer.enabled = false;
		henry.Finish ();
		blood.Finish ();
	}

	void Begin()
	{
		renderer.enabled = true;
		henry.Begin ();
	}

	/// <summary>
	/// Each line shows for two seconds, so the splash ends about six seconds after Start.
	/// </summary>
	IEnumerator Splash() {
		splash = new string[] {"Cylarix presents", "A AldeNex Software experience", "AAARGHH!!!"};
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
		if (renderer.enabled) return;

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

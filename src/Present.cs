using UnityEngine;

/// <summary>
/// When we are collected by HROK, we end the round swiftly thereafter
/// </summary>
public class Present : MonoBehaviour {
	Isom isom;
	
	/// <summary>
	/// Get the isom for simplicity's sake and listen for touching events
	/// </summary>
	void Awake() {
		isom = GetComponent<Isom>();
		isom.OnTouchingEvent += OnTouching;
	}
	
	/// <summary>
	/// Only the henry item wins; Win may run once per touch report in a tick.
	/// </summary>
	public void OnTouching(Isom other, Dir inDir) {
		// only HROK wins
		if(other.item != "henry")
			return;
		
		// ends round for next update
		HROKGame.Win();
	}
}

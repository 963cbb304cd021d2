using UnityEngine;

/// <summary>
/// Attach this to a prefab with an Isom component and it will be the winning key. Boo!
/// </summary>
public class Key : MonoBehaviour {
	/// <summary>
	/// An internal cache
	/// </summary>
	Isom isom;
		
	/// <summary>
	/// Gets the isom component and places us in the registry of functionality
	/// </summary>
	void Awake () {
		isom = GetComponent<Isom>();
		// Needs an Isom on this GameObject.
		isom.OnTouchingEvent += OnTouching;
	}
	
	/// <summary>
	/// When someone touches this object, halt some stuff for one cycle and prevent movement
	/// </summary>
	public void OnTouching(Isom other, Dir inDir) {
		if (other.item != "henry")
			return;
		
		// Increment the key count in the game logic, and remove myself 
		HROKGame.GetKey();
		// Removal waits for LateUpdate; only the henry item gets here.
		isom.Die();
	}
}

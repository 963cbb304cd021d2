/*
 * Relays its Update on every frame to all subscribers of the static OnEarlyUpdate event.
 */
using UnityEngine;


public class EarlyUpdateHook : MonoBehaviour { 


	public delegate void UpdateHandler (); 
		public static event UpdateHandler OnEarlyUpdate; 

	void Update () { 

		if (OnEarlyUpdate != null) { 
			OnEarlyUpdate(); 
		}
	}

}

using UnityEngine;

/// <summary>
/// Attach this script to a gameobject and store it to get access to late update events
/// </summary>
public class LateUpdateHook : MonoBehaviour {
	
	/// <summary>
	/// Event type for the update handlers
	/// </summary>
	public delegate void UpdateHandler();
	/// <summary>
	/// Static, so every hook component in the scene raises it once per frame.
	/// </summary>
	public static event UpdateHandler OnLateUpdate;
	
	void LateUpdate() {
		if(OnLateUpdate != null)
			OnLateUpdate();
	}
}

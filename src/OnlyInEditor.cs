using UnityEngine;

/// <summary>
/// The script can be used to destroy/make inactive objects once the code is exported to different platforms (mobiles, webplayer, etc) or it runs standalone from the editor.
/// Put this script on gameobjects that should only be visible in the unity editor.
/// </summary>
public class OnlyInEditor: MonoBehaviour {
	public enum Make { DESTROY, SETINACTIVE, NONE }
	/// <summary>
	/// Defaults to DESTROY, the first enum value, when left unset.
	/// </summary>
	public Make action;
	
	/// <summary>
	/// Awake runs even if this component is disabled, provided the object is active.
	/// </summary>
	void Awake() {
		if (action == Make.DESTROY) {
			// Removal happens at the end of the frame.
			Destroy(gameObject);
		}
		else if (action == Make.SETINACTIVE) {
			gameObject.SetActive(false);
		}
	}
}

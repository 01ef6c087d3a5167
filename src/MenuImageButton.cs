/*
 * Turns a RawImage with a collider into a menu button. Mouse events recolor the image when
 * useColors is set, and releasing over the button sends the configured message to messageObject.
 * The public state field records the press for other code: Update advances DOWN to STAY and UP to
 * NONE while touches exist, and resets it to NONE when there are none.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuImageButton : MonoBehaviour {
	public GameObject messageObject;
	public string message;
	public Color stayColor;
	public Color pressedColor;
	/// <summary>
	/// Captured in Start only when useColors is set, and restored on mouse exit or on a release off
	/// the button.
	/// </summary>
	Color startingColor;

	RawImage image;

	bool mouseHere = false;

	public MenuImageButtonState state = MenuImageButtonState.NONE;
	public string value = string.Empty;
	public bool useColors = true;

	void Start () {
		image = gameObject.GetComponent<RawImage> ();
		if (useColors)
			startingColor = image.color;
	}

	void Update () {
		if (Input.touchCount > 0) {
			if (state == MenuImageButtonState.DOWN) {
				state = MenuImageButtonState.STAY;
			} else if (state == MenuImageButtonState.UP) {
				state = MenuImageButtonState.NONE;
			}
		} else {
			if (state != MenuImageButtonState.NONE) {
				state = MenuImageButtonState.NONE;
			}
		}
	}

	void OnMouseEnter () {
		if (useColors)
			image.color = stayColor;
		mouseHere = true;
	}

	void OnMouseExit(){
		if (useColors)
			image.color = startingColor;
		mouseHere = false;
	}

	void OnMouseDown () {
		if (mouseHere && useColors) {
			image.color = pressedColor;
		}
		// A press counts only after OnMouseEnter has set mouseHere, so a press that did not follow
		// an enter is ignored.
		if (mouseHere) {
			state = MenuImageButtonState.DOWN;
		}
	}

	void OnMouseUp () {
		if (mouseHere) {
			if (useColors)
				image.color = stayColor;
			// DontRequireReceiver makes a missing handler method a silent no-op instead of an
			// error.
			messageObject.SendMessage (message, SendMessageOptions.DontRequireReceiver);
			state = MenuImageButtonState.UP;
		} else {
			if (useColors)
				image.color = startingColor;
		}
	}

	public enum MenuImageButtonState{
		NONE,
		DOWN,
		STAY,
		UP
	}
}

/*
 * Sends message to targetObj when the left button is released over this object, with hover tracked
 * by Unity's mouse callbacks. value is passed as the argument only when it is not empty.
 */
using UnityEngine;

public class GUIButton : MonoBehaviour {	
	
	public GameObject targetObj;
	public string message;
	public string value;

	private bool mouseHere;

	void OnEnable(){
		// Cleared on enable so that a hover from before deactivation cannot fire a click.
		mouseHere = false;
	}
	
	void OnMouseEnter(){
		mouseHere = true;
	}

	void OnMouseExit(){
		mouseHere = false;
	}

	void Update(){
		if( Input.GetMouseButtonUp(0) && mouseHere ){
			if( targetObj != null &&
				message != string.Empty ){
				if( value != string.Empty ){
					targetObj.SendMessage( message,value,SendMessageOptions.DontRequireReceiver );
				}
				else{
					targetObj.SendMessage( message,SendMessageOptions.DontRequireReceiver );
				}
			}
		}
	}
}

/*
 * Shows a message in this object's Text for until seconds. Say resets the timer and enables the
 * text; Update counts down and disables the text once the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoText : MonoBehaviour {
	public float until = 3.0f;

	private float timer = 0.0f;
	private Text theText;

	// Use this for initialization
	void Start () {
		theText = gameObject.GetComponent("Text") as Text;

		if( theText == null ){
			Debug.Log( "Don't find theText" );
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( timer > 0 ){
			timer -= Time.deltaTime;
		}
		else{
			if( theText.enabled == true ){
				theText.enabled = false;
			}
		}
	}

	public void Say( string says ){
		timer = until;
		theText.text = says;
		theText.enabled = true;
	}

	public static ItemInfoText GetInstance(){
		// Searches by object name on every call and returns null if no such object exists.
		GameObject temp = GameObject.Find( "itemInfoText" );

		if( temp != null ){
			return temp.GetComponent<ItemInfoText>();
		}
		else{
			return null;
		}
	}
}

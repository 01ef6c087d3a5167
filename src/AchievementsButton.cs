/*
 * Keeps the achievements button enabled only while GooglePlay reports a login and shows the
 * Hungarian or English label that matches the Options language. ShowAchievements opens the view
 * only for an authenticated local user.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsButton : MonoBehaviour {

	BoxCollider2D myCollider;
	MenuButton myButton;
	public Text myButtonText;
	public string hunText, engText;

	void Start () {
		if(GooglePlay.instance == null) {
			new GooglePlay ();
		}
		if (GooglePlay.instance.isLoggedIn ()) {
			gameObject.GetComponent<MenuButton> ().Enable (true);
		} else {
			gameObject.GetComponent<MenuButton> ().Enable (false);
		}
		myButton = gameObject.GetComponent<MenuButton> ();
		myCollider = gameObject.GetComponent<BoxCollider2D> ();
	}
	

	void Update () {
		// The collider's enabled flag is used as the record of the button's current state, so
		// Enable runs only when it disagrees with the login state.
		if (GooglePlay.instance.isLoggedIn ()) {
			if (myCollider.enabled == false) {
				myButton.Enable (true);
			}
		} else {
			if (myCollider.enabled == true) {
				myButton.Enable (false);
			}
		}

		if (Options.instance != null) {
			if (Options.instance.languange == "Magyar" && myButtonText.text != hunText) {
				myButtonText.text = hunText;
			} else if (Options.instance.languange == "English" && myButtonText.text != engText) {
				myButtonText.text = engText;
			}
		}
	}

	public void ShowAchievements () {
		if (Social.localUser.authenticated) {
			GooglePlay.instance.ShowAchievements ();
		}
	}

}

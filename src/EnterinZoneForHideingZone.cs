/*
 * Hiding-spot prompt: the canvas shows while the player is in the trigger, and releasing Aktival
 * toggles the player's hiding if canHide allows, otherwise the player says cantHideText. The label
 * always offers the opposite action, exitString while hidden and enterString otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterinZoneForHideingZone : MonoBehaviour {
	public Text textObj;
	public Canvas canvas;
	public string enterString = "Elrejtőz";
	public string exitString = "Előbújik";
	public string cantHideText = "Így nem férek be mögé.";

	void Start() {		
		if(canvas.worldCamera == null) canvas.worldCamera = Camera.main;
	}
	
	void Update () {
		if (canvas.gameObject.activeSelf) {
			if(TheGame.playerControll) {
				if (HInput.KeyUp("Aktival")) {
					if(Player.instance.canHide) {
						if(Player.instance.hideing) {
							Player.instance.SetHide(false);
						} else {
							Player.instance.SetHide(true);
						}
						// Reads hideing again after SetHide, so the label follows the state
						// actually set.
						if(Player.instance.hideing) {
							textObj.text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + exitString;
						} else {
							textObj.text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + enterString;
						}
					} else {
						Player.instance.Say(cantHideText);
					}
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.tag == "Player") {
			canvas.gameObject.SetActive(true);
			if(Player.instance.hideing) {
				textObj.text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + exitString;
			} else {
				textObj.text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + enterString;
			}
		}
	}

	void OnTriggerExit2D (Collider2D collider) {
		if (collider.tag == "Player") {
			canvas.gameObject.SetActive(false);
		}
	}
}

/*
 * Switch worked with the Aktival key while its prompt is shown. Each use plays the AudioSource,
 * then acts on every linked object: fires its animator "trigger" when triggering is set, else
 * flips its active state when setActive is set, else sends it "Kapcsolva". After a use, presses
 * are ignored for inactive seconds. Other code shows the prompt through Activate; hover events
 * only notify the player object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Kapcsolo : MonoBehaviour {

	[Header("---ALAP---")]
	public GameObject[] kapcsoltObjs;
	public bool triggering;
	public bool setActive; 
	public float inactive = 3f;
	float inactiveTime = 0f;
	public string says = string.Empty;
	
	[Header("---TEXT---")]
	public string kapcsolText = "Kapcsol";
	public GameObject textCanvas;
	Collider2D myCollider;
	bool haveText;

	public bool playerHere;
	public bool mouseHere;

	void Start () {
		if(textCanvas == null) {
			textCanvas = gameObject.transform.Find("textCanvas").gameObject;
			if(textCanvas == null)
				Debug.Log("<b>textCanvas</b> not found");
		}
		Canvas c = (Canvas)textCanvas.GetComponent("Canvas");
		if(c.worldCamera == null) c.worldCamera = Camera.main;
		textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + kapcsolText;
	}
	
		void OnMouseEnter() {
		mouseHere = true;
		
		GameObject p;
		p = GameObject.FindWithTag("Player");
		if (p != null)
			p.SendMessage("CheckActiveList", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnMouseExit() {
		mouseHere = false;
		
		GameObject p;
		p = GameObject.FindWithTag("Player");
		if (p != null)
			p.SendMessage("CheckActiveList", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Rebuilds the label each time so it shows the current Aktival binding.
	/// </summary>
	public void Activate(bool on) {
		if(on) {
			haveText = true;
			textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + kapcsolText;
			textCanvas.SetActive(true);
		} else {
			haveText = false;
			textCanvas.SetActive(false);
		}
	}

	public void PlayerHere(bool on) {
		playerHere = on;
	}
	
	void PlayClick() {
		AudioSource source = gameObject.GetComponent<AudioSource>();
		if (source != null) {
			source.Play();
		}
	}

	void Update () {
		if (HInput.KeyDown("Aktival")) {
			if (haveText) {
				// A press counts only when the cooldown has run out and the player has control.
				if(inactiveTime == 0) {
					if(TheGame.playerControll) {
						PlayClick();
						for(int i=0; i<kapcsoltObjs.Length; i++) {
							// triggering takes precedence over setActive; with neither, the
							// message is sent.
							if(triggering) {
								Animator anim = kapcsoltObjs[i].GetComponent("Animator") as Animator;
								if(anim == null) {
									Debug.Log("Hiba, nincs animator kapcsolva az objhez...");
								} else {
									anim.SetTrigger("trigger");
								}
							} else if(setActive) {
								if(kapcsoltObjs[i].activeSelf) {
									kapcsoltObjs[i].SetActive(false);
								} else {
									kapcsoltObjs[i].SetActive(true);
								}
							} else {
								if(kapcsoltObjs != null) {
									kapcsoltObjs[i].SendMessage("Kapcsolva", SendMessageOptions.DontRequireReceiver);
								} else {
									Debug.Log("Nincs kapcsolt obj beállítva!");
								}
							}
						}
						if(says != string.Empty) {
							Player.instance.Say(says);
						}
						// Cooldown counts down by frame time below and is clamped at 0: with
						// inactive 3 the switch works again after about three seconds.
						inactiveTime = inactive;
					}
				}
			}
		}
		if(inactiveTime != 0) {
			inactiveTime -= Time.deltaTime;
			if(inactiveTime < 0) {
				inactiveTime = 0;
			}
		} 
	}
}

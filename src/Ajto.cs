/*
 * Door or passage that the player opens either with the Aktival key while standing in its trigger
 * or by clicking it with a picked inventory item. A closed door checks the item against key, may
 * remove it, switches to nextState and, with autoActivate, passes through at once; an open door
 * passes through on the next key press. Passing through runs GoOver. GoOver can swap in nextStage,
 * toggle objects, fire an animator trigger and send a message. It can also call NextLvl, which
 * moves the player within the scene or saves and loads another level.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ajto : MonoBehaviour {
	public string id;
	/// <summary>
	/// Current state; a successful key use sets it to nextState, so a door can open into OPEN or
	/// into BROKEN.
	/// </summary>
	public AjtoState ajtoState = AjtoState.OPEN;
	public AjtoState nextState = AjtoState.OPEN;
	
	/// <summary>
	/// Set only through PlayerHere; Update uses it to close the prompt when the player object is
	/// turned off while here.
	/// </summary>
	public bool playerHere;
	public bool mouseHere;
	
	public bool openWithKeyboard = true;
	public string openText = "Nyit";
	[Header("Ajto Settings")]
	public string key;
	/// <summary>
	/// Only the mouse path checks this count; the keyboard path only checks that a key item is held
	/// and removes a single one.
	/// </summary>
	public int keysNumber = 1;
	public bool removeKey = true;
	/// <summary>
	/// Items that do not open the door but get their own reply, matched by id without regard to
	/// case.
	/// </summary>
	public FakeKey[] fakeKeys;
	public string nextLvl;
	public int targetDoor;
	public bool autoActivate = false;
	public float blinksOffTime = 1f;
	public GameObject nextStage;
	public GameObject triggeredAnimObj;
	public GameObject enableAtOpen;
	public GameObject disableAtOpen;
	public bool autoOpen = true;
	public string notWorksText = "Nincs kulcsom hozzá!";
	public string worksText = "Kinyílt!";
	public string brokenText = "Beragadt";

	[Header("---SendMessage---")]
	public GameObject messageObj;
	public string message;
	
	[Header("Audio")]
	public AudioSource audioSource;
	public AudioClip openClip;
	public AudioClip closedClip;
	public AudioClip openWithKeyClip;
	
	public GameObject textCanvas;
	Collider2D myCollider;
	/// <summary>
	/// True while the prompt is up; the Aktival key does nothing in Update unless it is set.
	/// </summary>
	bool haveText;

	void Start() {		
		// alap adatok keresés
		if (textCanvas == null && openWithKeyboard) {
			textCanvas = gameObject.transform.Find("textCanvas").gameObject;
			if (textCanvas == null)
				Debug.Log("<b>textCanvas</b> not found");
		}

		// Scales the prompt text with camera zoom: orthographic size 7 gives 0.375, size 14 gives
		// 0.75.
		Vector3 defScale = Vector3.one * 0.375f * (Camera.main.orthographicSize / 7);

		if(textCanvas != null)
			textCanvas.transform.Find("text").GetComponent<RectTransform>().localScale = defScale;
		if(openWithKeyboard) {
			Canvas c = (Canvas)textCanvas.GetComponent("Canvas");
			if(c.worldCamera == null) c.worldCamera = Camera.main;
		}

		gameObject.tag = "ajto";

		if(textCanvas != null)
			textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + openText;
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.tag == "Player") {
			if (textCanvas != null) {
				haveText = true;
				if(openWithKeyboard)
					textCanvas.SetActive(true);
			}
		}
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
	/// Called from Update on left mouse release while hovered. Only a CLOSE door reacts, and only
	/// with a picked item in hand and the player within reachDistance. The item must match key with
	/// count at least keysNumber; for example keysNumber 2 with a count of 1 falls to the not-works
	/// reply and the fake-key check.
	/// </summary>
	void MouseUp() {
		if(ajtoState == AjtoState.CLOSE) {
			if(key != null) {
				if(TheGame.instance.pickedObj != null) {
					if(Vector3.Distance(transform.position, Player.instance.transform.position) < Player.instance.reachDistance) {
						if(TheGame.instance.pickedObj.id == key) {
							if(TheGame.instance.pickedObj.count >= keysNumber) {
								PlayAudio(openWithKeyClip);
								ajtoState = nextState;
								if(removeKey) {	
									ShortItem s = new ShortItem(key,keysNumber);
									Inventory i = GameObject.Find("Inventory").GetComponent<Inventory>();
									i.RemoveItem(s);
								}
								if(worksText != string.Empty) {
									Player.instance.Say(worksText);
								}
								// Without autoActivate the door only changes state here; the
								// player goes through later with the Aktival key.
								if(autoActivate == true) {
									PlayAudio();
									GoOver();
								}
							} else {
								if(notWorksText != string.Empty) {
									Player.instance.Say(notWorksText);
								}
								TryFakeKeys(TheGame.instance.pickedObj.id);
							}
						} else {
							if(notWorksText != string.Empty) {
								Player.instance.Say(notWorksText);
							}
							TryFakeKeys(TheGame.instance.pickedObj.id);
						}
					} else {
						Player.instance.Say(Player.instance.cantReachText);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Says the description of the first fake key whose id matches; unmatched items get no extra
	/// reply.
	/// </summary>
	void TryFakeKeys(string id) {
		for(int i=0; i< fakeKeys.Length; i++) {
			if(id.ToLower() == fakeKeys[i].id.ToLower()) {
				Player.instance.Say(fakeKeys[i].description);
				break;
			}
		}
	}
	
	/// <summary>
	/// The prompt and hover state are cleared before this object is swapped out for nextStage,
	/// since a deactivated door gets no further exit callbacks; the steps after SetActive(false)
	/// still run because the method keeps executing.
	/// </summary>
	void GoOver() {
		if(nextStage != null) {			
			gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
			haveText = false;
			if(openWithKeyboard)
				textCanvas.SetActive(false);
			nextStage.SetActive(true);
			gameObject.SetActive(false);
		}
		if(nextLvl != string.Empty) {
			NextLvl();
		}
		if(enableAtOpen != null) {
			enableAtOpen.SetActive(true);
		}
		if(disableAtOpen != null) {
			disableAtOpen.SetActive(false);
		}
		if(triggeredAnimObj != null) {
			Animator anim = triggeredAnimObj.GetComponent<Animator>();
			if(anim != null)
				anim.SetTrigger("trigger");
		}
		if(messageObj != null) {
			if(message != string.Empty) {
				messageObj.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Hides the prompt when the player leaves; Update also calls it directly.
	/// </summary>
	void OnTriggerExit2D(Collider2D collider) {
		if (collider.gameObject.tag == "Player") {
			haveText = false;
			if(openWithKeyboard)
				textCanvas.SetActive(false);
		}
	}

	/// <summary>
	/// For keyboard doors the Aktival key makes a CLOSE door try its key, a BROKEN door play its
	/// sound and say brokenText, and any other state pass through via GoOver. The mouse release and
	/// player-disabled checks run every frame regardless.
	/// </summary>
	void Update () {
		if (HInput.KeyDown("Aktival")) {
			if (haveText) {
				if(TheGame.playerControll) {
					if(openWithKeyboard) {
						if(ajtoState == AjtoState.CLOSE) { //Zárva van
							if(key != string.Empty) {
								// With autoOpen off, a closed door never opens by keyboard, only
								// by clicking with the key.
								if(autoOpen) {
									if(Inventory.instance.HaveItem(key)) {
										PlayAudio(openWithKeyClip);
										ajtoState = nextState;
										// One key item, whatever keysNumber says.
										ShortItem s = new ShortItem(key,1);
										if(removeKey) {
											Inventory.instance.RemoveItem(s);
										}
										if(worksText != string.Empty) {											
											Player.instance.Say(worksText);
										}

										PlayAudio();
										if(autoActivate == true) {
											PlayAudio();
											GoOver();
										}
									} else {
										if(notWorksText != string.Empty) {
											Player.instance.Say(notWorksText);
										}
										PlayAudio();
									}
								} else {
									if(notWorksText != string.Empty) {
										Player.instance.Say(notWorksText);
									}
									PlayAudio();
								}
							} else {
								if(notWorksText != string.Empty) {
									Player.instance.Say(notWorksText);
								}
								PlayAudio();
							}
						} else {
							if(ajtoState == AjtoState.BROKEN) {
								PlayAudio();
								if(brokenText != string.Empty) {
									Player.instance.Say(brokenText);
								}
							} else {
								PlayAudio();
								GoOver();
							}
						}
					}
				}
			}
		}
		if(Input.GetMouseButtonUp(0)) {
			if(mouseHere) {
				MouseUp();
			}
		}
		// If the player is deactivated or disabled while marked here, acts as if it left so the
		// prompt does not stay up.
		if(Player.instance != null) {
			if(!Player.instance.gameObject.activeSelf || !Player.instance.enabled) {
				if(playerHere) {
					OnTriggerExit2D(Player.instance.GetComponent<Collider2D>());
				}
			}
		}
	}
	
	/// <summary>
	/// Sound for the current state, openClip for OPEN and closedClip otherwise; skipped while the
	/// source is already playing so a running clip is not cut off.
	/// </summary>
	void PlayAudio() {
		if(audioSource != null) {
			if(!audioSource.isPlaying) {
				if(ajtoState == AjtoState.OPEN) {
					audioSource.clip = openClip;
				} else {
					audioSource.clip = closedClip;
				}
				audioSource.Play();
			}
		}
	}
	
	/// <summary>
	/// Unlike PlayAudio(), this interrupts whatever is playing.
	/// </summary>
	void PlayAudio(AudioClip clip) {
		if(audioSource != null) {
			audioSource.clip = clip;
			audioSource.Play();
		}
	}
	
	/// <summary>
	/// Lets other code show or hide the prompt and enable the key; the text is rebuilt so it shows
	/// the current Aktival binding.
	/// </summary>
	public void Activate(bool on) {
		if(on) {
			haveText = true;
			if(openWithKeyboard) {
				textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Aktival").ToString()) + " - " + openText;
				textCanvas.SetActive(true);
			}
		} else {
			haveText = false;
			if(openWithKeyboard)
				textCanvas.SetActive(false);
		}
	}
	
	/// <summary>
	/// With "stay" the player moves to the StartingPos whose no equals targetDoor and the camera
	/// blinks; if none matches, the player stays put but the blink still runs. Any other value
	/// names a level: the player leaves hiding, state is saved with targetDoor, the player is
	/// turned off and the loading screen shown before the load starts.
	/// </summary>
	void NextLvl() {
		if(nextLvl == "stay") {
			GameObject[] objs = GameObject.FindGameObjectsWithTag("startingPos");
			for(int i=0; i<objs.Length; i++) {
				if(objs[i].GetComponent<StartingPos>().no == targetDoor) {
					Player.instance.transform.position = objs[i].transform.position;
					break;
				}
			}
			CamControll.instance.InstantBlinks(true);
			CamControll.instance.Blinks(false,blinksOffTime);
		} else {
			if(Player.instance.hideing)
				Player.instance.SetHide(false);
			TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
			TheGame.SaveAll();
			Player.instance.Save(targetDoor); 
			Player.instance.gameObject.SetActive(false);
			Camera.main.GetComponent<CamControll>().LoadingScreen(true);
			// The load runs on TheGame, as GoOver may have disabled this door for its nextStage.
			TheGame.instance.LoadLevelEnumStarter(nextLvl,1f);
		}
	}

	public void PlayerHere(bool on) {
		playerHere = on;
	}
	
	/// <summary>
	/// BROKEN doors never open; a door reaches it only when nextState is set to it.
	/// </summary>
	public enum AjtoState {CLOSE,OPEN,BROKEN};
}

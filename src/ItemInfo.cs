/*
 * Shows a look cursor on hover and has the current character say itemInfo on click; the text "Item
 * Info" counts as no info and disables all of this. With useSelfCollision, Update does its own
 * hover and click test against the BoxCollider2D's box instead of relying on mouse events.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {
	[Header("Item Info")]
	[TextArea(1,10)]
	public string itemInfo;
	public bool mouseHere;

	[Header("---SELF COLLISION---")]
	public bool useSelfCollision;
	Rect borders = new Rect();
	AchivementHandler achHand;

	void Start () {
		if(gameObject.GetComponent<BoxCollider2D>() == null) {
			useSelfCollision = false;
		}
		achHand = gameObject.GetComponent<AchivementHandler>();
	}

	void OnMouseEnter() {
		mouseHere = true;
		// Cursor changes only when nothing is picked, time is running and the player may speak.
		if (itemInfo != "Item Info" && TheGame.instance.pickedObj == null && Time.timeScale != 0 && TheGame.playerCanSpeak) {
			TheGame.instance.SetCursor(TheGame.CursorType.SEE);
		}
	}

	void OnMouseExit() {
		mouseHere = false;
		if (itemInfo != "Item Info" && TheGame.instance.pickedObj == null) {
			GameObject obj = TheGame.instance.gameObject;
			if(obj == null) {
				Debug.Log("There is no TheGame obj in the scene!");
				return;
			}
			TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
		}
	}

	void OnMouseUp() {
		if (itemInfo != "Item Info") {
			if(Time.timeScale != 0) {
				if(TheGame.playerCanSpeak) {
					if(mouseHere) {
						if(TheGame.instance.pickedObj == null) {
							// Natural state speaks through Player, Fly state through NikiLegy; in
							// other states nothing is said but the achievement still fires.
							if(Player.instance != null && Player.instance.state == Player.State.Natural) {
								Player.instance.Say(itemInfo);
							} else if(Player.instance != null && Player.instance.state == Player.State.Fly) {
								NikiLegy.instance.Say(itemInfo);
							}
							if(achHand != null) {
								achHand.ActivateHousePicAchivement();
							}
						}
					}
				}
			}
		}		
	}

	void Update () {
		if(useSelfCollision) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Box is built once, on the first frame, from position plus collider offset and size,
			// and kept from then on.
			if(borders == new Rect()) {
				BoxCollider2D myCollider = gameObject.GetComponent<BoxCollider2D>();
				Vector3 bp = gameObject.transform.position;
				Vector2 bp2 = new Vector2(bp.x,bp.y) + myCollider.offset;
				borders = new Rect(bp2,myCollider.size);
			}
			// Rect position is used as the centre: position (2,1) with size (4,2) counts the mouse
			// inside for x between 0 and 4 and y between 0 and 2, bounds excluded.
			if(mousePos.x > borders.position.x-borders.size.x*0.5f) {
				if(mousePos.x <  borders.position.x+borders.size.x*0.5f) {
					if(mousePos.y > borders.position.y-borders.size.y*0.5f) {
						if(mousePos.y < borders.position.y+borders.size.y*0.5f) {
							if(!mouseHere)
								OnMouseEnter();
						} else if(mouseHere) {
							OnMouseExit();
						}
					} else if(mouseHere) {
						OnMouseExit();
					}
				} else if(mouseHere) {
					OnMouseExit();
				}
			} else if(mouseHere){
				OnMouseExit();
			}
			// Any left release calls OnMouseUp, which ignores it unless mouseHere is set.
			if(Input.GetMouseButtonUp(0)) {
				OnMouseUp();
			}
		} 
	}
}

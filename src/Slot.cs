/*
 * Runs one inventory slot: Awake caches the name label, count label and picture children, and
 * AddItem and Clear fill or empty them. Hovering shows the name and changes the cursor. Pressing
 * hands the item to TheGame's mouse and hides the slot. Releasing over another slot while an item
 * is held tries to combine the two through MixThese. A right click, or a second touch within
 * doubleClickTime, speaks the item's description. OnMouseEnter and OnMouseExit keep the here flag
 * that gates release handling in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour {

	private	Image	itemPic;
	private	Text	itemName;
	private	Text	itemCount;

	/// <summary>
	/// True while the pointer is over this slot, so releases act only on the hovered slot.
	/// </summary>
	private bool	here;

	public	bool	hide;

	[Header("Container Settings")]
	public	Item	myItem;

	[Range( 0, 1) ]
	public	float	doubleClickTime = 0.2f;
	/// <summary>
	/// Counts down to zero after an ended touch; another ended touch while it is above zero counts
	/// as a double tap.
	/// </summary>
	private	float	doubleClickTimer;

	public	bool	firstSlot;

	void Awake() {

		// Expects children named itemName, counts and itemPic, carrying a Text, Text and Image
		// component.
		GameObject temp = transform.Find( "itemName" ).gameObject;
		if ( temp == null ) {
			Debug.Log( "itemName obj not found!" );
		} else {
			itemName = temp.GetComponent( "Text" ) as Text;
		}

		temp = transform.Find( "counts" ).gameObject;
		if ( temp == null ) {
			Debug.Log( "count not found!" );
		} else {
			itemCount = temp.GetComponent( "Text" ) as Text;
		}

		temp = transform.Find( "itemPic" ).gameObject;
		if ( temp == null ) {
			Debug.Log( "itemPicObj not found!" );
		} else {
			itemPic = temp.GetComponent( "Image" ) as Image;
		}
		
	}
	
	void OnMouseEnter() {

		if ( myItem != null ) {

			itemName.gameObject.SetActive( true );

			// Only the first slot shrinks long names: scale 1.5 is multiplied by 0.9 for each
			// letter the longest word has beyond 12. For example, a 14-letter word gives 1.5 × 0.9
			// × 0.9 = 1.215.
			if ( firstSlot && myItem.itemName.Length > 12 ) {
				
				float nameSize = 1.5f;

				int maxWordLength = 0;
				int wordLength = 0;

				for ( int i=0; i<myItem.itemName.Length; i++ ) {

					if ( myItem.itemName[i] == ' ' ) {
						if ( wordLength > maxWordLength ) {
							maxWordLength = wordLength;
						}
						wordLength = 0;
					} else {
						// The last word has no trailing space, so its length is counted and
						// compared at the final character.
						if ( i == myItem.itemName.Length-1 ) {
							wordLength++;
							if ( wordLength > maxWordLength ) {
								maxWordLength = wordLength;
							}
						} else
							wordLength++;
					}

				}

				if ( maxWordLength > 12 ) {
					int smaller = maxWordLength-12;
					for ( int i=0; i<smaller; i++ ) {
						nameSize*=0.9f;
					}
				}

				itemName.transform.localScale = new Vector3(nameSize, nameSize, nameSize);

			} else {
				itemName.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}

			TheGame tg = GameObject.Find( "TheGame" ).GetComponent<TheGame>();
			tg.SetCursor( TheGame.CursorType.HANDORSEE );

		}
		here			= true;

	}

	/// <summary>
	/// Speaks the description, or an ellipsis when it is empty. It uses the Player singleton when
	/// present, else the TextingCanvas under the first active Player-tagged object below Main.
	/// </summary>
	void MouseUpRight() {

		if ( myItem.description == null || myItem.description == string.Empty ) {
			if ( Player.instance != null ) {
				Player.instance.Say( "..." );
			} else {
				FindActiveTag( GameObject.Find( "Main" ), "Player" ).GetComponentInChildren<TextingCanvas>().Say( "..." );
			}
		} else {
			if ( Player.instance != null ) {
				Player.instance.Say( myItem.description );
			} else {
				FindActiveTag( GameObject.Find( "Main" ), "Player" ).GetComponentInChildren<TextingCanvas>().Say( myItem.description );
			}
		}

	}

	/// <summary>
	/// Depth-first search that returns root if it is active and tagged, else the first match among
	/// its children in order. Children of an inactive object are still searched.
	/// </summary>
	GameObject FindActiveTag( GameObject root, string tag ) {

		if ( root.activeSelf ) {
			if(root.tag == tag) {
				return root;
			}
		}

		GameObject found = null;
		for ( int i=0; i<root.transform.childCount; i++ ) {

			found = FindActiveTag( root.transform.GetChild( i ).gameObject, tag );
			if ( found != null ) {
				return found;
			}
		}
		return found;
	}

	void MouseUp() {

		TheGame theGame = GameObject.Find( "TheGame" ).GetComponent<TheGame>();
		// Combining needs a held item that differs from this slot's item; both are passed to
		// MixThese as ShortItems.
		if ( theGame.pickedObj != null && myItem != null && theGame.pickedObj != myItem ) {

			System.Collections.Generic.List<ShortItem> inventory = new System.Collections.Generic.List<ShortItem>();
			inventory.Add( theGame.pickedObj.ToShortItem() );
			inventory.Add( myItem.ToShortItem() );

			System.Collections.Generic.List<Item> newItems = theGame.MixThese( inventory ); 

			// A null result means the pair does not combine, so the held item is given back.
			// Otherwise every result goes to the inventory and this slot is emptied. Either way
			// the mouse is cleared afterwards.
			if ( newItems == null ) {
				theGame.GiveBackItem();
			} else {
				foreach( Item go in newItems ) {
					Inventory.instance.AddItem( go );
				}
				Clear();
			}

			theGame.RemoveItemFromMouse();

		}

		if ( myItem == null ) {
			theGame.SetCursor( TheGame.CursorType.DEFAULT );
		} else {
			theGame.SetCursor( TheGame.CursorType.HANDORSEE );
		}
	}

	void OnMouseDown() {

		if ( myItem != null ) {

			TheGame.instance.SetCursor( TheGame.CursorType.HAND );
			// Hands the item and this slot to TheGame. The inventory is locked while the item is
			// held.
			TheGame.instance.AddItemToMouse( myItem, this );

			GameObject temp = GameObject.Find( "Inventory" );
			if ( temp == null ) {
				Debug.Log( "There is no Inventory in the scene" );
			} else {
				Inventory.instance.locked = true;
			}

			ShowMe( false );

		}

	}

	void Update() {

		if ( Input.GetMouseButtonUp( 0 ) && here && myItem != null ) {
			MouseUp();
		}

		if ( Input.GetMouseButtonUp( 1 ) && here && myItem != null ) {
			// A right release while the left button is still down is ignored.
			if ( !Input.GetMouseButton(0) ) {
				MouseUpRight();
			}
		}

		if ( doubleClickTimer != 0 ) {
			doubleClickTimer -= Time.deltaTime;
			if ( doubleClickTimer < 0 ) {
				doubleClickTimer = 0;
			}
		}
		
		if ( myItem != null ) {
			foreach(Touch t in Input.touches) {
				if(t.phase==TouchPhase.Ended) {

					if ( doubleClickTimer > 0 ) {

						Vector2 pos = Camera.main.WorldToScreenPoint( gameObject.GetComponent<RectTransform>().position );
						Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;

						// Treats pos as the top-left corner: x runs from pos.x to pos.x plus
						// width, and y runs from pos.y down to pos.y minus height.
						if ( t.position.x > pos.x ) {
							if ( t.position.x < (pos.x+size.x) ) {
								if ( t.position.y < pos.y ) {
									if ( t.position.y > (pos.y-size.y) ) {
										if( Player.instance!=null ) {
											Player.instance.Say( myItem.description );
										}
										// Stops after the first touch that lands inside the slot.
										break;
									}
								}
							}
						}

					} else {
						doubleClickTimer = doubleClickTime;
					}
				
				}
			}
		}

	}

	void OnMouseExit() {

		here = false;

		// The cursor resets only when nothing is held, so a held item keeps the hand cursor.
		if ( TheGame.instance.pickedObj == null ) {
			TheGame.instance.SetCursor( TheGame.CursorType.DEFAULT );
		}

		if ( myItem != null ) {
			itemName.gameObject.SetActive( false );
		}
	}

	public void AddItem( Item item ) {

		myItem			= item;

		itemPic.sprite 			= myItem.inventoryPic;
		itemPic.gameObject.SetActive( true );

		// Shows a count such as 3x for three items and stays blank for a single one.
		if ( myItem.count > 1 ) {
			itemCount.text = myItem.count + "x";
		} else {
			itemCount.text = string.Empty;
		}

		itemName.text 			= myItem.itemName;

	}

	public void Clear() {
		myItem = null;
		
		itemPic.sprite = null;
		itemPic.gameObject.SetActive( false );
		
		itemCount.text = string.Empty;
		itemName.text = string.Empty;
		itemName.gameObject.SetActive( false );
	}
	
	public void ShowMe( bool show ) {

		// Hiding clears the count text, so showing again leaves the count blank until AddItem sets
		// it.
		if ( show ) {
			hide = false;
			itemPic.gameObject.SetActive( true );
			itemCount.gameObject.SetActive( true );
		} else {
			hide = true;
			itemPic.gameObject.SetActive( false );
			itemCount.text = string.Empty;
			itemName.gameObject.SetActive( false );
		}

	}

}

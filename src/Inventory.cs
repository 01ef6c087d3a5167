/*
 * Holds the player's items and lays them into the tagged slot objects, left to right, starting at
 * item showIndex. Adding an item merges it into an entry with the same id, ignoring case. Adding
 * with an alert and removing both open the panel through inventoryAnim and set locked for
 * showingTime. ReOrderSlots is the one refresh path: it sorts the slots, clears them, sets the
 * paging arrows and refills them. State is saved either as ShortItems in the current save or as a
 * special-save string keyed by an id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour {
    public float showingTime = 3.0f;
    public float addTime = 3.0f;

    public Animator inventoryAnim;

    public GameObject refPoint;

    public bool locked;

    public List<Item> inInventory = new List<Item>();
	public List<Slot> slots = new List<Slot>();

	public RawImage inventoryArrow;

	public Texture2D inventoryArrowOff,inventoryArrowOn;

	public AudioSource aSource;

	public GameObject toLeftButton,toRightButton;

	public int showIndex = 0;

	[HideInInspector]
	public GameObject canvas;

	public static Inventory instance;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start(){
		canvas = gameObject.transform.Find( "Canvas" ).gameObject;

		if( canvas == null ){
			Debug.Log( "There is no <color=red>canvas</color> attached." );
		}

        if (inventoryAnim == null)
        {
            GameObject temp = gameObject.transform.Find("Slots").gameObject;
            if (temp == null)
            {
                Debug.Log("Slots not found!!");
            }
            else
            {
                inventoryAnim = temp.GetComponent("Animator") as Animator;
            }
        }

		// Collects every object tagged slot, so the slots must carry that tag before Start runs.
		GameObject[] slotObjs = GameObject.FindGameObjectsWithTag( "slot" );

		foreach( GameObject temp in slotObjs ){
			Slot theSlot = temp.GetComponent( "Slot" ) as Slot;

			slots.Add( theSlot );
		}

		ReOrderSlots();
	}
	
	/// <summary>
	/// Bubble sort by world x in ascending order, so the slot order matches the screen from left to
	/// right.
	/// </summary>
	private void ShortSlotsByPos(){
		for( int i = 0; i < slots.Count; i++ ){
			for(int j = 0; j < slots.Count; j++ ){
				if( ( j + 1 ) < slots.Count ){
					if( slots[j].transform.position.x > slots[j + 1].transform.position.x ){
						Slot temp = slots[j];
						slots[j] = slots[j + 1];
						slots[j + 1] = temp;
					}
				}
			}
		}
	}

    public void AddItem(Item item)
    {
        AddItem( item,true );
    }

    /// <summary>
    /// The format is id[count] for each item with no separator; for example, two keys and five
    /// apples give key[2]apple[5]. Ids must not contain brackets.
    /// </summary>
    public void MakeSpecialSave(string saveId){
        string toSave = string.Empty;

        foreach( Item item in inInventory ){
            toSave += item.id;
            toSave += '[';
            toSave += item.count;
            toSave += ']';
        }

        TheGame.curSave.AddSpecialSave( saveId,toSave );
    }

    public void LoadSpecailSave( string saveId ){
        string load = TheGame.curSave.GetSpecialSave( saveId );
        if( load == null ){
            Debug.Log( "<color=red>No Special Save With ID: " + saveId + "</color>" );
            return;
        }

        Clear();

        string inputStr = string.Empty;
        string numStr = string.Empty;
        bool isNumTime = false;

        // Characters before [ build the id and those inside build the count. Each ] looks the id
        // up in TheGame, applies the count and adds the item without an alert. int.Parse throws if
        // the count text is not a number.
        for( int i = 0; i < load.Length; i++ ){
            if( load[i] == '[' ){
                isNumTime = true;
            }
            else if( load[i] == ']' ){
                isNumTime = false;
                Item theItem = TheGame.instance.GetItem( inputStr );
                inputStr = string.Empty;
                theItem.count = int.Parse( numStr );
                numStr = string.Empty;
                Inventory.instance.AddItem( theItem,false );
            }
            else if( isNumTime ){
                numStr += load[i];
            }
            else{
                inputStr += load[i];
            }
        }
    }

    public void AddItem(Item item, bool showAlert)
    {
        bool add = false;

        // The match ignores case. On a match the existing entry takes the count and the passed
        // item object is not kept.
        foreach( Item temp in inInventory ){
            if( temp.id.ToLower() == item.id.ToLower() ){
                temp.count += item.count;
                TheGame.ToConsole( "Felvéve: " + temp.itemName + ": " + temp.count );
                add = true;
                break;
            }
        }

        if (!add)
        {		
			// Only new entries are translated: the name and description are replaced with
			// Languange.GetText of their GetMD5 key in the current language.
			item.itemName = Languange.GetText( Languange.GetMD5( item.itemName ),Options.instance.languange );
			item.description = Languange.GetText( Languange.GetMD5( item.description ),Options.instance.languange );

			inInventory.Add (item);

			if( canvas == null ){
				canvas = gameObject.transform.Find( "Canvas" ).gameObject;

				if( canvas == null ){
					Debug.Log( "There is no Canvas child under Inventory" );
				}
			}
		}

		ReOrderSlots ();

        if (showAlert)
        {
            ShowContent();
            aSource.Play();
        }
	}

	/// <summary>
	/// Ellenôrzi hogy megvan-e a tárgy
	/// </summary>
	/// <returns><c>true</c>, ha megvan a tárgy <c>false</c> ha nem.</returns>
	/// <param name="itemID">tárgy ID</param>
	public bool HaveItem( string itemID ){
		bool have = false;
		
		have = HaveItem( itemID,1 );
				
		return have;
	}

	/// <summary>
	/// True if any entry with this id, ignoring case, holds at least howMuch; the one-argument
	/// overload asks for 1.
	/// </summary>
	public bool HaveItem( string itemID, int howMuch ){
		bool have = false;

		foreach( Item temp in inInventory ){
			if( temp.id.ToLower() == itemID.ToLower() && temp.count >= howMuch ){
				have = true;
			}
		}

		return have;
	}

	/// <summary>
	/// Megjeleníti a tartalmat
	/// </summary>
	private void ShowContent(){
        StartCoroutine(ShowContentEnum());
	}

    /// <summary>
    /// Opens the panel but does not close it; locked is true only for showingTime seconds.
    /// </summary>
    IEnumerator ShowContentEnum(){
        inventoryAnim.SetBool( "in",true );
        locked = true;
        yield return new WaitForSeconds( showingTime );
        locked = false;
    }

	/// <summary>
	/// Visszaadja a kért tárgyat, ha nincs null-t ad vissza
	/// </summary>
	/// <returns>kért tárgy</returns>
	/// <param name="itemID">kérés</param>
	public Item GetItem(string itemID){
		Item returnItem = null;

		foreach( Item temp in inInventory ){
			if( temp.id.ToLower() == itemID.ToLower() ){
				returnItem = temp;
				break;
			}
		}

		return returnItem;
	}

	/// <summary>
	/// Eltávolítja a tárgyat
	/// </summary>
	/// <param name="theItem">eltávolítandó tárgy</param>
	public void RemoveItem( ShortItem theItem ){		

		// The break after a possible Remove stops the foreach from advancing over a changed list.
		// An entry that drops to zero or below is removed. With no match nothing changes, but the
		// panel still opens.
		foreach( Item temp in inInventory ){
			if( temp.id.ToLower() == theItem.name.ToLower() ){
				temp.count -= theItem.howMuch;
				if( temp.count < 1 ){
					inInventory.Remove( temp );
				}
				break;
			}
		}

		ReOrderSlots ();
		ShowContent ();
	}

	/// <summary>
	/// Frissíti a tárgyakat a nyelvi beállítások szerint
	/// </summary>
	public void LangReset( ){
		for( int i = 0; i < inInventory.Count; i++ ){
			// Replaces each entry with a fresh item in the current language, keeping its count.
			int count = inInventory[ i ].count;
			inInventory[ i ] = TheGame.instance.GetItem( inInventory[ i ].id );
			inInventory[ i ].count = count;
		}

		ReOrderSlots();
	}

	public void ToLeftPressed(){
		if (showIndex > 0) {
			showIndex--;
			ReOrderSlots();
		} else {
			toLeftButton.SetActive( false );
		}
	}

	public void ToRightPressed(){
		if (showIndex < inInventory.Count - 2) {
			showIndex++;
			ReOrderSlots();
		} else {
			toRightButton.SetActive( false );
		}
	}

	public void ReOrderSlots(){
		ShortSlotsByPos();

		foreach( Slot temp in slots ){
			temp.Clear();
		}

		// With fewer than 10 items both arrows hide and paging resets. Otherwise, with 12 items
		// for example, the left arrow shows from showIndex 1 and the right arrow shows while
		// showIndex is at most 2.
		if( inInventory.Count < 10 ){
			toRightButton.SetActive( false );
			toLeftButton.SetActive( false );
			showIndex = 0;
		}
		else{
			if( showIndex < 1 ){
				toLeftButton.SetActive( false );
			}
			else{
				toLeftButton.SetActive( true );
			}

			if( showIndex > inInventory.Count - 10 ){
				toRightButton.SetActive( false );
			}
			else{
				toRightButton.SetActive( true );
			}
		}

		// Each item from showIndex on goes to the leftmost slot whose myItem is null. Once no slot
		// is empty, the remaining items stay unplaced.
		for( int i = showIndex; i < inInventory.Count; i++ ){
			foreach( Slot slot in slots ){
				if( slot.myItem == null ){
					slot.AddItem( inInventory[i] );
					break;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {		
	}

	public void InventoryButtonTapped(){
		// Toggles the panel and the arrow texture; the slots are refreshed only when opening.
		if(inventoryAnim.GetBool( "in" ) == true ){
			inventoryAnim.SetBool( "in",false );
			inventoryArrow.texture = inventoryArrowOff;
		}
		else {
			inventoryAnim.SetBool( "in",true );
			inventoryArrow.texture = inventoryArrowOn;
			ReOrderSlots();
		}
	}

	public void Save(){		
		// Replaces any earlier inventory save with a fresh list of ShortItems.
		TheGame.curSave.inventorySave = new InventorySave();

		TheGame.curSave.inventorySave.items = new List<ShortItem>();

		foreach( Item item in inInventory ){
			TheGame.curSave.inventorySave.items.Add( item.ToShortItem() );
		}
	}

	public void Clear()
	{
		// Empties the list only; the slots keep showing items until ReOrderSlots runs.
		inInventory.Clear();
	}
}

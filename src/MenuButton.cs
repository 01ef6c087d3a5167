/*
 * A text menu button that reports clicks by SendMessage to messageObj, passing value as the
 * argument when it is set. Hover comes from Unity mouse callbacks on its collider or, with
 * useSelfCollision, from its own box test each frame. Hovering enlarges and recolours the text,
 * plays aSource and shows enableObj. Enable(false) greys the text and turns off the collider,
 * which also stops the self test.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour {

    public GameObject messageObj;

    [Header("---SELF COLLISION---")]
    public bool useSelfCollision = false;

    public int staySize = 50;
    public Color stayColor = Color.white;

    private bool mouseHere = false;

    private Color defColor = Color.black;
    private int defSize = 45;

	public Color downColor = Color.white;

	public GameObject enableObj;

	public string message,value;

	public AudioSource aSource;

	Rect borders = new Rect();

	// Use this for initialization
	public void Start () {
		Text temp = gameObject.GetComponent<Text>();
		if( temp != null){
			defColor = temp.color;
			defSize = temp.fontSize;
		}
	}

	/// <summary>
	/// Re-reads the text's colour and size each time the object is enabled.
	/// </summary>
	void OnEnable(){
		Start();
	}

	public void Enable( bool on ){
		if( on ){
			gameObject.GetComponent<Text>().color = defColor;
			gameObject.GetComponent<Text>().fontSize = defSize;
			gameObject.GetComponent<BoxCollider2D>().enabled = true;
		}
		else{
			gameObject.GetComponent<Text>().color = new Color( 0.5f,0.5f,0.5f,0.4f );
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
	
	public void OnMouseEnter(){
		mouseHere = true;
		if( gameObject.GetComponent<Text>() != null ){			
			gameObject.GetComponent<Text>().color = stayColor;
			gameObject.GetComponent<Text>().fontSize = staySize;
		}

		if( aSource != null ){
			aSource.Play();
		}

		if( enableObj != null ){
			enableObj.SetActive( true );
		}
	}
	
	public void OnMouseExit(){
		mouseHere = false;		
		// Restoring is skipped while defColor is still black, the value it keeps when no Text was
		// found.
		if( defColor != Color.black ){
			gameObject.GetComponent<Text>().color = defColor;
			gameObject.GetComponent<Text>().fontSize = defSize;
		}				

		if( enableObj != null ){
			enableObj.SetActive( false );
		}
	}

	public void MouseUp(){
		if( mouseHere ){
			if( gameObject.GetComponent<Text>() != null ){			
				gameObject.GetComponent<Text>().color = stayColor;
				gameObject.GetComponent<Text>().fontSize = staySize;
			}
			if( value != null && value != string.Empty ){
				messageObj.SendMessage( message,value,SendMessageOptions.DontRequireReceiver );
			}
			else{
				messageObj.SendMessage( message,SendMessageOptions.DontRequireReceiver );
			}
			
			// After sending, the button returns to its idle look and hover state, as if the
			// pointer had left.
			OnMouseExit();
		}
		else{
			if( gameObject.GetComponent<Text>() ){
				gameObject.GetComponent<Text>().color = defColor;
				gameObject.GetComponent<Text>().fontSize = defSize;
			}

		}
	}

	public void OnMouseDown(){
		if( gameObject.GetComponent<Text>() != null ){			
			gameObject.GetComponent<Text>().color = downColor;
		}


	}
	
	// Update is called once per frame
	void Update () {
		if( useSelfCollision && gameObject.GetComponent<BoxCollider2D>().enabled == true ){
			Vector3 mousePos = GetComponent<RectTransform>().InverseTransformPoint( Camera.main.ScreenToWorldPoint( Input.mousePosition ) );
			
			// The box is built once, while borders is still an empty Rect, and is then cached. Its
			// position is treated as the centre, with half the size on each side.
			if( borders == new Rect() ){
				BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
				RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
				
				Vector3 v = gameObject.transform.position;
				v = rectTrans.InverseTransformPoint( v );
				Vector2 temp = new Vector2( v.x,v.y ) + box.offset;
				borders = new Rect( temp,box.size );
			}

			// All four bounds must hold to enter, and failing any one of them leaves. mouseHere
			// makes enter and exit fire once per crossing.
			if( mousePos.x > borders.position.x - borders.size.x * 0.5f ){
				if( mousePos.x < borders.position.x + borders.size.x * 0.5f ){
					if( mousePos.y > borders.position.y - borders.size.y * 0.5f ){
						if( mousePos.y < borders.position.y + borders.size.y * 0.5f ){
							if( !mouseHere ){
								OnMouseEnter();
							}
						}
						else{
							if( mouseHere ){
								OnMouseExit();
							}
						}
					}
					else{
						if( mouseHere ){
							OnMouseExit();
						}
					}
				}
				else{
					if( mouseHere ){
						OnMouseExit();
					}
				}
			}
			else{
				if( mouseHere ){
					OnMouseExit();
				}
			}
		}
		// A click counts only when released while hovered; the press needs no hover. OnMouseDown
		// sets downColor when Unity reports a press on the collider.
		if( Input.GetMouseButtonUp( 0 ) ){
			if( mouseHere ){
				MouseUp();
			}
		}
	}


}

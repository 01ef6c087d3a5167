/*
 * One saved-game entry in the load menu, with its own hover test instead of Unity mouse events.
 * Each frame it rebuilds a box from the BoxCollider2D in local space and compares the pointer
 * against it. On each crossing it changes the text size and colour. Entering also sends
 * onMouseMessage with mySave to messageObj and plays a sound. Pressing inside shows onClickColor,
 * and releasing inside loads mySave through a new GameLoader.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadGameButton : MonoBehaviour {
    [HideInInspector]
    public SavedGame mySave;
    public string onMouseMessage;
    public GameObject messageObj;

    private bool mouseHere;
    public Text myText;
    public AudioSource aSource;

    public bool debugMe = false;

	[Header("---SELF COLLISION---")]
	Rect borders = new Rect();

    public Color basicColor = Color.white;
    public int basicSize = 30;

    public Color onMouseColor = Color.blue;
    public int onMouseSize = 40;

    public Color onClickColor = Color.green;

	// Use this for initialization
	void Start () {
        // The inspector values are overwritten with the text's own size and colour, which
        // MouseExit restores.
        basicSize = myText.fontSize;
        basicColor = myText.color;
	}
	
	// Update is called once per frame
	void Update () {
		// The pointer goes from screen to world through the main camera, then into this
		// RectTransform's local space, the same space that borders uses.
		Vector3 mousePos = GetComponent<RectTransform>().InverseTransformPoint( Camera.main.ScreenToWorldPoint( Input.mousePosition ) );
		BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
		RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
		
		Vector3 v = gameObject.transform.position;
		v = rectTrans.InverseTransformPoint( v );
		// borders.position is used as the centre of the box: the tests below take half the size on
		// each side of it.
		Vector2 temp = new Vector2( v.x,v.y ) + box.offset;
		borders = new Rect( temp,box.size );
        // With debugMe set, each edge of the box is drawn in the Scene view and turns green while
        // the pointer is on its inner side, which shows which test fails.
        if (debugMe)
        {
            Vector3 leftUp = new Vector3(borders.position.x - borders.size.x * 0.5f, borders.position.y + borders.size.y * 0.5f, 0.0f);
            leftUp = rectTrans.TransformPoint(leftUp);

            Vector3 rightUp = new Vector3(borders.position.x + borders.size.x * 0.5f, borders.position.y + borders.size.y * 0.5f, 0.0f);
            rightUp = rectTrans.TransformPoint(rightUp);

            Vector3 leftDown = new Vector3(borders.position.x - borders.size.x * 0.5f, borders.position.y - borders.size.y * 0.5f, 0.0f);
            leftDown = rectTrans.TransformPoint(leftDown);

            Vector3 rightDown = new Vector3(borders.position.x + borders.size.x * 0.5f, borders.position.y - borders.size.y * 0.5f, 0.0f);
            rightDown = rectTrans.TransformPoint(rightDown);

            Color c1 = Color.red;
            Color c2 = Color.red;
            Color c3 = Color.red;
            Color c4 = Color.red;

            if (mousePos.x > borders.position.x - borders.size.x * 0.5f)
            {
                c3 = Color.green;
            }
            if (mousePos.x < borders.position.x + borders.size.x * 0.5f)
            {
                c4 = Color.green;
            }
            if (mousePos.y > borders.position.y - borders.size.y * 0.5f)
            {
                c1 = Color.green;
            }
            if (mousePos.y < borders.position.y + borders.size.y * 0.5f)
            {
                c2 = Color.green;
            }

            Debug.DrawLine(leftUp, rightUp, c1);
            Debug.DrawLine(leftDown, rightDown, c2);
            Debug.DrawLine(leftUp, leftDown, c3);
            Debug.DrawLine(rightDown, rightUp, c4);
        }

		
		// All four bounds must hold to enter, and failing any one of them leaves the box. The
		// mouseHere checks make enter and exit fire once per crossing.
		if( mousePos.x > borders.position.x - borders.size.x * 0.5f ){
			if( mousePos.x < borders.position.x + borders.size.x * 0.5f ){
				if( mousePos.y > borders.position.y - borders.size.y * 0.5f ){
					if( mousePos.y < borders.position.y + borders.size.y * 0.5f ){
						if( !mouseHere ){
							MouseEnter();
						}
					}
					else{
						if( mouseHere ){
							MouseExit();
						}
					}
				}
				else{
					if( mouseHere ){
						MouseExit();
					}
				}
			}
			else{
				if( mouseHere ){
					MouseExit();
				}
			}
		}
		else{
			if( mouseHere ){
				MouseExit();
			}
		}

		if( Input.GetMouseButtonDown(0) ){
			MouseDown();
        }
		// Down and up are read globally, so the handlers check mouseHere themselves. A release
		// outside resets the colour even when the press began inside.
		if( Input.GetMouseButtonUp(0) ){
			MouseUp();
		}
    }

    private void MouseDown()
    {
        if (mouseHere)
        {
            myText.color = onClickColor;
        }
    }

    private void MouseUp(){
        if (mouseHere)
        {
            myText.color = onMouseColor;
            GameLoader loader = new GameLoader();
            loader.LoadSave( mySave );
        }
        else
        {
            myText.color = basicColor;
        }
    }

    private void MouseEnter ()
    {
        mouseHere = true;
        myText.fontSize = onMouseSize;
        myText.color = onMouseColor;
        messageObj.SendMessage( onMouseMessage,mySave,SendMessageOptions.DontRequireReceiver );
        aSource.Play();
    }

    private void MouseExit()
    {
        mouseHere = false;
        myText.fontSize = basicSize;
        myText.color = basicColor;
    }
}

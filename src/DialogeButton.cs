/*
 * Shows one dialogue choice as wrapped text, sizes its RectTransform to fit that text, and tracks
 * the pointer against that rect on screen every frame. Hovering swaps the text between
 * defaultColor and stayColor. A left-button release while hovered asks myDialoge to show the entry
 * for targetId, then has myCanvas remove the choice buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogeButton : MonoBehaviour {
	public Text text;
	public TextingCanvas myCanvas;
	public Dialoge myDialoge;
	[HideInInspector]
	public string targetId;
	public Color defaultColor = Color.gray,stayColor = Color.white;
	
	string curText;
	bool mouseHere;	

	void Start(){
		text.color = defaultColor;		
	}

	public void SetText( string toText ){
		char[] chars = toText.ToCharArray();

		string newText = string.Empty;

		text.text = string.Empty;

		int thisLen = 0;
		int maxLen = 0;
		int lines = 1;

		// A line breaks at the first space reached after more than 40 characters, and that space
		// becomes the newline. Only lines closed by a break count toward maxLen.
		for( int i = 0; i < chars.Length; i++ ){
			if( thisLen > 40 && chars[i] == ' ' ){
				newText += '\n';
				if( thisLen > maxLen ){
					maxLen = thisLen;
				}
				thisLen = 0;
				lines++;
			}
			else{
				newText += chars[i];
				thisLen++;
			}
		}

		text.text = newText;

		if( maxLen == 0 ){
			maxLen = newText.Length;
		}

		// Example: a 30-character text never breaks, so maxLen becomes 30 and the size is 7.5 by
		// 0.4.
		GetComponent<RectTransform>().sizeDelta = new Vector2( maxLen * 0.25f,  lines * 0.4f );		
	}

	void OnMouseEnter(){
		text.color = stayColor;
	}

	void OnMouseExit(){
		text.color = defaultColor;
	}

	void OnMouseUp(){		
		myDialoge.ShowText( targetId );
		myCanvas.DestroyButtons();
	}

    void Update()
    {
        MouseDetect();
    }
    private void MouseDetect()
    {
		Vector3 pos = GetComponent<RectTransform>().position;
		Vector2 size = GetComponent<RectTransform>().sizeDelta * 0.5f;
		// The corners lie half of sizeDelta either side of the position and are projected to the
		// screen by the main camera. mouseHere makes enter and exit fire once per crossing.
		Vector3 posLB = new Vector3( pos.x - size.x, pos.y + size.y, 0.0f );
		Vector3 posRU = new Vector3( pos.x + size.x, pos.y - size.y, 0.0f );
		Vector3 LB2D = Camera.main.WorldToScreenPoint(posLB);
		Vector3 RU2D = Camera.main.WorldToScreenPoint(posRU);
		if( Input.mousePosition.x > LB2D.x &&
			Input.mousePosition.x < RU2D.x &&
			Input.mousePosition.y < LB2D.y &&
			Input.mousePosition.y > RU2D.y ){
			if( !mouseHere ){
				mouseHere = true;
				OnMouseEnter();
			}
		}
		else{
			if( mouseHere ){
				mouseHere = false;
				OnMouseExit();
			}
		}

		if( Input.GetMouseButtonUp(0) ){
			if( mouseHere ){
				OnMouseUp();
			}
		}
    }
}

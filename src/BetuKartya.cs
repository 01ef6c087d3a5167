/*
 * Drives a draggable letter card on a UI canvas. Each frame it tests the mouse against a box built
 * from the card's BoxCollider2D and tracks hovering in mouseHere. A left press while hovering
 * grabs the card and writes its letter into the shared Rajztabla.letterOnMouse. Releasing the
 * button writes '0' back, which KartyaSlot treats as the drop signal. While grabbed, the card
 * follows the cursor in canvas coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetuKartya : MonoBehaviour {

    public Text letterText;
    /// <summary>
    /// '0' serves as the "no letter" value, the same value written to rTabla.letterOnMouse on
    /// release.
    /// </summary>
    public char letter = '0';
    public bool grabbed = false;
    public bool mouseHere = false;
    public bool useSelfCollision = true;

    public Rajztabla rTabla;

    Rect borders = new Rect();

	void Start () {
        SetLetter(letter);
    }

    public void SetLetter(char toLetter) {
        letter = toLetter;
        letterText.text = letter.ToString();
    }
	
	void Update () {
        // -- Mouse collision detect
        if (useSelfCollision) {
            // The mouse is converted into the card's own local space, so the cached borders below
            // stay valid while the card is dragged around.
            Vector3 mousePos = transform.GetComponent<RectTransform>().InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            // The borders are built lazily once, while they still equal the default empty Rect,
            // and then reused.
            if (borders == new Rect()) {
                BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
                RectTransform myRect = gameObject.GetComponent<RectTransform>();
                Vector3 pos = gameObject.transform.position;
                // Converting the card's own position into its local space gives its pivot; adding
                // the collider offset gives the box centre.
                pos = myRect.InverseTransformPoint(pos);
                Vector2 newPos = new Vector2(pos.x, pos.y) + collider.offset;
                borders = new Rect(newPos, collider.size);
            }

            bool inBorders = false;
            // Rect.position is used here as the centre, with half the size on each side. The tests
            // are strict, so a cursor exactly on an edge counts as outside.
            if (mousePos.x > borders.position.x - borders.size.x * 0.5f) {
                if (mousePos.x < borders.position.x + borders.size.x * 0.5f) {
                    if (mousePos.y > borders.position.y - borders.size.y * 0.5f) {
                        if (mousePos.y < borders.position.y + borders.size.y * 0.5f) {
                            inBorders = true;
                            if (!mouseHere) {
                                OnMouseEnter();
                            }
                        }
                    }
                }
            }
            if (!inBorders && mouseHere) {
                OnMouseExit();
            }
        }
        // --!Mouse collision detect



        // -- LeftClick method

        if (Input.GetMouseButtonDown(0) && mouseHere) {
            // On the same press the letter is published to the board and the card is marked
            // grabbed.
            rTabla.letterOnMouse = letter;
        }

        if (Input.GetMouseButtonDown(0) && mouseHere) {
            grabbed = true;
        }

        if (Input.GetMouseButtonUp(0) && grabbed) {
            grabbed = false;
            // Resetting to '0' tells every KartyaSlot that this letter was just dropped.
            rTabla.letterOnMouse = '0';
        }

        if (grabbed) {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 canvPos = GetComponent<Image>().canvas.transform.InverseTransformPoint(mousePos);
            // The card sits 20 units left of and 40 above the cursor, and at z -0.1 so it draws in
            // front.
            transform.GetComponent<RectTransform>().localPosition = new Vector3(canvPos.x - 20, canvPos.y + 40, -0.1f);
        }
    }

    void OnMouseEnter() {
        mouseHere = true;
    }

    void OnMouseExit() {
        mouseHere = false;
    }
}

/*
 * Acts as a drop slot for letter cards. It watches Rajztabla.letterOnMouse and reacts only when it
 * changes to '0', meaning a card was released. The released card's position comes from
 * rTabla.GetLetterPos and is tested against a box of the given size centred on the slot. A free
 * slot claims a card dropped on it, and an occupied slot is freed when its own card is dropped
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class KartyaSlot : MonoBehaviour {

    public bool busy = false;

    public Vector2 size = new Vector2(100, 200);
    public Rajztabla rTabla;
    public char curLetter = '0';

    /// <summary>
    /// This holds the last seen letterOnMouse, so on the drop frame it still names the letter that
    /// was released.
    /// </summary>
    public char prevLetterOnMouse;

    public char letter = '0';
    public Text myText;

    void Update() {
        if (rTabla.letterOnMouse != prevLetterOnMouse) {
            if (rTabla.letterOnMouse == '0') {
                bool collision = false;
                Vector2 mousePos = rTabla.GetLetterPos(prevLetterOnMouse);
                Vector3 myPos = GetComponent<RectTransform>().localPosition;

                if (mousePos.x < myPos.x + size.x * .5f) {
                    if (mousePos.x > myPos.x - size.x * .5f) {
                        if (mousePos.y < myPos.y + size.y * .5f) {
                            if (mousePos.y > myPos.y - size.y * .5f) {
                                collision = true;
                            }
                        }
                    }
                }

                if (busy) {
                    if (!collision) {
                        // Only the card that filled this slot can free it; other cards dropped
                        // outside leave it busy.
                        if (prevLetterOnMouse == curLetter) {
                            busy = false;
                            curLetter = '0';
                            rTabla.HideLetter(letter);
                        }
                    }
                } else {
                    if (collision) {
                        busy = true;
                        curLetter = prevLetterOnMouse;
                        rTabla.ChangeLetter(letter, prevLetterOnMouse);
                    }
                }
            }
            // The value is updated after handling, so each change is processed once.
            prevLetterOnMouse = rTabla.letterOnMouse;
        }
    }

    public void SetLetter(char toLetter) {
        letter = toLetter;
        myText.text = letter.ToString();
    }
}

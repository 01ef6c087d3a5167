/*
 * Runs a text-bubble canvas. Start scales it by the main camera's orthographic size; Say shows
 * text for a length-based time that Update counts down, WriteOut shows text with no timeout, and
 * Off hides it. Both text paths first replace each #name# span with the grey key bound to that
 * HInput name, then wrap lines at the first space after more than 25 visible characters, sizing
 * the background from the widest line and the row count. CreateButtons builds one DialogeButton
 * per available choice, stacked and centered vertically, and DestroyButtons removes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextingCanvas : MonoBehaviour {

    Canvas myCanvas;
    CanvasScaler myCanvasScaler;
    public Text myText;
    public RawImage myRawImage;
    public Transform targetObj;
    public GameObject basicDialogeButton;
    [HideInInspector]
    public GameObject[] dialogeButtons;
    /// <summary>
    /// Seconds left before Update hides the text; Say sets it from the text length, WriteOut sets
    /// infinity so it never runs out, and Off sets zero.
    /// </summary>
    float timer = 0;
    public Color textColor = Color.white;

    void Start() {
        // Scale grows with camera size: at orthographic size 7 it is 1.5 times the authored scale,
        // and at 14 it is 3 times.
        Vector3 nagyitas = gameObject.GetComponent<RectTransform>().localScale * 1.5f * (Camera.main.orthographicSize / 7f);
        gameObject.GetComponent<RectTransform>().localScale = nagyitas;
        myCanvas = gameObject.GetComponent<Canvas>();
        if (myCanvas == null) {
            Debug.Log("There is no canvas");
        }
        myCanvasScaler = gameObject.GetComponent<CanvasScaler>();
        if (myCanvasScaler == null) {
            Debug.Log("There is no canvas scaler");
        }
        if (myCanvas.worldCamera == null) {
            myCanvas.worldCamera = Camera.main;
        }

        myText.color = textColor;
    }

    void Update() {
        // The countdown runs only while text is shown and a target is set; without targetObj the
        // text stays until Off or new text replaces it.
        if ((myText.text != string.Empty) && (targetObj != null)) {
            if (timer > 0) {
                timer -= Time.deltaTime;
            } else {
                if (myText.enabled) {
                    myText.text = string.Empty;
                    myText.enabled = false;
                    myRawImage.enabled = false;
                }
            }
        }
    }

    public void DestroyButtons() {
        // Needs the array that CreateButtons filled; afterwards the field is null.
        for (int i = 0; i < dialogeButtons.Length; i++) {
			Destroy(dialogeButtons[i]);
		}
		dialogeButtons = null;
	}

	/// <summary>
	/// Counts choices first to size the arrays; a choice that is not locked counts once when any
	/// of its conditions passes, with no conditions meaning once.
	/// </summary>
	public void CreateButtons(Valasz[] valaszok, Dialoge dialoge) {
        int szamlalo = 0;
        for (int i = 0; i < valaszok.Length; i++) {
            if (!valaszok[i].locked) {
                if (valaszok[i].feltetelek.Length > 0) {
                    for (int k = 0; k < valaszok[i].feltetelek.Length; k++) {
                        if (valaszok[i].feltetelek[k].ItIsOk() && !valaszok[i].locked) {
                            szamlalo++;
                            break;
                        }
                    }
                } else {
                    szamlalo++;
                }
            }
        }
        // Sized from the first pass; the second pass repeats the same tests to fill relValaszok in
        // order.
        dialogeButtons = new UnityEngine.GameObject[szamlalo];

        //releváns válaszok feltöltése
        int relevvaszokHany = 0;
        Valasz[] relValaszok = new Valasz[szamlalo];
        for (int i = 0; i < valaszok.Length; i++) {
            if (!valaszok[i].locked) {
                if (valaszok[i].feltetelek.Length > 0) {
                    for (int k = 0; k < valaszok[i].feltetelek.Length; k++) {
                        if (valaszok[i].feltetelek[k].ItIsOk()) {
                            relValaszok[relevvaszokHany] = valaszok[i];
                            relevvaszokHany++;
                            break;
                        }

                    }
                } else {
                    relValaszok[relevvaszokHany] = valaszok[i];
                    relevvaszokHany++;
                }
            }

        }
        // From here valaszok holds only the selected choices, in their original order, so its
        // indexes match dialogeButtons.
        valaszok = relValaszok;
        relValaszok = null;

        //gomnyomók létrehozása
        float buttonY = 0;
        for (int i = 0; i < valaszok.Length; i++) {
            GameObject dialogeButtonKid = GameObject.Instantiate(basicDialogeButton);
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world transform.
            dialogeButtonKid.transform.SetParent(transform, false);
            DialogeButton d = dialogeButtonKid.GetComponent<DialogeButton>();
            d.SetText(valaszok[i].text);
            d.myCanvas = this;
            d.myDialoge = dialoge;
            d.targetId = valaszok[i].targetId;
            dialogeButtons[i] = dialogeButtonKid; ;
            // Sums every button's height to center the stack afterwards.
            buttonY += dialogeButtonKid.GetComponent<RectTransform>().sizeDelta.y;
        }

        // Starts at half the total height and steps down by each button's height, so three 40-unit
        // buttons get y values of 60, 20 and -20.
        float y = buttonY * 0.5f;

        for (int i = 0; i < valaszok.Length; i++) {
            Vector3 localPos = dialogeButtons[i].GetComponent<RectTransform>().localPosition;
            localPos.y = y;
            dialogeButtons[i].GetComponent<RectTransform>().localPosition = localPos;
            y -= dialogeButtons[i].GetComponent<RectTransform>().sizeDelta.y;
        }
    }

    public void Say(string says) {
        // Null or empty input leaves the current text and timer untouched.
        if (says == null || says == string.Empty) return;

        // 0.1 seconds per character of the raw string with a 3-second floor, so 20 characters give
        // 3 s and 50 give 5 s.
        timer = says.Length * 0.1f;
        if (timer < 3) {
            timer = 3;
        }
        char[] chars = says.ToCharArray();
        says = string.Empty;
        bool input = false;
        string buttonName = string.Empty;
        // A # switches between copying characters and collecting an input name; at the closing #
        // the name is looked up with HInput, lower-cased, filtered and inserted as a grey
        // parenthesised tag. An unmatched # makes every later character go into the name, so none
        // of them is shown.
        for (int i = 0; i < chars.Length; i++) {
            if (input) {
                if (chars[i] == '#') {
                    input = false;
                    buttonName = HInput.Filter(HInput.GetKey(buttonName).ToString().ToLower());
                    says += "<color=grey>(" + buttonName + ")</color>";
                    buttonName = string.Empty;
                } else {
                    buttonName += chars[i];
                }
            }else if(chars[i] == '#'){
                input = true;
            }else{
                says += chars[i];
            }
        }
        chars = says.ToCharArray();
        says = string.Empty;

        int chr = 0;
        int max = 0;
        int row = 1;
        bool inColorText = false;
        // A space becomes a newline once a line holds more than 25 counted characters. Characters
        // from a '<' up to the next '>' are not counted, so color tags do not widen lines, and a
        // word is never split, so a line can run past 25.
        for (int i = 0; i < chars.Length; i++) {
            if (chr > 25 && chars[i] == ' ') {
                says += '\n';
                row++;
                if (chr > max)
                    max = chr;
                chr = 0;
                continue;
            }
            says += chars[i];
            if (chars[i] == '<') {
                inColorText = true;
            }else if(i != 0 && chars[i - 1] == '>') {
                inColorText = false;
            }
            if (!inColorText)
                chr++;
        }
        // The last line counts too; with no line break the width comes from the full length,
        // tags included.
        if (row > 1 && chr > max)
            max = chr;
        if (max == 0) {
            max = says.Length;
        }

        // The background takes 0.25 units per character and 0.6 per row, so a widest line of 30
        // over 2 rows gives 7.5 by 1.2.
        myRawImage.rectTransform.sizeDelta = new Vector2(max * 0.25f, row * 0.6f);
        myText.text = says;
        myText.enabled = true;
        myRawImage.enabled = true;
    }


    /// <summary>
    /// Same substitution and wrapping as Say, but without the early return, and the infinite timer
    /// keeps the text until Off or Say replaces it.
    /// </summary>
    public void WriteOut(string says) {
        timer = Mathf.Infinity;

        char[] chars = says.ToCharArray();
        says = string.Empty;
        bool input = false;
        string buttonName = string.Empty;
        for (int i = 0; i < chars.Length; i++) {
            if (input) {
                if (chars[i] == '#') {
                    input = false;
                    buttonName = HInput.Filter(HInput.GetKey(buttonName).ToString().ToLower());
                    says += "<color=grey>(" + buttonName + ")</color>";
                    buttonName = string.Empty;
                } else {
                    buttonName += chars[i];
                }
            } else if (chars[i] == '#') {
                input = true;
            } else {
                says += chars[i];
            }
        }
        chars = says.ToCharArray();
        says = string.Empty;
        int chr = 0;
        int max = 0;
        int row = 1;
        bool inColorText = false;
        for (int i = 0; i < chars.Length; i++) {
            if (chr > 25 && chars[i] == ' ') {
                says += '\n';
                row++;
                if (chr > max)
                    max = chr;
                chr = 0;
                continue;
            }
            says += chars[i];
            if (chars[i] == '<') {
                inColorText = true;
            } else if (i != 0 && chars[i - 1] == '>') {
                inColorText = false;
            }
            if (!inColorText)
                chr++;
        }
        if (row > 1 && chr > max)
            max = chr;
        if (max == 0) {
            max = says.Length;
        }

        myRawImage.rectTransform.sizeDelta = new Vector2(max * 0.25f, row * 0.6f);
        myText.text = says;
        myText.enabled = true;
        myRawImage.enabled = true;
    }

    public void Off() {
        // A zero timer and empty text leave Update nothing to count down.
        timer = 0;
        myText.text = string.Empty;
        myText.enabled = false;
        myRawImage.enabled = false;
    }
}

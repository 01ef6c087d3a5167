/*
 * Runs a painting puzzle that needs eight items. Each item applied by clicking the painting is
 * taken from the inventory and recorded as a save flag. When every flag is set, or when the player
 * activates it with the "Aktival" key, a blink transition shows the finished object and hides this
 * one. haveKeys mirrors the save flags by index in keys. The activation prompt appears in a
 * trigger zone when the player holds or has applied every item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FestmenyAjto : MonoBehaviour {
    /// <summary>
    /// These ids are matched case-insensitively against the picked item, and each one names the
    /// save flag "PicturePuzzle_" plus the id.
    /// </summary>
    public string[] keys = {"ecset", "poharVizzel", "kekfestek", "vorosfestek",
        "sargafestek", "feketefestek", "feherfestek", "dvdtok" };

    public GameObject textCanvas;

    /// <summary>
    /// Same length and order as keys; an entry is true once that item has been applied.
    /// </summary>
    public bool[] haveKeys;
    public bool activated;

    public GameObject keszObj;

    public bool mouseHere = false;

    public GameObject kellMegSayZone;

    Rect borders = new Rect();

    string origText;

    void Start() {
        // The activated state is restored from the save.
        if (TheGame.curSave.GetSpecialSave("PicturePuzzleActive") == "true") {
            activated = true;
        }

        LoadSaveSpecialSaves();
        // The prompt's starting text is kept so a translated version can be looked up from its
        // hash later.
        origText = textCanvas.GetComponentInChildren<Text>().text;
    }

    void LoadSaveSpecialSaves() {
        haveKeys = new bool[keys.Length];
        for (int x = 0; x < keys.Length; x++) {
            // A stored flag is parsed into haveKeys; a missing flag is created as false.
            if (TheGame.curSave.GetSpecialSave("PicturePuzzle_" + keys[x]) != null) {
                haveKeys[x] = bool.Parse(TheGame.curSave.GetSpecialSave("PicturePuzzle_" + keys[x]));
            }
            else {
                TheGame.curSave.AddSpecialSave("PicturePuzzle_" + keys[x], false.ToString());
            }
        }
    }

    //Mouse handle

    void OnMouseEnter() {
        mouseHere = true;
    }

    void OnMouseExit() {
        mouseHere = false;
    }

    /// <summary>
    /// MouseHandle calls this on a left release over the painting. The player must be within reach
    /// and hold a picked item.
    /// </summary>
    void OnMouseUp() {
        Debug.Log("MouseUp");
        if (Vector3.Distance(transform.position, Player.instance.transform.position) < Player.instance.reachDistance
            && TheGame.instance.pickedObj != null) {
            for (int x = 0; x < keys.Length; x++) {
                // A matching item is consumed and flagged. Only if every item is now applied does
                // the finish sequence start; otherwise the "still needs" zone is switched on.
                if (TheGame.instance.pickedObj.id.ToUpper() == keys[x].ToUpper()) {
                    ShortItem item = new ShortItem(keys[x], 1);
                    Inventory.instance.RemoveItem(item);
                    TheGame.curSave.AddSpecialSave("PicturePuzzle_" + keys[x], true.ToString());

                    haveKeys[x] = true;
                    if (!isAllItemApplied()) {
                        kellMegSayZone.SetActive(true);
                    } else {
                        ShowCanvas();
                    }

                    Debug.Log("FoundKey");
                    return;
                }
            }
            // An item that is not a puzzle key is mixed with "canvas" through TheGame.MixThese.
            Debug.Log("Keveres");
            List<ShortItem> items = new List<ShortItem>();
            items.Add(new ShortItem("canvas", 1));
            items.Add(TheGame.instance.pickedObj.ToShortItem());
            TheGame.instance.MixThese(items);
        } else if (TheGame.instance.pickedObj != null) {
            Player.instance.Say(Player.instance.cantReachText);
        }
    }

    bool isAllItemApplied() {
        bool gut = true;
        for (int x = 0; x < haveKeys.Length; x++) {
            if (!haveKeys[x]) {
                gut = false;
                break;
            }
        }

        return gut;
    }

    void MouseHandle() {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The world-space box comes from the collider's offset and size and is cached on first
        // use, with Rect.position treated as its centre.
        if (borders == new Rect()) {
            BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
            Vector3 pos = gameObject.transform.position;
            Vector2 newPos = new Vector2(pos.x, pos.y) + collider.offset;
            borders = new Rect(newPos, collider.size);
        }

        bool inBorders = false;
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

        if (Input.GetMouseButtonUp(0) && mouseHere) {
            OnMouseUp();
        }
    }

    void Update() {
        // The prompt hides whenever the player leaves the Natural state.
        if (textCanvas.activeSelf && Player.instance.state != Player.State.Natural) {
            textCanvas.SetActive(false);
        }



		if (textCanvas.activeSelf && HInput.KeyDown("Aktival")) {
            // The first activation removes every puzzle item from the inventory and saves the
            // active flag; later activations only replay the finish sequence.
            if (!activated) {
                activated = true;
                TheGame.curSave.AddSpecialSave("PicturePuzzleActive", "true");
                for (int x = 0; x < keys.Length; x++) {
                    Inventory.instance.RemoveItem(new ShortItem(keys[x], 1));
                }
                ShowCanvas();
            } else {
                ShowCanvas();
            }
        }

        MouseHandle();
    }

    void ShowCanvas() {
        StartCoroutine(ShowCanvasEnum());
    }

    /// <summary>
    /// Player control is blocked during the 3-second blink; afterwards the finished object appears,
    /// this painting deactivates and control returns.
    /// </summary>
    IEnumerator ShowCanvasEnum() {
        TheGame.playerControll = false;
        CamControll.instance.Blinks(true);
        yield return new WaitForSeconds(3f);
        CamControll.instance.Blinks(false);
        keszObj.SetActive(true);

        gameObject.SetActive(false);
        TheGame.playerControll = true;
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag == "Player") {
            // The prompt shows the key bound to "Aktival" followed by the translated text.
            if (isHaveEverything() || activated) {
                textCanvas.GetComponentInChildren<Text>().text = 
                    HInput.GetInputKey("Aktival").keyCode.ToString() + " - " +
                    Languange.GetText(Languange.GetMD5(origText), Options.instance.languange);
                textCanvas.SetActive(true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (collider.tag == "Player") {
            if (textCanvas.activeSelf) {
                textCanvas.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each key must be either still in the inventory or already applied; the loop stops at the
    /// first key that is neither.
    /// </summary>
    bool isHaveEverything() {
        bool isHeHave = true;
        for (int x = 0; x < keys.Length; x++) {
            if (!Inventory.instance.HaveItem(keys[x]) && !haveKeys[x]) {
                isHeHave = false;
                break;
            }
        }
        return isHeHave;
    }
}

/*
 * Tints the assigned TextingCanvas text with color at Start. When the player enters, it waits
 * delay seconds and shows the say text on that canvas. A one-use zone then deactivates itself so
 * it speaks only once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OtherSayZone : MonoBehaviour {
    [TextArea(1, 10)]
    public string say;
    [Range(0, 10)]
    public float delay;
    public TextingCanvas myCanvas;
    public bool oneUseOnly = true;
    public Color color = Color.white;

    void Start() {
        myCanvas.myText.color = color;
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            StartCoroutine(Delay());
        }
    }

    void PlayerEnter() {
        myCanvas.Say(say);
        if (oneUseOnly) {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Delay() {
        yield return new WaitForSeconds(delay);
        PlayerEnter();
    }
}

/*
 * Shows a line of speech after delay seconds when a tagged collider enters. For the player, the
 * player speaks it. For fakePlayer colliders, the NikiLegy instance speaks it, but only while the
 * player is in the Fly state. A one-use zone then deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class SayZone : MonoBehaviour {
    [TextArea(1, 10)]
    public string say;
    [Range(0, 100)]
    public float delay;
    public bool playerNeedFlyPotroh;
    public bool fakePlayer;
    public bool oneUseOnly = true;    

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            // With playerNeedFlyPotroh set, the player triggers this zone only while
            // Player.canHide is false.
            if (playerNeedFlyPotroh) {
                if (!Player.instance.canHide) {
                    StartCoroutine(Delay(collider.gameObject.tag));
                }
            } else {
                StartCoroutine(Delay(collider.gameObject.tag));
            }
        }

        if (fakePlayer && (collider.gameObject.tag == "fakePlayer")) {
            StartCoroutine(Delay(collider.gameObject.tag));
        }
    }

    void PlayerEnter(string tag) {
        if (tag == "Player") {
            Player.instance.Say(say);
        } else {
            if (Player.instance.state == Player.State.Fly) {
                NikiLegy.instance.Say(say);
            }
        }
        
        if (oneUseOnly) {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Delay(string tag) {
        yield return new WaitForSeconds(delay);
        PlayerEnter(tag);
    }
}

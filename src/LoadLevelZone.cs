/*
 * Starts a level change when a collider with the activator tag enters this trigger. A coroutine
 * can first take away player control, then waits out the delay, with an optional blink at its end.
 * It then freezes the player's body, saves, shows the loading screen and stores the target
 * position if one is set. Finally it loads the named level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadLevelZone : MonoBehaviour {
    [Range(0, 120)]
    public float delay;
    public string lvlName;
    public bool saveBefore;
    public bool makeBlink;
    public bool removeControll;
    public int targetPos = -1;
    public string activatorTag = "Player";

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == activatorTag) {
            StartCoroutine(ActivatedEnum());
        }
    }

    IEnumerator ActivatedEnum() {
        if (removeControll) {
            TheGame.playerControll = false;
        }
        if (makeBlink) {
            // The blink uses the last second of the delay, so the delay is raised to at least 1
            // and this raised value is kept in the field; e.g. a delay of 3 waits 2 s, blinks,
            // then waits 1 s.
            if (delay < 1) {
                delay = 1;
            } 
            yield return new WaitForSeconds(delay - 1);
            CamControll.instance.Blinks(true);
            yield return new WaitForSeconds(1f);
            CamControll.instance.InstantBlinks(false);
        } else {
            yield return new WaitForSeconds(delay);
        }

        if (saveBefore) {
            TheGame.SaveAll();
        }
        Player.instance.GetComponent<Rigidbody2D>().isKinematic = true;
        TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);
        TheGame.SaveAll();
        Camera.main.GetComponent<CamControll>().LoadingScreen(true);
        if (targetPos != -1) {
            Player.instance.Save(targetPos);
        }
        StartCoroutine(TheGame.LoadLevelEnum(lvlName, 1));
    }
}

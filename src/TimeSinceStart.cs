/*
 * Shows the time since the application started as clock text, refreshed once a second by a
 * coroutine. The static show flag outlives this object, so a new instance restarts the clock in
 * Start if it was enabled before, and Enable and Disable switch both the flag and the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeSinceStart : MonoBehaviour {
    public static TimeSinceStart instance = null;
    public static bool show;

    public Text thisText;
    Coroutine routine;

    void Start() {
        instance = this;
        if (show) {
            Enable();
        } else {
            thisText.text = string.Empty;
        }
    }

    IEnumerator UpdateRoutine() {
        while (true) {
            string time = string.Empty;
            int sec = Mathf.FloorToInt(Time.realtimeSinceStartup);
            // Fields are not zero-padded: 3725 seconds shows as 1:2:5, 75 as 1:15, and 42 as 42.
            if (sec > 59) {
                int min = Mathf.FloorToInt(sec / 60f);
                sec -= min * 60;
                if (min > 59) {
                    int hour = Mathf.FloorToInt(min / 60f);
                    min -= hour * 60;
                    time = hour + ":" + min + ":" + sec;
                } else {
                    time = min + ":" + sec;
                }
            } else {
                time += sec;
            }
            thisText.text = time;
            yield return new WaitForSeconds(1);
        }
    }

    public void Enable() {
        // Stopping the old routine first means calling Enable again never leaves two loops writing
        // the text.
        if (routine != null)
            StopCoroutine(routine);
        show = true;
        routine = StartCoroutine(UpdateRoutine());
    }

    public void Disable() {
        show = false;
        if (routine != null) {
            StopCoroutine(routine);
        }
        thisText.text = string.Empty;
    }
}

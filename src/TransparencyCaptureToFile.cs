/*
 * Pressing C waits until the current frame has finished rendering, then saves a screenshot with
 * transparency to capture.png through zzTransparencyCapture.
 */
using UnityEngine;
using System.Collections;

public class TransparencyCaptureToFile : MonoBehaviour {
    public IEnumerator capture() {
        yield return new WaitForEndOfFrame();
        zzTransparencyCapture.captureScreenshot("capture.png");
    }
    public void Update() {
        if (Input.GetKeyDown(KeyCode.C)) {
            StartCoroutine(capture());
        }
    }
}

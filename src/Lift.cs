/*
 * Runs lift doors: Open sets the animator's "open" flag and starts a countdown, and Close clears
 * it after closeTimer seconds. Each plays its own sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lift : MonoBehaviour {
    public Animator myAnim;

    public AudioSource ajtoNyilikHang;
    public AudioSource ajtoCsukodikHang;

    float closeTime = 0.0f;
    public float closeTimer = 5f;

    void Update() {
        // closeTime equal to closeTimer means closed and idle. Close sets it back to that value,
        // so the timer stops until Open resets it to 0.
        if (closeTime != closeTimer) {
            closeTime += Time.deltaTime;
            if (closeTime > closeTimer) {
                Close();
            }
        }
    }

    void Open() {
        myAnim.SetBool("open", true);
        ajtoNyilikHang.Play();
        closeTime = 0.0f;
    }

    void Close() {
        myAnim.SetBool("open", false);
        ajtoCsukodikHang.Play();
        closeTime = closeTimer;
    }
}

/*
 * Drives this object's Animator from outside calls: Start passes the duration float, FadeAway and
 * ColorChange fire triggers, and Disable deactivates the whole object.
 */
using UnityEngine;

public class GhostMom : MonoBehaviour {

    public float duration = 1f;
    public ParticleSystem pSystem;
    Animator myAnim = null;
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Animator>().SetFloat("duration", duration);
        myAnim = gameObject.GetComponent<Animator>();
    }

    public void FadeAway()
    {
        gameObject.GetComponent<Animator>().SetTrigger("trigger");
    }

    public void Disable() {
        gameObject.SetActive(false);
    }

    public void ColorChange() {
        // Uses the Animator cached in Start, so Start must have run before this is called.
        myAnim.SetTrigger("colorChange");
    }
}

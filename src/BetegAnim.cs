/*
 * Fires two Animator triggers at random moments, each at about its public rate per second, and
 * turns itself off when the object has no enabled Animator.
 */
using UnityEngine;

public class BetegAnim : MonoBehaviour {
    public float chanceToPislog = 0.1f;
    public float chanceToSzetnez = 0.5f;
    Animator myAnim;
	// Use this for initialization
	void Start () {
        myAnim = gameObject.GetComponent<Animator>();
        if (myAnim == null || !myAnim.enabled)
            enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        // Chance times frame time keeps the rate independent of frame rate, so 0.1 gives roughly
        // one trigger every ten seconds.
        if(Random.value < chanceToPislog * Time.deltaTime) {
            myAnim.SetTrigger("pislog");
        }
        if (Random.value < chanceToSzetnez * Time.deltaTime)
        {
            myAnim.SetTrigger("szetnez");
        }
    }
}

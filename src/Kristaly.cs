/*
 * Sets a crystal's animation speed and damages the player by 5 on contact. A "fakePlayer" touching
 * it, by collision or trigger, makes NikiLegy explode.
 */
using UnityEngine;

public class Kristaly : MonoBehaviour {

    Animator myAnim;
    public float speed = 1f;

    void Start() {
        myAnim = gameObject.GetComponent<Animator>();
        myAnim.SetFloat("speed", speed);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.tag == "Player") {
            Player.instance.AddDamage(5);
        } else if (collision.collider.tag == "fakePlayer") {
            NikiLegy.instance.Explode();
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag == "fakePlayer") {
            NikiLegy.instance.Explode();
        }
    }
}

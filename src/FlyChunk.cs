/*
 * A flying chunk stays kinematic until PhysicsOn launches it. It bursts into particles on hitting
 * the player, a "blocker" or the ground, and its object is destroyed two seconds later.
 */
using UnityEngine;

public class FlyChunk : MonoBehaviour {

    public ParticleSystem slashParticle;
    public ParticleSystem chunkParticles;

    public Rigidbody2D rbody;
    public PolygonCollider2D pcollider;

    public GameObject potroh;

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.tag == "Player" || collision.collider.tag == "blocker" || collision.collider.tag == "talaj") {
            Explode();
        }
    }

    public void PhysicsOn() {
        rbody.isKinematic = false;
        pcollider.enabled = true;
        // The launch impulse throws it left and upward.
        rbody.AddForce(new Vector2(-30f, 15f), ForceMode2D.Impulse);
    }

    void Explode() {
        potroh.SetActive(false);
        slashParticle.Emit(1000);
        chunkParticles.Emit(10);

        // The two-second delay gives the particles time to play before the object is removed.
        Destroy(gameObject, 2f);
    }

    public void Slash() {
        slashParticle.Emit(100);
    }
}

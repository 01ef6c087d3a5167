/*
 * Drives an object to the right each frame until the player touches its trigger. It then stops,
 * plays a crush animation and sound, and spawns a ragdoll at the player's pose. The ragdoll is
 * knocked away and removed after 4.2 seconds.
 */
using UnityEngine;

public class KocsiEmlek : MonoBehaviour {
    public GameObject playerGhostPrefab;
    public Animator body;
    public AudioSource sound;
    public AudioClip crashSound;

    public float speed = 10;
    string state = "run";

    void Start()
    {
        // Start shifts the object 50 units left, so it begins off to the side and drives in.
        gameObject.transform.Translate(new Vector3(-50,0,0));
    }

    void Update()
    {
        // Only "run" moves the object; once PlayerHit sets "crush", Update does nothing.
        switch (state)
        {
            case "run":
                Drive();
                break;
        }
    }

    void Drive()
    {
        // speed is in units per second, so 10 moves 10 units each second at any frame rate.
        gameObject.transform.Translate(new Vector3(speed, 0, 0)*Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            PlayerHit();
        }
    }

    public Vector2 hitPower = new Vector2(20, 5.0f);

    void PlayerHit()
    {
        // The EdgeCollider2D is disabled and the state changed before the ragdoll is spawned, so
        // the object stops moving.
        gameObject.GetComponent<EdgeCollider2D>().enabled = false;
        state = "crush";
        body.SetTrigger("crush");
        GameObject ragDoll = Instantiate(playerGhostPrefab);
        ragDoll.transform.position = Player.instance.transform.position;
        ragDoll.transform.rotation = Player.instance.transform.rotation;
        // hitPower is applied as one impulse to the ragdoll's main body; the default (20, 5)
        // throws it right and slightly up.
        ragDoll.GetComponent<RagDoll>().mainBody.GetComponent<Rigidbody2D>().AddForce(hitPower, ForceMode2D.Impulse);
        Destroy(ragDoll,4.2f);

        sound.clip = crashSound;
        sound.Play();
        sound.loop = false;
    }
}

/*
 * Fades an audio source in while the player is inside the trigger and out after they leave, up to
 * the volume set in the scene. Start records that volume and mutes the source. Update moves the
 * volume by the fade rate each frame and stops playback once it reaches zero.
 */
using UnityEngine;

public class SoundZone : MonoBehaviour {
    public AudioSource aSource;
    [Range(0, 60)]
    public float fade = 3f;
    private float maxVolume;
    private bool playerHere = false;

    void Start() {
        maxVolume = aSource.volume;
        aSource.volume = 0;
        // Turns fade from seconds into volume per second; e.g. fade 3 becomes about 0.333 per
        // second, so a max volume of 0.6 is reached in 1.8 s.
        fade = 1.0f / fade;
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag == "Player") {
            playerHere = true;
            aSource.Play();
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (collider.tag == "Player") {
            playerHere = false;
        }
    }

    void Update() {
        if (playerHere) {
            if (aSource.volume != maxVolume) {
                aSource.volume += Time.deltaTime * fade;
                if (aSource.volume > maxVolume) {
                    aSource.volume = maxVolume;
                }
            }
        } else {
            if (aSource.volume != 0) {
                aSource.volume -= Time.deltaTime * fade;
                if (aSource.volume < 0) {
                    aSource.volume = 0;
                }
            } else {
                if (aSource.isPlaying) {
                    aSource.Stop();
                }
            }
        }
    }
}

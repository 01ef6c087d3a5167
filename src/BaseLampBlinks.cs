/*
 * Makes a lamp flicker at random: on a blink its sprite gets a random alpha, the light's intensity
 * follows that alpha scaled by maxLightIntensity, and a rising or falling sound plays.
 */
using UnityEngine;

public class BaseLampBlinks : MonoBehaviour {
    public Light lamp;
    public SpriteRenderer sprite;
    [Range(0, 8)]
    public float maxLightIntensity = 2;

    [Range(0, 100)]
    public float blinkChance = .5f;

    float lastIntensity = 1;

    public AudioSource neonUpSource;
    public AudioSource neonDownSource;


	void Update () {
        BlinkProbe();
	}


    void BlinkProbe() {
        // Scaling by deltaTime makes blinkChance a rate per second: 0.5 at 60 fps gives about
        // 0.008 per frame, so roughly one blink every two seconds.
        if (Random.value < blinkChance * Time.deltaTime) {
            Color col = sprite.color;
            col.a = Random.value;
            sprite.color = col;
            lastIntensity = lamp.intensity;
            lamp.intensity = col.a * maxLightIntensity;

            if (lastIntensity < lamp.intensity) {
                neonUpSource.Play();
            } else {
                neonDownSource.Play();
            }
        }
    }
}

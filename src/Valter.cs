/*
 * Plays idle animation triggers at random. Each Update checks five independent per-minute rates,
 * so more than one trigger can fire in the same frame.
 */
using UnityEngine;

public class Valter : MonoBehaviour {
    public Animator myAnim;

    public float blinksPerMin = 3;
    public float seeSidePerMin = 4;
    public float seeUpPerMin = 4;
    public float stepBackPerMin = 4;
    public float fejvakarasPerMin = 4;
    
    void Update () {
        TryBlinks();

        TrySeeSide();
        TrySeeUp();
        TryFejvakaras();
        TryStepBack();
	}

    void TrySeeUp()
    {
        // Turns a per-minute rate into a per-frame chance: 4 per minute at 60 fps gives 4/60 ×
        // 1/60 ≈ 0.0011 per frame, about four times a minute on average.
        float chance = seeUpPerMin / 60f * Time.deltaTime;
        if (Random.value < chance)
        {
            myAnim.SetTrigger("seeUp");
        }
    }

    void TryStepBack()
    {
        float chance = stepBackPerMin / 60f * Time.deltaTime;
        if (Random.value < chance)
        {
            myAnim.SetTrigger("stepBack");
        }
    }

    void TryFejvakaras()
    {
        float chance = fejvakarasPerMin / 60f * Time.deltaTime;
        if (Random.value < chance)
        {
            myAnim.SetTrigger("fejvakaras");
        }
    }

    void TrySeeSide()
    {
        float chance = seeSidePerMin / 60f * Time.deltaTime;
        if (Random.value < chance)
        {
            myAnim.SetTrigger("seeSide");
        }
    }

    void TryBlinks()
    {
        // With the default of 3 per minute the enemy blinks on average once every 20 seconds.
        float chance = blinksPerMin / 60f * Time.deltaTime;
        if (Random.value < chance)
        {
            myAnim.SetTrigger("blinks");
        }
    }
}

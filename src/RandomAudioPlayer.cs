/*
 * Plays a sound at random moments, starting it only when it is not already playing.
 */
using UnityEngine;

public class RandomAudioPlayer : MonoBehaviour
{

    public AudioSource myAudio;
    public float chanceToPlay = 0.1f;
    
    // Update is called once per frame
    void Update()
    {
        if (myAudio != null)
        {
            // The chance is per second scaled by frame time; 0.1 gives about one start every 10
            // seconds whatever the frame rate.
            if (Random.value < chanceToPlay * Time.deltaTime)
            {
                if (!myAudio.isPlaying)
                {

                    myAudio.Play();
                }
            }
        }
    }
}

/*
 * Plays the jump sound when the Jump input goes down while Player.instance reports grounded,
 * skipping it when no source is set or when it is already playing.
 */
using UnityEngine;

public class MarioPlayer : MonoBehaviour {

    public AudioSource marioJumpSound;
    // Update is called once per frame
    void Update()
    {
        if (HInput.KeyDown("Jump")) {
            if (Player.instance.grounded)
            {
                if (marioJumpSound != null)
                {
                    if (!marioJumpSound.isPlaying)
                    {
                        marioJumpSound.Play();
                    }
                }
            }
        } 
    }

}

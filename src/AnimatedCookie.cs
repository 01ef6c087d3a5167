using UnityEngine;
using System.Collections;

/// <summary>
/// Cycles a light's cookie texture through the frames at a fixed rate.
/// </summary>
public class AnimatedCookie : MonoBehaviour {

    // Public Accessable Variables
    public Texture2D[] frames;			// This array holds all the frames of the animation
    public float frameRate = 24;		// This is the framerate that will be played back (frames per second)
    public int startFrame = 0;			// This is the frame we will start playback on

    // Private References
    private float frameTime;			// This is the seconds between each frame
    private Light lamp;					// This is a reference to the light whose cookie is animated
    private int curFrame = 0;			// This variable tracks the current frame in the animation

    // Start - Runs at the beginning of the game
    void Start () {
        // Log a message if the frame array is missing
        if (frames == null)
            Debug.Log("<b>frames</b> is null!!");

        // Make sure the starting frame is within our frame array
        if (startFrame < 0 || startFrame >= frames.Length) {
            // If it's not, then reset it to the first frame
            startFrame = 0;
        }
        // Set the current frame to the beginning one
        curFrame = startFrame;

        // Set the seconds per frame based on the framerate
        frameTime = 1f / frameRate;

        // Get a reference to our light
        lamp = gameObject.GetComponent("Light") as Light;

        // This is the main loop that handles the animation
        StartCoroutine(ChangeFrames());
    }

    // Main Loop
    IEnumerator  ChangeFrames () {
        // Loops for the life of the component; it stops only when the coroutine's owner is
        // disabled or destroyed.
        while (true) {
            // Set the current cookie to the current frame
            lamp.cookie = frames[curFrame];
            // Pause our script for a certain number of seconds based on framerate
            yield return new WaitForSeconds (frameTime);

            curFrame++;										// Advance to the next frame
            if (curFrame >= frames.Length) {			// If we're at the end of the animation, then reset to the first frame
                curFrame = 0;
            }
        }
    }
}

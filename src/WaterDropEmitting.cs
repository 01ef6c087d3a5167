using UnityEngine;

public class WaterDropEmitting : MonoBehaviour
{
    ParticleSystem pSystem;
    AudioSource aSource;
    bool lastPlaying;
    public GameObject obj;

    // Start is called before the first frame update
    void Start()
    {
        pSystem = gameObject.GetComponent<ParticleSystem>();
        aSource = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Plays the sound only on the frame the particle system switches from stopped to playing,
        // not every frame while it plays.
        if (pSystem.isPlaying && (!lastPlaying))
            aSource.Play();

        lastPlaying = pSystem.isPlaying;
    }
}

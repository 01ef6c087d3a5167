/*
 * At random moments, shakes the camera and puffs dust from the configured emitters.
 */
using UnityEngine;

public class RengesGen : MonoBehaviour {

    public GameObject[] particles;
     public float rengPerSec = 0.4f;

    // Update is called once per frame
    void Update () {
        // The chance is scaled by frame time, which gives about rengPerSec tremors per second; at
        // 0.4 that is roughly one every 2.5 s.
        if (Random.value < rengPerSec * Time.deltaTime)
        {
            CamControll.instance.CameraShake(0.2f, Random.value * 2);
            Particles();
        }
    }

    void Particles()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            if (Random.value < 0.3f)
            {
                particles[i].transform.Find("dustParticle_parts").GetComponent<ParticleSystem>().Emit(20);
                particles[i].transform.Find("dustParticle_smoke").GetComponent<ParticleSystem>().Emit(20);
            }
        }
    }
}

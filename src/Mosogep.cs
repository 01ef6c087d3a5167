/*
 * Starts a washing machine's animation and sound at the same random phase, so several machines are
 * not in sync. A missing Animator or AudioSource is logged instead.
 */
using UnityEngine;

public class Mosogep : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Animator anim = gameObject.GetComponent<Animator>();
        AudioSource aSource = gameObject.GetComponent<AudioSource>();
        if (aSource == null || anim == null) {
            Debug.Log("<color=orange>A mosógépnek :" + gameObject.name + " hiányzik egy componense!!</color>");
        } else {
            float randTime = Random.value;
            anim.SetFloat("offset", randTime);
            // The audio starts the same fraction of the way through its clip as the animation
            // offset.
            aSource.time = randTime * aSource.clip.length;
            aSource.Play();

        }
	}
}

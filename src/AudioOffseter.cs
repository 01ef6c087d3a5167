/*
 * Starts the AudioSource's clip at a random point in its length.
 */
using UnityEngine;

public class AudioOffseter : MonoBehaviour {
	
	void Start () {	
		AudioSource a = gameObject.GetComponent<AudioSource>();
		a.time = a.clip.length * Random.value;
	}
}

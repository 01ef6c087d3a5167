/*
 * Plays this object's AudioSource at random, but only while the player is farther away than
 * minDistance. Without an AudioSource the component disables itself in Start, so Update never
 * runs.
 */
using UnityEngine;

public class RandomKohog : MonoBehaviour {
    AudioSource myAudio;
    public float chanceToKohog = 0.05f;
    public float minDistance = 10;


	void Start () {
        myAudio = gameObject.GetComponent<AudioSource>();
        if (myAudio == null)
        {
            Debug.Log("<color=orange>Random köhögnek, nincs saját audioSource-ja</color>");
            enabled = false;
        }
    }
	

	void Update () {
		if(Player.instance != null) { 
            if (Vector3.Distance(Player.instance.transform.position, gameObject.transform.position) > minDistance)
            {
                // chanceToKohog is per second: 0.05 gives on average one play every 20 seconds
                // while the player is far enough away.
                if (Random.value < chanceToKohog * Time.deltaTime)
                {
                    myAudio.Play();
                }
            }
        }
	}
}

/*
 * On player contact, stops the particles, shows obj, disables the collider so it cannot fire
 * again, and deactivates itself after delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Emlekdarabka : MonoBehaviour {
	public GameObject obj;
	public ParticleSystem particles;
	public BoxCollider2D myCollider;
	public float delay = 5f; 
	
	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.tag == "Player") {
			StartCoroutine(PlayerHere());
		}
	}
	
	IEnumerator PlayerHere() {
		particles.Stop();
		if (obj != null) {
			obj.SetActive(true);
		}
		myCollider.enabled = false;
		yield return new WaitForSeconds(delay);
		gameObject.SetActive(false);
	}
}

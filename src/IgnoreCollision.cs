/*
 * Turns off physics contacts between thisCollider, or this object's own collider when unassigned,
 * and each listed collider.
 */
using UnityEngine;

public class IgnoreCollision : MonoBehaviour {
	public Collider2D thisCollider;
	public Collider2D[] otherColliders;

	void Start () {	
		if(thisCollider == null) {
			thisCollider = gameObject.GetComponent<Collider2D>();
		}
		for (int i=0; i < otherColliders.Length; i++) {
			Physics2D.IgnoreCollision(thisCollider,otherColliders[i]);
		}
	}
}

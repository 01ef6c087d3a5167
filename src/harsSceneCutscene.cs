/*
 * Releasing L flips the animator's "on" bool.
 */
using UnityEngine;

public class harsSceneCutscene : MonoBehaviour {
	public Animator animator;
	
	void Update () {
		if (Input.GetKeyUp(KeyCode.L)) {
			if(animator.GetBool("on")){
				animator.SetBool("on", false);
			} else {
				animator.SetBool("on", true);
			}
		}
	}
}

/*
 * Sets the animator's "offset" float on each enable, either the fixed offset or a random value
 * between 0 and offset, so copies fall out of step.
 */
using UnityEngine;

public class AnimationOffsetter : MonoBehaviour {

	[Range(0f,1f)]
	public float offset;
	public bool randomOffset;
	public Animator anim;
	
	void Start () {	
		if(anim == null) {
			anim = gameObject.GetComponent<Animator>();
		}
		// The first OnEnable runs before Start, when anim may still be unset.
		OnEnable();
	}
	
	void OnEnable() {
		if(anim != null) {
			if(randomOffset) {
				float rndOffset = Random.value * offset;
				anim.SetFloat("offset",rndOffset);
			} else {
				anim.SetFloat("offset",offset);
			}
		}
	}
}

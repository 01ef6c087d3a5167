/*
 * Starts a looping grass animation at a phase derived from its x position, so neighbouring tufts
 * sway out of step, and scales each tuft randomly.
 */
using UnityEngine;

public class GrassAnimOffseter : MonoBehaviour {
    public string clipName;

    [Range(0f, 0.5f)]
    public float randomSize;

	// Use this for initialization
	void Start () {
        Animator anim = gameObject.GetComponent("Animator") as Animator;

        // For example, x = -23 gives -2.3, which becomes 2.3 and then 0.3 as the normalized start
        // time.
        float tmp = gameObject.transform.position.x * 0.1f;
        if (tmp < 0f) {
            tmp *= -1;
        }
        tmp %= 1f;
        anim.Play(clipName, 0, tmp);

        // d lies between 1 - randomSize/2 and 1 + randomSize/2; with randomSize 0.4 that is 0.8 to
        // 1.2.
        float d = 1 + (Random.value * randomSize - randomSize * 0.5f);
        gameObject.transform.localScale = new Vector3(d, d, 1);
    }
}

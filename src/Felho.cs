/*
 * On start it gives each cloud a random animation offset and a random uniform scale between 0.5
 * and 1.5.
 */
using UnityEngine;

public class Felho : MonoBehaviour {

	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Animator>().SetFloat("offset", Random.value);
        gameObject.GetComponent<RectTransform>().localScale = Vector3.one * (Random.value + 0.5f);
    }
}

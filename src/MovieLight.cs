/*
 * Imitates TV flicker by giving an attached Light a random colour at random intervals, for as long
 * as the object runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovieLight : MonoBehaviour {
    Light myLight;

    void Start() {
        myLight = gameObject.GetComponent<Light>();
        if (myLight != null) {
            StartCoroutine(TVEmulator());
        }
    }

    IEnumerator TVEmulator() {
        while (true) {
            Color nextColor = new Color(Random.value, Random.value, Random.value);
            myLight.color = nextColor;
            // Each colour holds for a random time between 0 and 2 seconds.
            yield return new WaitForSeconds(Random.value * 2f);
        }
    }
}

/*
 * An empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class DemoScene : MonoBehaviour {
	void Start () {

    }
	

	void Update () {
		
	}
}

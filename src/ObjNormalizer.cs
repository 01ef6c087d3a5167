/*
 * While orientation is on, checks the world x scale every frame and flips the local x scale when
 * it is negative, so a mirrored parent does not mirror this object.
 */
using UnityEngine;

public class ObjNormalizer : MonoBehaviour {
	public bool orientation = true;
	public bool rotation = true;
	
	// Update is called once per frame
	void Update () {
		if(orientation)KeepCanvasNormal();
	}

	public void KeepCanvasNormal(){
		if (gameObject.transform.lossyScale.x < 0) {
			Vector3 v = gameObject.transform.localScale;
			v.x *= -1;
			gameObject.transform.localScale = v;
		}
	}
}

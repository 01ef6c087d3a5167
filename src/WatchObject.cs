/*
 * Keeps this UI element at distance from its starting anchored position, pointing toward the
 * followed element's anchored position; when both coincide the normalized offset is zero and it
 * rests at the start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WatchObject : MonoBehaviour {

    public GameObject objToFollow;
    public float distance;
    public Vector2 origPos;

	// Use this for initialization
	void Start () {
        origPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
        Debug.Log(origPos);
	}
	
	// Update is called once per frame
	void Update () {
        Vector2 delta = objToFollow.GetComponent<RectTransform>().anchoredPosition - origPos;
        delta.Normalize();
        delta *= distance;
        gameObject.GetComponent<RectTransform>().anchoredPosition = origPos + delta;
	}
}

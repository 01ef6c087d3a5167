/*
 * Gives this object's canvas the main camera when none is set, in edit mode as well because of
 * ExecuteInEditMode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SetMainCameraForCanvas : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Canvas c = gameObject.GetComponent<Canvas>();
        if (c.worldCamera == null)
            c.worldCamera = Camera.main;
    }
}

/*
 * Keeps this object at a fixed offset in the followed object's local space, so it follows that
 * object's movement, rotation and scale.
 */
using UnityEngine;

public class ObjFollower : MonoBehaviour {

    public GameObject objToFollow;

    Vector3 startDif;

    // Use this for initialization
    void Start()
    {        
        if (objToFollow == null)
        {
            Debug.Log("<color=orange><b>Nics obj beállítva az obj followernek.</b></color>");
        }
        // The offset is stored in objToFollow's local space; Update turns it back into world space
        // every frame.
        startDif = objToFollow.transform.InverseTransformPoint(gameObject.transform.position);

    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = objToFollow.transform.TransformPoint(startDif);
    }
}

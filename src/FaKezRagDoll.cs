/*
 * Makes a ragdoll arm come apart when it first hits an object tagged "talaj": its hinge joints are
 * disabled and a sound plays. Every listed part then fades out, and the object deactivates once
 * all of them are fully transparent.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaKezRagDoll : MonoBehaviour {
    public List<Transform> tags = new List<Transform>();

    public AudioSource myAudio;

    bool hitted = false;

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.tag == "talaj") {
            // The hitted flag makes the sound and the hinge release happen only once.
            if (!hitted) {
                hitted = true;
                myAudio.Play();

                foreach (Transform obj in tags) {
                    HingeJoint2D hinge = obj.GetComponent<HingeJoint2D>();
                    if (hinge != null) {
                        hinge.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true once the sprite is already at zero alpha. Otherwise it lowers alpha by 0.2 per
    /// second and returns false, so a fully opaque part fades in 5 seconds.
    /// </summary>
    bool DecraseVisibility(Transform objTrans) {
        Color mColor = objTrans.GetComponent<SpriteRenderer>().color;

        if (mColor.a <= 0.0f) {
            return true;
        }

        mColor.a -= Time.deltaTime * 0.2f;

        if (mColor.a < 0.0f) {
            mColor.a = 0.0f;
        }

        objTrans.GetComponent<SpriteRenderer>().color = mColor;
        return false;
    }

    void Update() {
        if (hitted) {
            // sync stays true only when every part reported it was already invisible this frame.
            bool sync = true;

            foreach (Transform trans in tags) {
                if (!DecraseVisibility(trans)) {
                    sync = false;
                }
            }

            if (sync) {
                gameObject.SetActive(false);
            }
        }
    }
}

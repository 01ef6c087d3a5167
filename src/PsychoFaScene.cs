/*
 * Runs a one-off cutscene on Start with player control off. The psycho runs to (30, 0); after 2 s
 * the camera shakes and a ragdoll is activated and pushed away; 5 s later control returns and the
 * psycho is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PsychoFaScene : MonoBehaviour {

    public FaKez faKez;
    public PsychoFater psycho;
    public GameObject faKezRagdoll;

    private void Start()
    {
        StartCoroutine (Animation());
    }

    IEnumerator Animation () {
        TheGame.playerControll = false;

        psycho.gameObject.SetActive(true);

        psycho.RunTo(new Vector2(30, 0));

        yield return new WaitForSeconds(2);

        CamControll.instance.CameraShake(0.1f, 3, 0);

        faKezRagdoll.SetActive(true);
        ApplyRagdoll (faKezRagdoll.transform);

        yield return new WaitForSeconds(5);

        TheGame.playerControll = true;
        psycho.gameObject.SetActive(false);
    }

    /// <summary>
    /// Walks the whole hierarchy depth first, giving each part that has a Rigidbody2D an x impulse
    /// of -5 and making each part that has a collider ignore the player's collider.
    /// </summary>
    void ApplyRagdoll (Transform root)
    {
        Rigidbody2D rigidbody = root.gameObject.GetComponent<Rigidbody2D> ();
        if (rigidbody != null) {
            rigidbody.AddForce (new Vector2 (-5, 0), ForceMode2D.Impulse);
        }

        Collider2D collider = root.gameObject.GetComponent<Collider2D> ();
        if (collider != null) {
            Physics2D.IgnoreCollision(collider, Player.instance.GetComponent<Collider2D>());
        }

        for (int i = 0; i < root.childCount; i++) {
            ApplyRagdoll (root.GetChild (i));
        }
    }
}

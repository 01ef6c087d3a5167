/*
 * Each kick shakes the table, nudges the bottle left and plays a knock; on the third kick the
 * bottle's rigidbody turns dynamic and gets a downward impulse.
 */
using UnityEngine;

public class FaAsztal : MonoBehaviour {

    public ObjectShaker shaker;

    public Rigidbody2D bottleRigid;

    public AudioSource koppanHang;

    int kickCount = 3;

    public void Kicked() {
        shaker.Shake();
        kickCount--;

        bottleRigid.gameObject.transform.Translate(new Vector3(-0.2f, 0, 0));

        koppanHang.Play();

        // kickCount starts at 3, so the bottle falls on the third kick and on every kick after it.
        if (kickCount < 1) {
            bottleRigid.isKinematic = false;
            bottleRigid.AddForceAtPosition(new Vector2(0, -0.5f), new Vector2(0.5f, 0.5f), ForceMode2D.Impulse);
        }
    }
}

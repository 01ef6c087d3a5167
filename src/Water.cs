/*
 * Spawns a splash at the water surface when the player, a ragdoll, or an untagged body after the
 * player's death enters. While a fakePlayer stays inside, a bubbling effect follows NikiLegy along
 * the surface and is removed on exit.
 */
using UnityEngine;

public class Water : MonoBehaviour {

    public GameObject waterLvl;
    public GameObject froccsenesPref;
    GameObject myFroccs;
    public GameObject csobogasPrefab;
    GameObject myCsobogas;

    void OnTriggerEnter2D(Collider2D collider) {

        if (collider.tag == "Player" || collider.tag == "ragDoll" || (collider.tag == "Untagged" && Player.instance.health < 1)) {
            // Only one splash exists at a time; once it is destroyed, Unity's object equality
            // makes it compare equal to null, so a new one can spawn.
            if (myFroccs == null) {
                myFroccs = Instantiate(froccsenesPref);
                Vector3 pos = Vector3.zero;
                pos.x = Player.instance.transform.position.x;
                pos.y = waterLvl.transform.position.y;
                myFroccs.transform.position = pos;
                myFroccs.GetComponent<ParticleSystem>().Play();
                myFroccs.GetComponent<AudioSource>().Play();
            }
        }
    }

    void OnTriggerStay2D(Collider2D collider) {
        if (collider.tag == "fakePlayer") {
            if (myCsobogas == null) {
                myCsobogas = Instantiate(csobogasPrefab);
            }
            Vector3 pos = Vector3.zero;
            pos.x = NikiLegy.instance.transform.position.x;
            pos.y = waterLvl.transform.position.y;
            myCsobogas.transform.position = pos;
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if(collider.tag == "fakePlayer") {
            if (myCsobogas != null) {
                Destroy(myCsobogas);
            }
        }
    }

}

/*
 * Prepares a ragdoll body that other code reaches through RagDoll.instance and Player.tempPlayer.
 * Awake registers the instance and turns off saving. Start stops the listed body parts from
 * colliding with each other and with the player's collider, then shows blood that matches the
 * player's health. The public methods show the head-shot variant, play the bone-break sound or
 * start the flame particles when other code calls them.
 */
using UnityEngine;

public class RagDoll : MonoBehaviour {
    public static RagDoll instance;
    public GameObject mainBody;
    public Collider2D[] ignoreListA;
    public Collider2D[] ignoreListB;
    public GameObject bloodParticles;
    public AudioSource koppanasHang;
    public GameObject[] bloodObjs;
    public GameObject[] flames;
    public AudioSource csonttoresHang;
    public GameObject headShotVer;

    void Awake() {
        instance = this;
        TheGame.canSave = false;
    }

    void Start() {
        Player.tempPlayer = gameObject;
        SetupIgnores();
        if (Player.instance != null) {
            // Health above 2 gives no blood, below 2 gives full blood, and exactly 2 gives the
            // partial level; e.g. health 3 gives level 0 and health 1 gives level 2.
            if (Player.instance.health > 2) {
                SetBloodLvl(0);
            } else if (Player.instance.health< 2) {
                SetBloodLvl(2);
            }else{
                SetBloodLvl(1);
            }
        }
    }

    public void HeadShot() {
        headShotVer.SetActive(true);
    }

    public void Csonttores() {
        csonttoresHang.Play();
    }

    public void Ignite() {
        for (int i = 0; i < flames.Length;i++){
           flames[i].GetComponentInChildren<ParticleSystem>().Play();
        }
    }

    private void SetupIgnores() {
        // Pairs are matched by index, so ignoreListB needs at least as many entries as
        // ignoreListA; pair i stops ignoreListA[i] and ignoreListB[i] from colliding.
        for (int i = 0; i < ignoreListA.Length; i++) {
            Physics2D.IgnoreCollision(ignoreListA[i], ignoreListB[i]);
        }
        if (Player.instance != null) {
            Collider2D playerCol = Player.instance.GetComponent<Collider2D>();
            for (int i = 0; i < ignoreListA.Length; i++) {
                Physics2D.IgnoreCollision(playerCol, ignoreListA[i]);
                Physics2D.IgnoreCollision(playerCol, ignoreListB[i]);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if ((collision.collider.tag == "talaj") || (collision.collider.tag == "blocker")) {
            Surface surface = collision.collider.GetComponent<Surface>();
            // Plays the knock sound on hits with colliders tagged talaj or blocker, unless they
            // carry a Surface of type Ground.
            if ((surface == null)||(surface.type != Surface.SurfaceType.Ground)) {
                koppanasHang.Play();
            }
        }
    }
    
    public void SetBloodLvl(int lvl) {
        switch (lvl) {
            case 0:
               for (int i = 0; i < bloodObjs.Length; i++) {
                    bloodObjs[i].SetActive(false);
                } 
                break;
            case 1:
                // Level 1 shows the first three blood objects and hides the next three, so it
                // needs at least six entries; any level other than 0, 1 or 2 changes nothing.
                bloodObjs[0].SetActive(true);
                bloodObjs[1].SetActive(true);
                bloodObjs[2].SetActive(true);
                bloodObjs[3].SetActive(false);
                bloodObjs[4].SetActive(false);
                bloodObjs[5].SetActive(false);
                break;
            case 2:
                for (int i = 0; i < bloodObjs.Length; i++) {
                    bloodObjs[i].SetActive(true);
                } 
                break;
        }
    }
}

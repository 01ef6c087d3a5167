/*
 * Makes an object breakable: weapon hits and ground contact use up its life, player contact can
 * break it outright, and Tores releases its effects and hides it. When a weapon hit ends its life
 * and an AchivementHandler on the same object is set to the spider egg or box achievement, the
 * scene-plus-full-name key is reported to the save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Torheto : MonoBehaviour{

    public ParticleSystem[] emitters;
    public GameObject[] enableObjects;
    public AudioSource toresHang;
    public int life = 1;
    public float emmitersDie = 5f;
    public bool addMess;
    public Color messColor = Color.gray;
    public bool brokeOnCollide;
    public bool brokeAtPlayer;

    private AchivementHandler achHand;

    void Start() {
        achHand = gameObject.GetComponent<AchivementHandler>();
    }

    void Update () {
		if(TheGame.curSave.achSave.pokPetek == null) {
            Debug.Log("Pokpetek");
        }
	}

    void OnTriggerEnter2D(Collider2D collider) {
        if(collider.tag == "fegyver") {
            if (collider.GetComponent<Weapon>().attack) {
                // Damage is taken only while the weapon's attack flag is set, and life below 1
                // breaks; e.g. life 3 and damage 2 survive one hit and break on the second.
                life -= collider.GetComponent<Weapon>().damage;
                if(toresHang != null) {
                    toresHang.Play();
                }

                if (addMess) {
                    collider.GetComponent<Weapon>().AddBlood(messColor);
                }
                
                if (life < 1) {
                    //AddPetek
                    if(achHand != null) {
                        if(achHand.thisAchivement == Steam.Achivement.ach_spiderEggs) {
                            string _peteName = SceneManager.GetActiveScene().name + TheGame.GetFullName(gameObject);
                            TheGame.curSave.achSave.AddPete(_peteName);
                        } else if(achHand.thisAchivement == Steam.Achivement.ach_boxAndGlass) {
                            string _peteName = SceneManager.GetActiveScene().name + TheGame.GetFullName(gameObject);
                            TheGame.curSave.achSave.AddBox(_peteName);
                        }
                    }
                    Tores();
                }
            }
        } else if(collider.tag == "talaj" && brokeOnCollide) {
            // Ground contact costs one life regardless of weapon damage and counts for no
            // achievement.
            life--;
            if (life < 1) {
                Tores();
            }
        }

        // Player contact breaks the object at once, whatever life remains.
        if (brokeAtPlayer && collider.tag == "Player") {
            Tores();
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        Debug.Log("Collision");
        if (brokeOnCollide && collision.collider.tag == "talaj"){
            life--;
            if (life < 1) {
                Tores();
            }
        }

        if (brokeAtPlayer && collision.collider.tag == "Player") {
            Tores();
        }
    }

    public void Tores() {

        //Emmiters Play
        if (emitters.Length > 0) {
            for (int i = 0; i < emitters.Length; i++) {
                // Emitters and the sound are unparented first so they keep playing after this
                // object is deactivated, then destroyed after emmitersDie seconds.
                emitters[i].gameObject.transform.SetParent(null);
                emitters[i].Play();
                Destroy(emitters[i].gameObject, emmitersDie);
            }
        }

        //Enable Objects
        if (enableObjects.Length > 0) {
            for (int i = 0; i < enableObjects.Length; i++) {
                if (enableObjects[i] != null) {
                    enableObjects[i].SetActive(true);
                }
            }
        }

        //Destoy-Check soundSource
        if (toresHang != null) {
            toresHang.gameObject.transform.SetParent(null);
            Destroy(toresHang.gameObject, emmitersDie);
            // Destroy is deferred by emmitersDie, so Play after it still runs.
            toresHang.Play();
        }

        //DeActivate
        gameObject.SetActive(false);
    }

    Sprite[] BreakeSprite(Sprite basicSprite, int piece) {
        Sprite[] outSprite = new Sprite[piece];
        return outSprite;
    }

}

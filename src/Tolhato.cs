/*
 * Makes a pushable object show a key prompt when the player touches it, track whether it is
 * blocked on the left or right, and play a scraping sound while it moves. Blocking comes from
 * contact callbacks with objects tagged tolhato, blocker or torheto and, when this object is
 * itself tagged tolhato, from two rays cast each frame that overwrite those flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml.Serialization;


public class Tolhato : MonoBehaviour {

    [Header("Text Settings")]
    public GameObject textCanvas;
    public AudioSource audioSource;
    public string tolText = "Húz/Tol";

    [HideInInspector]
    public bool leftBlocked = false, rightBlocked = false;

    Collider2D myCollider;

    private Vector3 lastPos = Vector3.zero;
    public float soundEnableSpeed = 0.3f;

    [Range(0.1f, 10f)]
    public float rayDistance = 1f;

    void Start () {
        if (textCanvas == null) {
            textCanvas = gameObject.transform.Find("textCanvas").gameObject;
            if(textCanvas == null) {
                Debug.Log("<b>textCanvas</b> not found");
            }
        }
        Canvas _myCanvas = (Canvas)textCanvas.GetComponent("Canvas");
        if(_myCanvas.worldCamera == null) {
            _myCanvas.worldCamera = Camera.main;
        }

        myCollider = (Collider2D)gameObject.GetComponent("BoxCollider2D");
        gameObject.layer = 8;
        // The prompt is the key bound to the Tart input, passed through HInput.Filter, then a dash
        // and tolText.
        textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Tart").ToString()) + " - " + tolText;
    }
	
    void ObjEnter(GameObject obj) {
        if (obj.tag == "Player") {
            // Rebuilt on each player entry, so a key rebound after Start shows up in the prompt.
            textCanvas.GetComponentInChildren<Text>(true).text = HInput.Filter(HInput.GetKey("Tart").ToString()) + " - " + tolText;
            textCanvas.SetActive(true);
        } else if (obj.tag == "tolhato" || obj.tag == "blocker" || obj.tag == "torheto") {
            // Side is chosen by x: an obstacle with greater x blocks the right, anything else,
            // including equal x, blocks the left.
            if (gameObject.transform.position.x < obj.transform.position.x)
                rightBlocked = true;
            else
                leftBlocked = true;
        }
    }

    void ObjExit(GameObject obj) {
        if (obj.tag == "Player") {
            textCanvas.SetActive(false);
        } else if(obj.tag == "tolhato" || obj.tag == "blocker" || obj.tag == "torheto") {
            if (gameObject.transform.position.x < obj.transform.position.x)
                rightBlocked = false;
            else
                leftBlocked = false;
        }
    }

    void OnCollisionEnter2D (Collision2D collision){
      ObjEnter(collision.gameObject);
    }

	void OnTriggerEnter2D(Collider2D collider) {
        ObjEnter(collider.gameObject);
	}

    void OnCollisionExit2D(Collision2D collision) {
        ObjExit(collision.gameObject);
    }

    void OnTriggerExit2D(Collider2D collider) {
        ObjExit(collider.gameObject);
    }

    void Update() {

        if (gameObject.tag == "tolhato") {
            // Rays start half a unit above the pivot and hit only the Rayer layer; the first hit
            // in the result array that is not this object's own collider is used.
            Vector2 start = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f);

            RaycastHit2D[] hit = Physics2D.RaycastAll(start, Vector2.right, rayDistance, LayerMask.GetMask("Rayer"));
            RaycastHit2D castedHit = new RaycastHit2D();

            foreach (RaycastHit2D myHit in hit) {
                if (!myHit.collider.Equals(myCollider)) {
                    castedHit = myHit;
                    break;
                }
            }
            // A player in the ray's path does not count as a block.
            if (castedHit.collider != null && castedHit.collider.gameObject.tag != "Player") {
                Debug.DrawLine(new Vector3(start.x, start.y, 0f), new Vector3(castedHit.point.x, castedHit.point.y, 0f), Color.green);
                rightBlocked = true;
            } else {
                rightBlocked = false;
                Debug.DrawLine(new Vector3(start.x, start.y, 0), new Vector3(start.x + Vector2.right.x * rayDistance, start.y + Vector2.right.y * rayDistance, 0), Color.red);
            }

            hit = Physics2D.RaycastAll(start, -Vector2.right, rayDistance, LayerMask.GetMask("Rayer"));
            castedHit = new RaycastHit2D();
            foreach (RaycastHit2D myHit in hit) {
                if (!myHit.collider.Equals(myCollider)) {
                    castedHit = myHit;
                    break;
                }
            }
            if (castedHit.collider != null && castedHit.collider.gameObject.tag != "Player") {
                Debug.DrawLine(new Vector3(start.x, start.y, 0f), new Vector3(castedHit.point.x, castedHit.point.y, 0f), Color.green);
                leftBlocked = true;
            } else {
                leftBlocked = false;
                Debug.DrawLine(new Vector3(start.x, start.y, 0), new Vector3(start.x + -Vector2.right.x * rayDistance, start.y + -Vector2.right.y * rayDistance, 0), Color.red);
            }
        }
        
        // Runs for every tag, so the sound works even when no rays are cast.
        CheckMoveing();
    }

    void CheckMoveing() {

        // Only horizontal motion is measured; lastPos is updated only when x changes.
        if (gameObject.transform.position.x != lastPos.x) {

            float result = gameObject.transform.position.x - lastPos.x;
            // Converts the per-frame x change to units per second; e.g. 0.01 units in a 0.02 s
            // frame gives 0.5, above the default 0.3, so the sound plays.
            result = result * (1f / Time.deltaTime);

            if (result > soundEnableSpeed || result < -soundEnableSpeed) {

                if (!audioSource.isPlaying) {
                    audioSource.Play();
                }
            } else {
                if (audioSource.isPlaying) {
                    audioSource.Stop();
                }
            }

            lastPos = gameObject.transform.position;
        } else {
            // A frame with no x change stops the sound at once.
            if (audioSource.isPlaying) {
                audioSource.Stop();
            }
        }
    }

}

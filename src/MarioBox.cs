/*
 * Runs a question-mark box that reacts when the player hits it. Hit acts only while the player
 * moves upward and hits remain. A disguised box is first revealed, either by activating boxObj or
 * by swapping in alcaPic and turning the animator and question mark on. Each hit plays the
 * animation and the break sound and uses up one hit, and the box goes inactive at zero. Then the
 * item in tartalom is spawned.
 */
using UnityEngine;

public class MarioBox : MonoBehaviour
{

    public enum MBoxItem : int
    {
        Pont = 0,
        Mandarin,
        Narancs
    }

    public Animator boxAnim;
    public GameObject kerdojel;
    public Sprite alcaPic;
    /// <summary>
    /// True while the box is disguised; the first valid hit reveals it and clears the flag.
    /// </summary>
    public bool alcazott = false;
    public MBoxItem tartalom;
    public GameObject nikiHeadPref, gifParent, pickableManadarin, pickableOrange, boxObj;
    /// <summary>
    /// Hits left before the box goes inactive; at 0 Hit does nothing.
    /// </summary>
    public int numberOfHits = 1;
    private Torheto torheto;
    // Use this for initialization
    void Start()
    {
        torheto = gameObject.GetComponent<Torheto>();
    }

    public void Hit()
    {
        // ySpeed > 0 means the player is rising, so landing on top does not count as a hit.
        if (Player.instance.ySpeed > 0 && numberOfHits > 0)
        {
            if (alcazott && alcaPic == null)
            {
                alcazott = false;
                boxObj.SetActive(true);
               
            }
            else if (alcazott && alcaPic != null)
            {
                alcazott = false;
                boxObj.GetComponent<SpriteRenderer>().sprite = alcaPic;
                boxAnim.enabled = true;
                kerdojel.SetActive(true);
            }

            boxAnim.SetTrigger("hitted");
            if (torheto != null)
            {
                torheto.toresHang.Play();
            }
            numberOfHits--;
            // With the default of 1, the first hit leaves 0, so the animator's active flag and the
            // question mark are switched off.
            if (numberOfHits < 1)
            {
                boxAnim.SetBool("active", false);
                kerdojel.SetActive(false);
            }
            switch (tartalom)
            {
                case MBoxItem.Pont:
                    GameObject fu = Instantiate(nikiHeadPref);
                    Vector3 pos = gameObject.transform.position;
                    pos.y += 2;
                    fu.transform.position = pos;
                    // Random.value in 0..1 gives an x impulse from -10 to 10, with a fixed upward
                    // 10.
                    Vector2 force = new Vector2((Random.value * 20) - 10, 10);
                    fu.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
	                break;
                case MBoxItem.Mandarin:
                    GameObject man = Instantiate(pickableManadarin);
                    man.transform.position = Vector3.zero;
                    // With worldPositionStays false the zero position becomes the local position,
                    // so the item appears at gifParent's origin.
                    man.gameObject.transform.SetParent(gifParent.transform, false);
                    boxAnim.SetTrigger("add");
                    break;
                case MBoxItem.Narancs:
                    GameObject nar = Instantiate(pickableOrange);
                    nar.transform.position = Vector3.zero;
                    nar.gameObject.transform.SetParent(gifParent.transform, false);
                    boxAnim.SetTrigger("add");
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * When the watched dog is to the right of this object, fires "tamad" and swaps the dog for
 * dogPrefab; End adds one kill and hides this object.
 */
using UnityEngine;

public class TaviCsap : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share one count, which TaviSzorny reads and resets.
    /// </summary>
    public static int dogsKilled = 0;

    public GameObject dogToWatch;
    public GameObject dogPrefab;
    private Animator myAnim;
    public float reach = 0.5f;
    void Start ()
    {
        myAnim = gameObject.GetComponent<Animator>();
    }
	
	void Update ()
    {
        if(gameObject.transform.position.x < dogToWatch.transform.position.x)
        {
            myAnim.SetTrigger("tamad");
            dogPrefab.SetActive(true);
            dogToWatch.SetActive(false);
        }
	}
    public void End()
    {
        dogsKilled++;
        gameObject.SetActive(false);
    }
}

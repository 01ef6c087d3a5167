using UnityEngine;

/// <summary>
/// Shield held with Csap; it blocks only objects that carry Kutya.
/// </summary>
public class Pajzs : MonoBehaviour {

    private Collider2D myCollider;

    public GameObject szikrak;

	// Use this for initialization
	void Start () {
        myCollider = this.gameObject.GetComponent<Collider2D>();
        // The player never collides with its own shield.
        Physics2D.IgnoreCollision(myCollider, Player.instance.GetComponent<Collider2D>());
	}
	
	// Update is called once per frame
	void Update () {
	    
        if(HInput.Key("Csap") && myCollider.enabled == false)
        {
            myCollider.enabled = true;
        }
        else if(!HInput.Key("Csap") && myCollider.enabled == true)
        {
            myCollider.enabled = false;
        }

	}

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Anything that is not a Kutya is ignored from its first contact on, so after that it
        // passes through the shield.
        if (collision.collider.GetComponent<Kutya>() == null)
        {
            Physics2D.IgnoreCollision(collision.collider, myCollider);
        }
    }
}

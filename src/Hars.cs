using UnityEngine;

public class Hars : MonoBehaviour {

    public Animator animator;

	// Update is called once per frame
	void Update () {
        TryToPislog();
        if (Input.GetKey(KeyCode.O))
        {
            // Reading the bool first means SetBool runs only on frames where the key state
            // changes, not every frame.
            if (!animator.GetBool("beszel"))
            {
                animator.SetBool("beszel", true);
            }
        }
        else
        {
            if (animator.GetBool("beszel"))
            {
                animator.SetBool("beszel", false);
            }
        }

        if (Input.GetKey(KeyCode.K))
        {
            if (!animator.GetBool("integet"))
            {
                animator.SetBool("integet", true);
            }
        }
        else
        {
            if (animator.GetBool("integet"))
            {
                animator.SetBool("integet", false);
            }
        }

        if (Input.GetKey(KeyCode.I))
        {
            if (!animator.GetBool("mutat"))
            {
                animator.SetBool("mutat", true);
            }
        }
        else
        {
            
            if (animator.GetBool("mutat"))
            {
                animator.SetBool("mutat", false);
            }
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Translate works in local space by default, so movement follows the object's
            // rotation, at 2 units per second scaled by frame time.
            transform.gameObject.transform.Translate(Vector3.up*Time.deltaTime*2f);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.gameObject.transform.Translate(Vector3.down * Time.deltaTime * 2f);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.gameObject.transform.Translate(Vector3.left * Time.deltaTime * 2f);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.gameObject.transform.Translate(Vector3.right * Time.deltaTime * 2f);
        }
    }

    void TryToPislog()
    {
        // A rate of 0.1 per second scaled by frame time: at 60 fps each frame has about a 0.17%
        // chance.
        if (Random.value < 0.1f * Time.deltaTime )
        {
            animator.SetTrigger("pislant");
        }
    }
}

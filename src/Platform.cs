/*
 * Runs a one-way platform for the player. Holding Down and Jump while on it makes its collider a
 * trigger so the player falls through. Without an effector, every frame the platform turns solid
 * only when the player is high enough above it and within its width, and sincCollider follows.
 * With an effector, it only turns solid again once the player is grounded and no longer touching.
 * Collision and trigger callbacks both keep playerHere up to date, since the same collider
 * switches between the two modes.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    [Header("---BASIC---")]
    public Collider2D ecollider;
    /// <summary>
    /// Optional collider enabled only while ecollider is solid in non-effector mode.
    /// </summary>
    public Collider2D sincCollider;
    public bool useEffector;

    [Header("---COLLISION MESSAGES---")]
    public bool sendCollisionMessage;
    public GameObject messageTarget;

    bool playerHere;

    void Update()
    {
        // While Down and Jump are held, none of the checks that make it solid again run that
        // frame.
        if (GoDownCheck())
        {
            if (playerHere)
            {
                ecollider.isTrigger = true;
            }
        }
        else
        {
            if (!useEffector)
            {

                if (Player.instance != null)
                {
                    // The player must be more than 1.71 above the platform; with the platform at y
                    // 0 and the player at 2, 2 - 1.71 = 0.29 > 0 passes.
                    if (Player.instance.transform.position.y - 1.71f > gameObject.transform.position.y)
                    {
                        // The x window is half the scale plus 0.5 on each side; scale 4 at x 10
                        // allows 7.5 to 12.5, not including the ends.
                        if (Player.instance.transform.position.x > gameObject.transform.position.x - (gameObject.transform.localScale.x * 0.5f + 0.5f))
                        {
                            if (Player.instance.transform.position.x < gameObject.transform.position.x + (gameObject.transform.localScale.x * 0.5f + 0.5f))
                            {
                                ecollider.isTrigger = false;
                                if (sincCollider != null)
                                {
                                    sincCollider.enabled = true;
                                }
                            }
                            else
                            {
                                ecollider.isTrigger = true;
                                if (sincCollider != null)
                                {
                                    sincCollider.enabled = false;
                                }
                            }
                        }
                        else
                        {
                            ecollider.isTrigger = true;
                            if (sincCollider != null)
                            {
                                sincCollider.enabled = false;
                            }
                        }
                    }
                    else
                    {
                        ecollider.isTrigger = true;
                        if (sincCollider != null)
                        {
                            sincCollider.enabled = false;
                        }
                    }
                }
                else
                {
                    ecollider.isTrigger = true;
                    if (sincCollider != null)
                    {
                        sincCollider.enabled = false;
                    }
                }
            }
            else
            {
                // In effector mode this only turns solidity back on.
                if (ecollider.isTrigger)
                {
                    if (Player.instance != null && Player.instance.grounded && !playerHere)
                    {
                        ecollider.isTrigger = false;
                    }
                }
            }
        }
    }

    bool GoDownCheck()
    {
        if (HInput.Key("Down") && HInput.Key("Jump"))
        {
            return true;
        }
        return false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (sendCollisionMessage)
        {
            if (collision.collider.tag == "Player")
            {
                messageTarget.SendMessage("PlayerJumped", SendMessageOptions.DontRequireReceiver);
            }
        }
        if (collision.collider.tag == "Player")
        {
            playerHere = true;
        }
    }
    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            // A first contact above the player's y - 1.6 means the body, not the feet, touched, so
            // the platform becomes passable; with the player at 5, contact at 4 triggers it.
            if (collision.contacts[0].point.y > (Player.instance.transform.position.y - 1.6f))
            {
                ecollider.isTrigger = true;
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            playerHere = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            playerHere = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            playerHere = false;
        }
    }
}

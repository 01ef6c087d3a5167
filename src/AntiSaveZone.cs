/*
 * Blocks saving while the player is inside the zone. A solid collision with the player clears
 * TheGame.canSave, and so does a trigger touched by the player or by an object tagged fakePlayer.
 * Leaving by the matching exit sets canSave back to true.
 */
using UnityEngine;

public class AntiSaveZone : MonoBehaviour
{
    public AntiSaveZone()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            PlayerEnter();
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            PlayerExit();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player" || collider.tag=="fakePlayer")
        {
            PlayerEnter();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player" || collider.tag == "fakePlayer")
        {
            PlayerExit();
        }
    }

    void PlayerEnter()
    {
        TheGame.canSave = false;
        Debug.Log("cant save");
    }

    void PlayerExit()
    {
        // Exit always writes true, not the value canSave held on entry.
        TheGame.canSave = true;
        Debug.Log("can save");
    }
}

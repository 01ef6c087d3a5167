/*
 * Triggers one autosave when the player enters, or when an object tagged fakePlayer enters and
 * fakePlayer is set. The zone then deactivates itself, so it fires once.
 */
using UnityEngine;

public class AutoSaveZone : MonoBehaviour
{
    public bool fakePlayer;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            PlayerEnter();
        }

        if(fakePlayer)
        {
            if(collider.gameObject.tag == "fakePlayer")
            {
                PlayerEnter();
            }
        }
    }

    void PlayerEnter()
    {
        TheGame.instance.AutoSave();
        gameObject.SetActive(false);
    }
}

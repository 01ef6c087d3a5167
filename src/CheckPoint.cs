/*
 * Saves the game when the player's collider enters this trigger. It stores the number of the
 * linked StartingPos so that a later load can put the player there. Awake looks up a child named
 * "startingPos" when no StartingPos was assigned in the inspector.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {
    public StartingPos startPos;

    void Awake()
    {
        if (startPos == null)
        {
            Transform startingT = gameObject.transform.Find("startingPos");
            // Find returns null when no such child exists, so this check keeps the code from
            // reading gameObject on a missing transform.
            GameObject startingP = startingT != null ? startingT.gameObject : null;
            if (startingP == null)
            {
                Debug.Log("There is no StartingPos child of this Obj!!");
            }
            else
            {
                startPos = startingP.GetComponent<StartingPos>();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "Player")
        {
            OnPlayerEnter(collider.gameObject);
        }
    }

    void OnPlayerEnter(GameObject player)
    {
        Console.Log("CheckPoint!");
        // TheGame.SaveAll runs first, then Player.instance.Save receives the number of the
        // StartingPos linked in Awake or in the inspector.
        TheGame.SaveAll();
        Player.instance.Save(startPos.no);
    }

}

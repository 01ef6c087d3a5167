/*
 * Sets Physics2D.gravity to setGravity and blocks saving while the player is inside. On leaving,
 * if resetAtLeave is set, gravity goes back to (0, -9.81), and saving is re-enabled only if it was
 * allowed when the player entered.
 */
using UnityEngine;

public class ChangeGravityZone : MonoBehaviour
{
    public Vector2 setGravity = new Vector2(0, -9.8f);
    bool wasSave;
    public bool resetAtLeave = true;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            Physics2D.gravity = setGravity;
            wasSave = TheGame.canSave;
            TheGame.canSave = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player" && resetAtLeave)
        {
            Physics2D.gravity = new Vector2(0, -9.81f);
            if (wasSave)
                TheGame.canSave = true;
        }
    }
}

/*
 * Shifts CamControll's originalOffset by offset while the player stays inside, and puts the
 * previous offset back on exit.
 */
using UnityEngine;

public class CameraOffsetZone : MonoBehaviour
{
    Vector2 originalOffset;
    public Vector2 offset = new Vector2(0,0);

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player" )
        {
            // The value at entry is stored, and exit restores it rather than subtracting offset.
            originalOffset = CamControll.instance.originalOffset;
            CamControll.instance.originalOffset = originalOffset + offset;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            CamControll.instance.originalOffset = originalOffset;
        }
    }
}

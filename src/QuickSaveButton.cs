/*
 * Shows the quick-save button as active or dimmed: its alpha and collider follow whether
 * TheGame.canSave is set and the player exists and is grounded. A tap quick-saves only while
 * saving is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickSaveButton : MonoBehaviour {

    public RawImage thisImage;
    public BoxCollider2D thisCollider;
   
	// Update is called once per frame
	void Update () {
		if(TheGame.canSave && Player.instance != null && Player.instance.grounded)
        {
            // Comparing alpha first means the color and collider are written only when the state
            // changes.
            if(thisImage.color.a != 0.8f)
            {
                Color c = Color.white;
                c.a = 0.8f;
                thisImage.color = c;
                thisCollider.enabled = true;
            }
        }
        else
        {
            if (thisImage.color.a != 0.25f)
            {
                Color c = Color.white;
                c.a = 0.25f;
                thisImage.color = c;
                thisCollider.enabled = false;
            }
        }
	}

    public void QuickSaveButtonTapped()
    {
        if (TheGame.canSave)
        {
            TheGame.instance.QuickSave();
        }
    }
}

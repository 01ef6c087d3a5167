/*
 * Forwards physics and mouse events from this object's collider to targetObj through SendMessage,
 * so a script there gets them as if its own collider fired. Trigger enter, trigger stay and
 * collision enter can be sent under custom method names. Exits and mouse events always use the
 * standard names. A missing receiver is ignored.
 */
using UnityEngine;

public class SendColliderData : MonoBehaviour {

    public GameObject targetObj;
    public string specialStayMessage;
    public string specialTriggerEnterMessage;
    public string specialCollisionEnterMessage;
    void OnTriggerEnter2D(Collider2D collider)
    {
        // An empty custom name means the standard callback name is used.
        if (specialTriggerEnterMessage == string.Empty)
        {
            targetObj.SendMessage("OnTriggerEnter2D", collider, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            targetObj.SendMessage(specialTriggerEnterMessage, collider, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (specialStayMessage == string.Empty)
        {
            targetObj.SendMessage("OnTriggerStay2D", collider, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            targetObj.SendMessage(specialStayMessage, collider, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        // Exits have no custom name, so a target using custom enter names still gets exits as
        // OnTriggerExit2D.
        targetObj.SendMessage("OnTriggerExit2D", collider, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (specialCollisionEnterMessage == string.Empty)
        {
            targetObj.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            targetObj.SendMessage(specialCollisionEnterMessage, collision, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        targetObj.SendMessage("OnCollisionExit2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    public void OnMouseEnter()
    {
        targetObj.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
    }

    public void OnMouseExit()
    {
        targetObj.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
    }

    public void OnMouseUp()
    {
        targetObj.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    public void OnMouseDown()
    {
        targetObj.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
    }
}

using UnityEngine;

public class AmbientZone : MonoBehaviour
{
    public bool dontNeedCollider;
    public Color color = Color.black;
    Color basicColor = Color.black;
    public float translateTime = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // The ambient colour at start is kept and restored when the player leaves.
        basicColor = RenderSettings.ambientLight;
        // Without a collider, the zone's colour is applied immediately at start and the trigger
        // collider, if any, is disabled.
        if(dontNeedCollider)
        {
            Collider2D myCollider = gameObject.GetComponent<Collider2D>();
            if (myCollider != null)
            {
                myCollider.enabled = false;
            }
            OnPlayerEnter();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            OnPlayerEnter();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            OnPlayerExit();
        }
    }

    void OnPlayerEnter()
    {
        // Fades from the current ambient colour, so an unfinished fade continues from where it is.
        CamControll.instance.AmbientToColor(translateTime,RenderSettings.ambientLight, color);
    }

    void OnPlayerExit()
    {
        CamControll.instance.AmbientToColor(translateTime, RenderSettings.ambientLight, basicColor);
    }
}

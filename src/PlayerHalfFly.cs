/*
 * Moves the object by translating its transform in four directions while HInput keys are held, and
 * flips its scale to face the way it moves. Each frame, Update first box-casts in all four
 * directions to find which ones are blocked, then translates at flySpeed units per second along
 * the free directions. Up takes priority over down, and left over right. Start sets the Animator
 * integer "state" to 10.
 */
using UnityEngine;

public class PlayerHalfFly : MonoBehaviour
{

    public float flySpeed = 4;
    private bool upFree = true;
    private bool downFree = true;
    private bool leftFree = true;
    private bool rightFree = true;
	// Use this for initialization
	void Start ()
    {
        gameObject.GetComponent<Animator>().SetInteger("state", 10);
	}
	
	// Update is called once per frame
	void Update ()
    {
        upFree = BoxCast(Vector2.up);
        downFree = BoxCast(Vector2.down);
        leftFree = BoxCast(Vector2.left);
        rightFree = BoxCast(Vector2.right);
        // The free flags come from this frame's casts, so a blocking collider stops movement on
        // the frame it comes within 0.5 units.
        if(HInput.Key("Up") && upFree)
        {
            gameObject.transform.Translate(new Vector3(0, flySpeed, 0) * Time.deltaTime, Space.World);
        }else if (HInput.Key("Down") && downFree)
        {
            gameObject.transform.Translate(new Vector3(0, -flySpeed, 0) * Time.deltaTime, Space.World);
        }
        if(HInput.Key("Left") && leftFree)
        {
            gameObject.transform.Translate(new Vector3(-flySpeed, 0, 0) * Time.deltaTime, Space.World);
        }else if (HInput.Key("Right") && rightFree)
        {
            gameObject.transform.Translate(new Vector3(flySpeed, 0, 0) * Time.deltaTime, Space.World);
        }

        // Flips when Left is held while scale.x is negative, or when Right alone is held while
        // scale.x is zero or positive.
        if((HInput.Key("Left") && !SeeLeft()) || (HInput.Key("Right") && SeeLeft() && !HInput.Key("Left")))
        {
            Megfordul();
        }
    }
    private void Megfordul()
    {
        Vector3 Scale = gameObject.transform.localScale;
        Scale.x *= -1;
        gameObject.transform.localScale = Scale;
    }
    private bool SeeLeft()
    {
        if (gameObject.transform.localScale.x < 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    private bool BoxCast(Vector2 way)
    {
        Vector2 _origin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        Vector2 _size = new Vector2(1.5f, 2f);

        // Sweeps a 1.5 by 2 box 0.5 units from the centre, hitting only colliders on the "Rayer"
        // layer. Any hit tagged "talaj" or "blocker" makes the direction blocked.
        RaycastHit2D[] hit = Physics2D.BoxCastAll(_origin, _size, 0, way, 0.5f, LayerMask.GetMask("Rayer"));

        for (int i = 0; i < hit.Length; i++)
        {
            if(hit[i].collider.tag == "talaj" || hit[i].collider.tag == "blocker")
            {
                return false;
            }
        }
        return true;
    }
}

/*
 * Damages the player by 5 and plays a sound on contact. The first object tagged ragDoll is
 * impaled: it is parented here, pulled 0.5 units toward this object, made kinematic, and a
 * bloodSpike copy is spawned. Once something is attached, every later collision is ignored.
 */
using UnityEngine;

public class Tuske : MonoBehaviour
{
    private bool attached;
    public GameObject bloodSpike;
    public AudioSource aSource;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (attached)
            return;

        if(collision.collider.tag == "Player")
        {
            Player.instance.AddDamage(5);
            aSource.Play();
        }

        if(collision.collider.tag == "ragDoll")
        {
            collision.collider.transform.SetParent(gameObject.transform, true);
            Vector3 dist = gameObject.transform.position - collision.collider.transform.position;
            dist.Normalize();
            collision.collider.transform.Translate(dist * 0.5f, Space.World);
            collision.collider.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;

            attached = true;
            
            GameObject newBR = Instantiate(bloodSpike);
            // Placed 0.3 units from the first contact point, along the direction toward this
            // object's centre.
            newBR.transform.position = collision.contacts[0].point + new Vector2(dist.x,dist.y)*0.3f;
            newBR.transform.Rotate(dist*-1f, Space.Self);
        }
    }
}

/*
 * Handles this object's collisions. On hitting the player it turns off collisions between the
 * player and every part, and unless the player is hiding it deals damage and knocks the player and
 * parts[0] apart. On hitting talaj it turns off the same collisions, plays its sound and animation
 * trigger, and destroys itself three seconds later. A wall only plays the sound.
 */
using UnityEngine;

public class Testresz : MonoBehaviour
{
    public GameObject[] parts;
    public AudioSource audioSource;
    public Animator myAnimator;
    public int damage = 1;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "Player")
        {
            for (int i = 0; i < parts.Length; i++)
            {
                // Collisions are disabled even when the player is hiding, so the parts pass
                // through the player from then on.
                Physics2D.IgnoreCollision(Player.instance.GetComponent<Collider2D>(), parts[i].GetComponent<Collider2D>());
            }
            if(!Player.instance.hideing)
            {
                Player.instance.AddDamage(damage);
                // The knockback pushes the two apart. If this object is right of the player, the
                // player gets an X impulse of -40 and parts[0] gets +20; otherwise both signs
                // flip. parts needs at least one element.
                if (gameObject.transform.position.x > Player.instance.gameObject.transform.position.x)
                {
                    Player.instance.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-40, 0), ForceMode2D.Impulse);
                    parts[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(20, 0), ForceMode2D.Impulse);
                }
                else
                {
                    Player.instance.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(40, 0), ForceMode2D.Impulse);
                    parts[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(-20, 0), ForceMode2D.Impulse);
                }
            }
        }
        if (collision.collider.tag == "talaj")
        {
            for (int i = 0; i < parts.Length; i++)
                Physics2D.IgnoreCollision(Player.instance.GetComponent<Collider2D>(), parts[i].GetComponent<Collider2D>());
            audioSource.Play();
            myAnimator.SetTrigger("trigger");
            Destroy(gameObject, 3);
        }
        if(collision.collider.tag == "wall")
        {
            audioSource.Play();
        }
    }
}

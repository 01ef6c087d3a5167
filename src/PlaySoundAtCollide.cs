/*
 * Plays the attached AudioSource whenever a collider with collideWithTag touches this object.
 */
using UnityEngine;

public class PlaySoundAtCollide : MonoBehaviour
{
    private AudioSource aSource;
    public string collideWithTag;
    // Use this for initialization
    void Start()
    {
        aSource = gameObject.GetComponent<AudioSource>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == collideWithTag)
        {
            aSource.Play();
        }
    }
}

/*
 * Animates debris after an explosion. Start stops the parts from colliding with one another,
 * throws each part with a random impulse, and gathers every SpriteRenderer beneath them. Update
 * then fades all gathered sprites together and destroys the whole object once every alpha has
 * reached 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class NikiLegyExplode : MonoBehaviour
{

    //prefabok amik repkednek
    public GameObject[] parts;

    //a bar szétrobban, de out raak az alpha értékek
    public float fadeOffTime = 2;

    //Force a kirobbanáshoz
    public Vector2 minForce = Vector2.one;
    public Vector2 maxForce = Vector2.one;

    //rajta a sprite rendererek
    System.Collections.Generic.List<SpriteRenderer> renderers = new System.Collections.Generic.List<SpriteRenderer>();

    void Start()
    {

        for (int i = 0; i < parts.Length; i++)
        {
            for (int j = 0; j < parts.Length; j++)
            {
                // Pairs are covered in both orders. Each part needs both a Collider2D and a
                // Rigidbody2D.
                Physics2D.IgnoreCollision(parts[i].GetComponent<Collider2D>(), parts[j].GetComponent<Collider2D>());
            }
        }

        //ERŐ
        for (int i = 0; i < parts.Length; i++)
        {
            Vector2 force = Vector2.one;
            // Example: minForce (1, 2), maxForce (3, 4) and a roll of 0.5 give x 2, negated half
            // the time, and y 3. With the default values every part gets (±1, 1).
            force.x = minForce.x + (Random.value * (maxForce.x - minForce.x));
            if (Random.value < 0.5f)
            {
                force.x *= -1;
            }
            force.y = minForce.y + (Random.value * (maxForce.y - minForce.y));
            // The impulse is applied at a random world point within 0.5 of the part, which adds
            // spin.
            parts[i].GetComponent<Rigidbody2D>().AddForceAtPosition(force, (Vector2)parts[i].transform.position + new Vector2(-0.5f + Random.value, -0.5f + Random.value), ForceMode2D.Impulse);
        }

        //ÖSSZEGYŰJTI A SPRITE RENDERER-EKET
        for (int i = 0; i < parts.Length; i++)
        {
            renderers.AddRange(CollectRenderers(parts[i].transform));
        }

    }

    List<SpriteRenderer> CollectRenderers(Transform root)
    {
        List<SpriteRenderer> toReturn = new List<SpriteRenderer>();
        SpriteRenderer mySR = root.GetComponent<SpriteRenderer>();
        if (mySR != null)
        {
            toReturn.Add(mySR);
        }

        // Same depth-first order as the root's own renderer first, then each child's subtree in
        // turn.
        for (int i = 0; i < root.childCount; i++)
        {
            List<SpriteRenderer> srs = CollectRenderers(root.GetChild(i));
            if (srs.Count > 0)
            {
                toReturn.AddRange(srs);
            }
        }

        return toReturn;
    }

    void Update()
    {
        bool allAtZero = true;

        foreach (SpriteRenderer sr in renderers)
        {
            Color c = sr.color;
            if (c.a > 0)
            {
                allAtZero = false;
                // Alpha falls by 1 / fadeOffTime per second, so with 2 an opaque sprite disappears
                // in two seconds. A fadeOffTime of 0 makes the step infinite and clears the sprite
                // in one frame.
                c.a -= Time.deltaTime * (1 / fadeOffTime);
                if (c.a < 0)
                {
                    c.a = 0;
                }
                sr.color = c;
            }
        }

        // Renderers already at 0 are skipped, and an empty list destroys the object on the first
        // Update.
        if (allAtZero == true)
        {
            Destroy(this.gameObject);
        }

    }



}

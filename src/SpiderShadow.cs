/*
 * Moves a shadow figure that plays animator state 1, ignores collisions with the player and walks
 * at a fixed 2 units per second, to the right when its x scale is negative. After 10 seconds
 * FadeAway gathers every SpriteRenderer under the object, fades them over two seconds and destroys
 * the object; Megvilagitva starts a shorter 3-second-delay fade, at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiderShadow : MonoBehaviour
{
    public Animator myAnimator;
    public Collider2D mycollider;
    private List<SpriteRenderer> renderers = new List<SpriteRenderer>();
    private Coroutine fadeRoutine;
    private float speed = 2;
    void Start()
    {
        myAnimator.SetInteger("state", 1);
        Physics2D.IgnoreCollision(mycollider, Player.instance.GetComponent<Collider2D>());
        StartCoroutine(FadeAway(10)); 
    }
	
	void Update ()
    {
        if (gameObject.transform.localScale.x< 0)
            gameObject.transform.Translate(new Vector3(speed, 0, 0) * Time.deltaTime);
        else
            gameObject.transform.Translate(new Vector3(-speed, 0, 0) * Time.deltaTime);



    }
    IEnumerator FadeAway(float delay)
    {
        yield return new WaitForSeconds(delay);
        renderers = GetSpriteRenderers(gameObject.transform);
        // Alpha drops 0.5 per second while the timer counts down 2 seconds, so an opaque sprite
        // reaches 0 as the loop ends.
        float timer = 2;
        while (timer > 0)
        {
            foreach (SpriteRenderer item in renderers)
            {
                Color color = item.color;
                color.a -= Time.deltaTime/2;
                if (color.a < 0)
                    color.a = 0;
                item.color = color;
            }
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
    public void Megvilagitva(Weapon weapon)
    {
        // Only the fade started here is stored, so it can run alongside the one from Start;
        // whichever finishes first destroys the object.
        if (fadeRoutine == null)
        {
            fadeRoutine = StartCoroutine(FadeAway(3));
        }
    }
    /// <summary>
    /// Depth-first: the root's renderer first, then each child subtree in order.
    /// </summary>
    private List<SpriteRenderer> GetSpriteRenderers(Transform root)
    {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        SpriteRenderer renderer = root.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            list.Add(renderer);
        }
        for (int i = 0; i < root.childCount; i++)
        {
            List<SpriteRenderer> child = GetSpriteRenderers(root.GetChild(i));
            if (child.Count > 0)
            {
                for (int j = 0; j < child.Count; j++)
                {
                    list.Add(child[j]);
                }
            }
        }
        return list;
    }
}

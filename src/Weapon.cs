/*
 * Mirrors the player's hiding state on the weapon's sprites. Each frame it compares
 * Player.instance.hideing with its own flag. On a change it either tints every sprite under the
 * object with hideColor, moves it to the background layer and raises its order by 20, or restores
 * the original colours, Default layer and order. Start collects the renderers and their colours
 * once. PlaySound plays the sound only when one is set, and AddBlood tints the blood sprite and
 * fires its animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public string wname;
    public int damage = 1;
    public int bloodLvl;
    public bool attack;
    public AudioSource sound;
    public SpriteRenderer bloodRenderer;
    public Animator animator;

    [Header("---HIDE OPTIONS---")] 
    public Color hideColor = Color.gray;
    private List<SpriteRenderer> sprites;
    /// <summary>
    /// Parallel to sprites: origColors[i] is the starting colour of sprites[i].
    /// </summary>
    private Color[] origColors;
    private bool hideing;

    // Start is called before the first frame update
    void Start()
    {
        sprites = GetSpriteRenderers(gameObject);
        origColors = new Color[sprites.Count];
        foreach (var sprite in sprites)
        {
            // IndexOf returns the first match. Each renderer is collected once, so the index
            // equals the loop position.
            origColors[sprites.IndexOf(sprite)] = sprite.color;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Player.instance == null)
            return;
        // Only changes in state act, so every +20 sorting shift is paired with a -20 and the order
        // returns to where it started.
        if (Player.instance.hideing && !hideing)
        {
            SetHide(true);
        }
        else if (!Player.instance.hideing && hideing)
        {
            SetHide(false);
        }
    }

    void SetHide(bool on)
    {
        hideing = on;
        if (on)
        {
            foreach (var sprite in sprites)
            {
                sprite.color = hideColor;
                sprite.sortingOrder += 20;
                sprite.sortingLayerName = "-1 Háttér";
            }
        }
        else
        {
            foreach (var sprite in sprites)
            {
                sprite.color = origColors[sprites.IndexOf(sprite)];
                sprite.sortingOrder -= 20;
                sprite.sortingLayerName = "Default";
            }
        }
    }

    /// <summary>
    /// Walks the tree depth-first: the root's own renderer comes first, then each child's subtree
    /// in child order. Renderers added after Start are not in the list.
    /// </summary>
    private List<SpriteRenderer> GetSpriteRenderers(GameObject root)
    {
        List<SpriteRenderer> renderers = new List<SpriteRenderer>();

        SpriteRenderer mySR = root.GetComponent<SpriteRenderer>();
        if (mySR != null)
        {
            renderers.Add(mySR);
        }

        for (int i = 0; i < root.transform.childCount; i++)
        {
            List<SpriteRenderer> childSRs = GetSpriteRenderers(root.transform.GetChild(i).gameObject);
            foreach (var childSR in childSRs)
            {
                renderers.Add(childSR);
            }
        }

        return renderers;
    }

    public void PlaySound()
    {
        if(sound != null)
            sound.Play();
    }

    public void AddBlood(Color bloodColor)
    {
        bloodRenderer.color = bloodColor;
        animator.SetTrigger("bloodTrigger");
    }
}

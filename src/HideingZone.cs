/*
 * Only holds an inspector-set array of sprite renderers and has no behaviour of its own.
 */
using UnityEngine;

public class HideingZone : MonoBehaviour
{
    public SpriteRenderer[] spriteRenderers;
}

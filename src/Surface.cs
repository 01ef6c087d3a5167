/*
 * Tags an object with a kind of surface that other code can read; it has no behaviour of its own.
 */
using UnityEngine;

public class Surface :MonoBehaviour {

    public SurfaceType type;
    public enum SurfaceType
    {
        /// <summary>
        /// Numbered from 0 in the listed order.
        /// </summary>
        Default = 0,
        Metal,
        Rock,
        Wood,
        Ground
    }
}

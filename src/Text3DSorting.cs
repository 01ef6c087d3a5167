/*
 * On Start, puts this object's MeshRenderer on the given sorting layer and order, so a 3D mesh
 * such as text sorts among 2D sprites.
 */
using UnityEngine;

public class Text3DSorting : MonoBehaviour
{

    MeshRenderer mesh;
    public string sortingLayer;
    public int sortingOrder;
    // Use this for initialization
    void Start()
    {
        mesh = gameObject.GetComponent<MeshRenderer>();
        mesh.sortingLayerName = sortingLayer;
        mesh.sortingOrder = sortingOrder;
    }

}

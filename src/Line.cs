/*
 * Stores two end points, p0 and p1, as public serialized fields.
 */
using UnityEngine;

public class Line : MonoBehaviour 
{

	public Vector3 p0, p1;
}

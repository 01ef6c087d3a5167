/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class Clothing : MonoBehaviour {

 void Start () {

 }

 void Update () {

 }
}

/*
 * Serializable data for one drawing: id, sprite, and comma-separated accepted answers.
 */
using System;
using UnityEngine;
[Serializable]
public class Rajz
{

    public string id;
    public Sprite image;
    public string answers;
}

/*
 * Serializable pair of an id and a description string.
 */
using System;

[Serializable]
public class FakeKey {
 public string id;
 public string description;
}

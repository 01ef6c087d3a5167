/*
 * Serializable recipe data: a CookBook holds real and fake recipes plus default failure lines.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
[Serializable]
public class CookBook {
 public List<Recipe> receptek;
 public List<FakeRecipe> rosszReceptek;
 public string[] defaultFails = { "Nem.", "Ez így nem jó.", "Nem fog működni." };
}

[Serializable]
public class FakeRecipe {
 public string[] shortItemIds;
 public string name = string.Empty;
 public string description = string.Empty;
 /// <summary>
 /// True when every given item name matches some id, ignoring case and order; an empty list gives
 /// true.
 /// </summary>
 public bool ThisRecipe (List<ShortItem> itemIDs) {
  for (int i = 0; i < itemIDs.Count; i++) {
   bool found = false;
   for (int j = 0; j < shortItemIds.Length; j++) {
    if (itemIDs[i].name.ToLower () == shortItemIds[j].ToLower ()) {
     found = true;
     break;
    }
   }
   if (found == false) {
    return false;
   }
  }
  return true;
 }
}

using System.Collections.Generic;
using System;

[System.Serializable]
public class Recipe {
 public List<ShortItem> ingredients = new List<ShortItem> ();
 public List<ShortItem> productum = new List<ShortItem> ();

 /// <summary>
 /// Returns this recipe when every offered item is one of the ingredients and every ingredient is
 /// offered with at least its howMuch (the counts of offered items with the same id add up).
 /// Ids match regardless of case and order; anything else gives null.
 /// </summary>
 public Recipe Cook (List<ShortItem> inputs) {
  for (int i = 0; i < inputs.Count; i++) {
   bool found = false;
   for (int j = 0; j < ingredients.Count; j++) {
    if (string.Equals (inputs[i].name, ingredients[j].name, StringComparison.OrdinalIgnoreCase)) {
     found = true;
     break;
    }
   }
   if (found == false) {
    return null;
   }
  }
  for (int j = 0; j < ingredients.Count; j++) {
   bool offered = false;
   int count = 0;
   for (int i = 0; i < inputs.Count; i++) {
    if (string.Equals (inputs[i].name, ingredients[j].name, StringComparison.OrdinalIgnoreCase)) {
     offered = true;
     count += inputs[i].howMuch;
    }
   }
   if (offered == false || count < ingredients[j].howMuch) {
    return null;
   }
  }
  return this;
 }
}

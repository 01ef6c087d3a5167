/*
 * Carries the inventory's items, as a ShortItem list, inside a save.
 */
using System.Collections.Generic;

[System.Serializable]
public class InventorySave
{
    public List<ShortItem> items = new List<ShortItem>();
}

/*
 * Holds one inventory entry: an id and stack count, plus the sprite, world object, name and
 * description used to show it.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
	public Sprite inventoryPic;
	public GameObject worldObj;
    public string id = "ID";
    public int count = 1;
    public string itemName = "Name";
    [TextAreaAttribute(1, 10)]
    public string description = string.Empty;

    public Item(string idx, int countx, Sprite inventoryPicx, GameObject worldObjx, string itemNamex, string descriptionx) 
    {
        id = idx;
        count = countx;
        inventoryPic = inventoryPicx;
        worldObj = worldObjx;
        itemName = itemNamex;
        description = descriptionx;
    }

    public ShortItem ToShortItem()
    {
        // Only id and count are carried into the ShortItem.
        ShortItem shortItem = new ShortItem(id, count);
        return shortItem;
    }

    public Item Clone()
    {
        // The new Item shares the same sprite and world object references rather than duplicating
        // them.
        Item clone = new Item(id, count, inventoryPic, worldObj, itemName, description);
        return clone;
    }
}

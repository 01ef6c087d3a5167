/*
 * AddKotel adds one "hajKotel" item, with its count set to 1, to the inventory.
 */
using UnityEngine;

public class Rokka : MonoBehaviour {

    void AddKotel()
    {
        var d = TheGame.instance.GetItem("hajKotel");
        d.count = 1;
        Inventory.instance.AddItem(d); 
    }

}

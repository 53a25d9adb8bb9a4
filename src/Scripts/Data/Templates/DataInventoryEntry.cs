/*
 * Serializable pair of item id and quantity; the parameterless constructor gives a placeholder id
 * and a quantity of zero.
 */
using UnityEngine;

[System.Serializable]
public class DataInventoryEntry
{
    public string ItemId;
    public int Quantity;
    

    public DataInventoryEntry()
    {
        ItemId = "TBD";
        Quantity = 0;
    }
    public DataInventoryEntry(string itemId, int quantity)
    {
        ItemId = itemId;
        Quantity = quantity;
    }
}

/*
 * Serializable record of one water type and a quantity of it.
 */
using UnityEngine;

[System.Serializable]
public class DataWaterEntry
{
    public E_WaterType WaterType;
    public float Quantity;

    public DataWaterEntry(E_WaterType type, float quantity)
    {
        WaterType = type;
        Quantity = quantity;
    }
}

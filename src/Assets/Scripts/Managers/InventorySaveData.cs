/*
 * Serializable wrapper for a list of item records, empty rather than null when new.
 */
using System.Collections.Generic;

[System.Serializable]
public class InventorySaveData
{
    public List<ItemSaveData> Items = new List<ItemSaveData>();
}

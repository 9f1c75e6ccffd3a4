/*
 * Serializable per-item record; its affix list starts empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemSaveData
{
    public int baseItemIndex;
    public bool wasCrafted;
    public int Quality;
    public string prefix;
    public string suffix;
    public List<AffixSaveData> affixes = new List<AffixSaveData>();
}

/*
 * Defines serializable data classes that group one party's saved state: a save timestamp,
 * per-character data, resource amounts, upgrade and building levels, and inventory. Every nested
 * object and collection starts non-null, so a fresh PartySaveData can be filled in without further
 * allocation.
 */
using System.Collections.Generic;

#region SAVEFILE MODELS
[System.Serializable]
public class PartySaveData
{
    public System.DateTime SaveTime;
    public List<CharacterSaveData> characters = new List<CharacterSaveData>();
    public ResourceSaveData resources = new ResourceSaveData();
    public UpgradeSaveData upgrades = new UpgradeSaveData();
    public InventorySaveData inventory = new InventorySaveData();
}

[System.Serializable]
public class ResourceSaveData
{
    public int gold;
    public int food;
    public int wood;
    public int ore;
    public int gem;
    public float time;
}

[System.Serializable]
public class AffixSaveData
{
    public float minRoll;
    public float maxRoll;
    public AffixStat affixStat;
    public int affixIndex;
    public PrefixOrSuffix prefixSuffix;
}

[System.Serializable]
public class UpgradeSaveData
{
    public Dictionary<UpgradeType, int> upgradeIncrementorLevels = new Dictionary<UpgradeType, int>();
    public List<int> buildingIncrementorLevels = new List<int>();
    public Dictionary<int, BuildingType> BuildingLocations = new Dictionary<int, BuildingType>();
}
#endregion

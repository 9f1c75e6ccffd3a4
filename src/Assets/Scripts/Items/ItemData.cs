/*
 * Describes an equipment item: its base and tier indices, slot and weapon kind, art, naming parts,
 * offense, defense and requirements, and its affixes both as lists and as per-stat dictionaries.
 * init turns a fresh instance into a copy of a template item. GetItemSaveData reduces an item to
 * the few fields that are saved.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class ItemData : ScriptableObject
{
    public string itemId;
    public string itemInstanceId;
    public int baseItemIndex;
    public int tieredSlotIndex;
    public int itemTier;
    public int Quality;
    public bool wasCrafted;

    public ItemSlot slot;
    public WeaponType weaponType;
    public OffhandType offhandType;
    public Sprite icon;
    public Sprite sprite;

    public string itemNameFormat;
    public string[] itemNameWords;
    public string prefix;
    public string suffix;

    public float Offense;
    public float Defense;
    public int LevelRequirement;
    public int STR_Requirement;
    public int DEX_Requirement;
    public int INT_Requirement;

    public List<AffixStatData> implicitMods = new List<AffixStatData>();
    public List<AffixStatData> possiblePrefixes = new List<AffixStatData>();
    public List<AffixStatData> possibleSuffixes = new List<AffixStatData>();

    public List<AffixData> implicitList = new List<AffixData>();
    public List<AffixData> affixList = new List<AffixData>();
    /// <summary>
    /// These are keyed by AffixStat, so each stat holds at most one affix here.
    /// </summary>
    public Dictionary<AffixStat, AffixData> implicits = new Dictionary<AffixStat, AffixData>();
    public Dictionary<AffixStat, AffixData> affixes = new Dictionary<AffixStat, AffixData>();

    // itemId and itemInstanceId belong to the instance: callers set them before init.
    public void init(ItemData source)
    {
        baseItemIndex = source.baseItemIndex;
        tieredSlotIndex = source.tieredSlotIndex;
        itemTier = source.itemTier;
        Quality = source.Quality;
        wasCrafted = source.wasCrafted;
        slot = source.slot;
        weaponType = source.weaponType;
        offhandType = source.offhandType;
        icon = source.icon;
        sprite = source.sprite;
        itemNameFormat = source.itemNameFormat;
        // The name-word array is assigned, not copied, so this item and its source share one
        // array.
        itemNameWords = source.itemNameWords;
        prefix = source.prefix;
        suffix = source.suffix;
        Offense = source.Offense;
        Defense = source.Defense;
        LevelRequirement = source.LevelRequirement;
        STR_Requirement = source.STR_Requirement;
        DEX_Requirement = source.DEX_Requirement;
        INT_Requirement = source.INT_Requirement;
        // Each list and dictionary is rebuilt as a new container, so adding or removing mods on
        // this item leaves the source's collections unchanged.
        implicitMods = new List<AffixStatData>(source.implicitMods);
        possiblePrefixes = new List<AffixStatData>(source.possiblePrefixes);
        possibleSuffixes = new List<AffixStatData>(source.possibleSuffixes);
        implicitList = new List<AffixData>(source.implicitList);
        affixList = new List<AffixData>(source.affixList);
        implicits = new Dictionary<AffixStat, AffixData>(source.implicits);
        affixes = new Dictionary<AffixStat, AffixData>(source.affixes);
    }

    public ItemSaveData GetItemSaveData()
    {
        ItemSaveData data = new ItemSaveData();
        // Only the base index, crafted flag, quality, name parts and affixList go into the save.
        // Tier, stats, requirements and implicits are not saved.
        data.baseItemIndex = baseItemIndex;
        data.wasCrafted = wasCrafted;
        data.Quality = Quality;
        data.prefix = prefix;
        data.suffix = suffix;
        foreach (AffixData affix in affixList)
        {
            data.affixes.Add(affix.GetAffixSaveData());
        }
        return data;
    }
}

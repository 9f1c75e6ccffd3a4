/*
 * Saves and restores one party's game state in a binary file in Unity's persistent data folder.
 * SaveGame collects characters, inventory items, resources, catch-up time and building and upgrade
 * levels from the game managers into a PartySaveData, then serializes it as a one-element list.
 * OnApplicationQuit calls SaveGame. ReadSaveFile deserializes that list through SaveFileBinder,
 * writes the first party's values back into the managers, optionally respawns buildings and fills
 * the dropdown. Building incrementor levels are stored by position, so IncrementorDict must
 * enumerate the same non-null incrementors in the same order at save and at load.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;


public class SaveManager : MonoBehaviour {
    /// <summary>
    /// ReadSaveFile fills this with one option per deserialized party; if it is not assigned,
    /// ReadSaveFile fails at ClearOptions.
    /// </summary>
    public Dropdown SelectedSaveDropDown;
    /// <summary>
    /// SaveGame and ClearSaveData replace this list. ReadSaveFile empties it before reading, so a
    /// failed read leaves no stale parties behind.
    /// </summary>
    public List<PartySaveData> saveData = new List<PartySaveData>();
    public string fileName = "playerInfo.dat";
    public string FullFileName {
        // Joined with "/", giving persistentDataPath + "/playerInfo.dat". Changing fileName moves
        // every save, read and clear together.
        get { return Application.persistentDataPath + "/" + fileName; }
    }
    public int currentPartyIndex = -1;


    // Use this for initialization
    public void Start() {
    }

    /// <summary>
    /// Each save record holds an index into itemManager.ItemList. That template is copied into a
    /// fresh ItemData by init, then the saved crafted flag, quality, prefix and suffix overwrite
    /// the copied values. Output order matches input order, and an index outside ItemList throws.
    /// </summary>
    public List<ItemData> GetListOfItemData(List<ItemSaveData> savedItems) {
        List<ItemData> itemDatas = new List<ItemData>();
        foreach (ItemSaveData itemSave in savedItems) {
            ItemData itemToCopy = ApplicationManager.instance.gameManager.itemManager.ItemList[itemSave.baseItemIndex];
            ItemData newItem = (ItemData)ScriptableObject.CreateInstance(typeof(ItemData));
            newItem.init(itemToCopy);
            newItem.wasCrafted = itemSave.wasCrafted;
            newItem.Quality = itemSave.Quality;
            newItem.prefix = itemSave.prefix;
            newItem.suffix = itemSave.suffix;
            // Both affix collections are replaced with empty ones, so only the saved affixes end
            // up on the item, whatever init set.
            newItem.affixList = new List<AffixData>();
            newItem.affixes = new Dictionary<AffixStat, AffixData>();
            foreach (AffixSaveData affix in itemSave.affixes) {
                AffixData affixCreation = (AffixData)ScriptableObject.CreateInstance(typeof(AffixData));
                // The saved rolls are cast to int, so any fractional part is dropped.
                affixCreation.rolledMaxValue = (int)affix.maxRoll;
                affixCreation.rolledMinValue = (int)affix.minRoll;
                affixCreation.affixStat = affix.affixStat;
                // affixIndex points into prefixList or suffixList depending on the saved flag, so
                // the same index means different stats on each side.
                if (affix.prefixSuffix == PrefixOrSuffix.Prefix) {
                    affixCreation.statData = ApplicationManager.instance.gameManager.itemManager.prefixList[affix.affixIndex];
                } else {
                    affixCreation.statData = ApplicationManager.instance.gameManager.itemManager.suffixList[affix.affixIndex];
                }
                newItem.affixList.Add(affixCreation);
                // Dictionary.Add throws ArgumentException if two saved affixes share an affixStat.
                newItem.affixes.Add(affixCreation.affixStat, affixCreation);
            }
            itemDatas.Add(newItem);
        }
        return itemDatas;
    }

    /// <summary>
    /// Converts in the opposite direction from GetListOfItemData: each item produces its own save
    /// record, in list order.
    /// </summary>
    public List<ItemSaveData> GetListOfItemSaveData(List<ItemData> items) {
        List<ItemSaveData> itemSaveDatas = new List<ItemSaveData>();
        foreach (ItemData item in items) {
            itemSaveDatas.Add(item.GetItemSaveData());
        }
        return itemSaveDatas;
    }

    // save & save time

    public void SaveGame() {
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Create(FullFileName);
        PartySaveData partySD = new PartySaveData();
        List<CharacterSaveData> characterSaveDatas = new List<CharacterSaveData>();
        foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters()) {
            // One save record is added per character returned by playerManager.
            partySD.characters.Add(character.characterData.GetSaveData());
        }
        partySD.inventory.Items = GetListOfItemSaveData(ApplicationManager.instance.gameManager.playerManager.InventoryItems);
        // Local wall-clock time. ReadSaveFile subtracts it from the clock at load to work out how
        // long the player was away.
        partySD.SaveTime = System.DateTime.Now;
        partySD.resources.gold = ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Gold];
        partySD.resources.food = ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food];
        partySD.resources.wood = ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Wood];
        partySD.resources.ore = ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Ore];
        partySD.resources.gem = ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Gem];
        // Unspent catch-up time is carried over and added to the offline time on the next load.
        partySD.resources.time = ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime;
        partySD.upgrades.buildingIncrementorLevels = new List<int>();
        partySD.upgrades.BuildingLocations = ApplicationManager.instance.gameManager.buildingManager.BuildingLocations;
        // One level is appended per non-null incrementor, in key enumeration order. No key is
        // written, so the list is positional.
        foreach (BuildingType buildingType in ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.Keys) {
            if (ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.ContainsKey(buildingType)) {
                Incrementor incrementor = ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[buildingType];
                if (incrementor != null) {
                    partySD.upgrades.buildingIncrementorLevels.Add(incrementor.data.currentLevel);
                }
            }
        }
        partySD.upgrades.upgradeIncrementorLevels = ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels;
        // Only one party is ever written, replacing whatever list was held.
        saveData = new List<PartySaveData>();
        saveData.Add(partySD);
        bf.Serialize(file, saveData);
        file.Close();
    }

    public void ReadSaveFromServer() {
    }

    public void ReadSaveFile(bool SpawnObjects = true) {
        float catchUpTime = 0;
        saveData = new List<PartySaveData>();
        if (File.Exists(FullFileName)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveFileBinder();
            FileStream file = File.Open(FullFileName, FileMode.Open);
            // A missing file, an empty file or a failed deserialize all leave saveData empty. A
            // type that SaveFileBinder rejects raises SerializationException, which the catch also
            // handles.
            if (file.Length > 0) {
                try {
                    saveData = (List<PartySaveData>)bf.Deserialize(file);

                } catch (Exception) {

                    saveData = new List<PartySaveData>();
                }
            }
            file.Close();
        }

        // With no saved party, manager state is left unchanged, buildings may still be loaded, and
        // the dropdown ends up with no options.
        if (saveData.Count > 0) {
            TimeSpan timeSpan = System.DateTime.Now - saveData[0].SaveTime;
            // Example: saved 7200 s ago with 5000 s stored gives 12200, which is capped to 60*180
            // = 10800 s (three hours).
            catchUpTime = Mathf.Min((float)timeSpan.TotalSeconds + saveData[0].resources.time, 60 * 180);
            ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime = catchUpTime;

            // Only the first party is applied; any others appear only in the dropdown.
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Gold] = saveData[0].resources.gold;
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Wood] = saveData[0].resources.wood;
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food] = saveData[0].resources.food;
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Ore] = saveData[0].resources.ore;
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Gem] = saveData[0].resources.gem;
            ApplicationManager.instance.gameManager.buildingManager.BuildingLocations = saveData[0].upgrades.BuildingLocations;
            int levelIndex = 0;  // SaveGame wrote a level for each incrementor, in this order
            foreach (BuildingType buildingType in ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.Keys) {
                if (ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.ContainsKey(buildingType)) {
                    Incrementor incrementor = ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[buildingType];
                    if (incrementor != null) {
                        // If fewer levels were saved than there are non-null incrementors now, the
                        // index runs past the list and throws ArgumentOutOfRangeException.
                        incrementor.SetLevel(saveData[0].upgrades.buildingIncrementorLevels[levelIndex++]);
                    }
                }
            }
            ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels = saveData[0].upgrades.upgradeIncrementorLevels;
        }

        // Runs after BuildingLocations is restored, so when a save existed the spawned buildings
        // follow the loaded layout.
        if (SpawnObjects) {
            ApplicationManager.instance.gameManager.buildingManager.LoadBuildings();
        }
        List<string> characterSetDescription = new List<string>();
        foreach (PartySaveData party in saveData) {
            // For example, a party of three gives "Characters: 3".
            characterSetDescription.Add("Characters: " + party.characters.Count);
        }
        SelectedSaveDropDown.ClearOptions();
        SelectedSaveDropDown.AddOptions(characterSetDescription);
    }

    /// <summary>
    /// Unity calls this on quit, so the current state overwrites the file each time the app closes.
    /// </summary>
    public void OnApplicationQuit() {
        SaveGame();
    }

    /// <summary>
    /// Writes an empty list instead of deleting the file. The file is then non-empty but
    /// deserializes to zero parties, so the next ReadSaveFile restores nothing.
    /// </summary>
    public void ClearSaveData() {
        saveData = new List<PartySaveData>();
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(FullFileName);
        bf.Serialize(file, saveData);
        file.Close();
    }

    public CharacterData CreateCharacter(CharacterSaveData data) {

        // Builds a CharacterData with new and lets LoadSaveData fill it from the saved record.
        CharacterData newCharacter = new CharacterData();
        newCharacter.LoadSaveData(data);
        return newCharacter;
    }
}

// Lets the save file build only the types a save holds, so an edited or replaced file builds nothing else.
public class SaveFileBinder : SerializationBinder {
    /// <summary>
    /// The binary formatter serializes a dictionary together with its comparer and key-value pairs,
    /// so those concrete types are listed alongside the save classes. Without them, loading a save
    /// containing the dictionaries would be rejected.
    /// </summary>
    static readonly HashSet<Type> SaveTypes = new HashSet<Type> {
        typeof(List<PartySaveData>), typeof(PartySaveData), typeof(List<CharacterSaveData>), typeof(CharacterSaveData),
        typeof(ResourceSaveData), typeof(UpgradeSaveData), typeof(InventorySaveData), typeof(List<ItemSaveData>),
        typeof(ItemSaveData), typeof(List<AffixSaveData>), typeof(AffixSaveData), typeof(AffixStat), typeof(PrefixOrSuffix),
        typeof(List<int>), typeof(Dictionary<UpgradeType, int>), typeof(KeyValuePair<UpgradeType, int>),
        EqualityComparer<UpgradeType>.Default.GetType(), typeof(UpgradeType), typeof(Dictionary<int, BuildingType>),
        typeof(KeyValuePair<int, BuildingType>), EqualityComparer<int>.Default.GetType(), typeof(BuildingType)
    };

    public override Type BindToType(string assemblyName, string typeName) {
        // Resolves the assembly-qualified name read from the stream. A name that resolves to
        // nothing gives null and is rejected, like any type outside the set.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !SaveTypes.Contains(type)) {
            throw new SerializationException("Not a save file type: " + typeName);
        }
        return type;
    }
}

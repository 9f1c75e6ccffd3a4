/*
 * Builds ItemData objects from server item records and edits their affixes. Awake files the base
 * items of ItemList into TieredItems by tier and slot and numbers the affix lists. Later lookups
 * depend on those positions, since server records hold a tier digit inside itemId, a slot and a
 * tier index that pick a base item, plus affix indices. Drop and craft requests go to the server
 * manager with OnGetItemDrop as callback, which builds the item, saves its rolls and equips it or
 * adds it to the mule. The affix-editing methods change an item in place, save its full affix
 * arrays, refresh the detail view and raise ModifiedItem.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemManager : MonoBehaviour
{
  public List<Color> QualityColors;

  /// <summary>
  /// An entry's position in each of these lists becomes the affixIndex stored with an item on the
  /// server, so reordering or removing entries changes what saved items resolve to.
  /// </summary>
  public List<AffixStatData> prefixList;
  public List<AffixStatData> suffixList;
  public List<AffixStatData> implicitList;

  public Color SuccessColor;
  public Color FailColor;

  public GameObject ItemsFoundCallToAction;
  public TextMeshProUGUI ItemsFoundCallToActionText;

  public AudioData lootSound;

  /// <summary>
  /// Lookups from an element to its increased-damage, flat-damage and resistance stat, filled in
  /// Awake for Physical, Fire, Water, Electric and Toxic.
  /// </summary>
  public Dictionary<ElementType, AffixStat> IncreasedDamageStatAffixByElement = new Dictionary<ElementType, AffixStat>();
  public Dictionary<ElementType, AffixStat> FlatDamageStatAffixByElement = new Dictionary<ElementType, AffixStat>();
  public Dictionary<ElementType, AffixStat> ResistanceStatAffixByElement = new Dictionary<ElementType, AffixStat>();

  /// <summary>
  /// Number of drops announced on the call-to-action banner since the last ResetNewItemCount.
  /// </summary>
  public int currentNewItemCount;

  /// <summary>
  /// Base item templates; Awake writes each entry's baseItemIndex and tieredSlotIndex onto these
  /// objects at startup.
  /// </summary>
  public List<ItemData> ItemList = new List<ItemData>();

  public List<ItemData> HeadItems = new List<ItemData>();
  public List<ItemData> ChestItems = new List<ItemData>();
  public List<ItemData> GloveItems = new List<ItemData>();
  public List<ItemData> BootItems = new List<ItemData>();
  public List<ItemData> RingItems = new List<ItemData>();
  public List<ItemData> AmuletItems = new List<ItemData>();
  public List<ItemData> Weapon1Items = new List<ItemData>();
  public List<ItemData> Weapon2Items = new List<ItemData>();
  public List<ItemData> CapeItems = new List<ItemData>();

  /// <summary>
  /// Base items grouped by tier, with keys 1 to 4 only, then by slot. An item's tieredSlotIndex is
  /// its position in its tier and slot list, and the server's itemTierIndex indexes the same list.
  /// </summary>
  public Dictionary<int, Dictionary<ItemSlot, List<ItemData>>> TieredItems = new Dictionary<int, Dictionary<ItemSlot, List<ItemData>>>();

  private void Awake()
  {
    IncreasedDamageStatAffixByElement.Add(ElementType.Physical, AffixStat.incPhysicalDmg);
    IncreasedDamageStatAffixByElement.Add(ElementType.Fire, AffixStat.incFireDmg);
    IncreasedDamageStatAffixByElement.Add(ElementType.Water, AffixStat.incWaterDmg);
    IncreasedDamageStatAffixByElement.Add(ElementType.Electric, AffixStat.incElectricDmg);
    IncreasedDamageStatAffixByElement.Add(ElementType.Toxic, AffixStat.incToxicDmg);

    FlatDamageStatAffixByElement.Add(ElementType.Physical, AffixStat.physicalDmg);
    FlatDamageStatAffixByElement.Add(ElementType.Fire, AffixStat.fireDmg);
    FlatDamageStatAffixByElement.Add(ElementType.Water, AffixStat.waterDmg);
    FlatDamageStatAffixByElement.Add(ElementType.Electric, AffixStat.electricDmg);
    FlatDamageStatAffixByElement.Add(ElementType.Toxic, AffixStat.toxicDmg);

    ResistanceStatAffixByElement.Add(ElementType.Physical, AffixStat.physicalResist);
    ResistanceStatAffixByElement.Add(ElementType.Fire, AffixStat.fireResist);
    ResistanceStatAffixByElement.Add(ElementType.Water, AffixStat.waterResist);
    ResistanceStatAffixByElement.Add(ElementType.Electric, AffixStat.electricResist);
    ResistanceStatAffixByElement.Add(ElementType.Toxic, AffixStat.toxicResist);

    // initialize tieredItem Dictionary
    TieredItems.Add(1, new Dictionary<ItemSlot, List<ItemData>>());
    TieredItems.Add(2, new Dictionary<ItemSlot, List<ItemData>>());
    TieredItems.Add(3, new Dictionary<ItemSlot, List<ItemData>>());
    TieredItems.Add(4, new Dictionary<ItemSlot, List<ItemData>>());

    // Every ItemList entry must have itemTier 1 to 4, or the lookup throws. Example: three tier-2
    // Head items get tieredSlotIndex 0, 1 and 2 in list order.
    for (int i = 0; i < ItemList.Count; i++)
    {
      ItemList[i].baseItemIndex = i;
      if (!TieredItems[ItemList[i].itemTier].ContainsKey(ItemList[i].slot))
      {
        TieredItems[ItemList[i].itemTier].Add(ItemList[i].slot, new List<ItemData>());
      }
      ItemList[i].tieredSlotIndex = TieredItems[ItemList[i].itemTier][ItemList[i].slot].Count;
      TieredItems[ItemList[i].itemTier][ItemList[i].slot].Add(ItemList[i]);
    }

    // affixIndex is the list position, matching the indices read back in
    // GetItemDataFromServerInstance.
    for (int i = 0; i < prefixList.Count; i++)
    {
      prefixList[i].affixIndex = i;
    }
    for (int i = 0; i < suffixList.Count; i++)
    {
      suffixList[i].affixIndex = i;
    }
    for (int i = 0; i < implicitList.Count; i++)
    {
      implicitList[i].affixIndex = i;
    }
  }

  public void ResetNewItemCount()
  {
    currentNewItemCount = 0;
  }

  /// <summary>
  /// Returns null when the response has no DroppedItem payload; otherwise the item is built and its
  /// affixes are sent to the server before it is returned.
  /// </summary>
  public ItemData ReadItemResponse(LogEventResponse response)
  {
    Debug.Log("ItemManager.ReadItemResponse");
    GSData data = response.ScriptData.GetGSData("DroppedItem");
    if (data != null)
    {
      return GenerateAndSaveItem(data);
    }
    return null;
  }

  public void OnGetItemDrop(LogEventResponse response)
  {
    Debug.Log("ItemManager.OnGetItemDrop");
    

    ItemData itemData = ReadItemResponse(response);

    if (itemData != null)
    {
      GSData data = response.ScriptData.GetGSData("DroppedItem");
      // A non-empty characterId equips the item on the character with that id; if no character
      // matches, the item is neither equipped nor added to the mule. A missing or empty id sends
      // it to the mule.
      string CharacterId = data.GetString("characterId");
      if (CharacterId != null && CharacterId.Length > 0)
      {
        List<Character> characterList =
          ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        foreach (Character character in characterList)
        {
          if (character.characterData.characterId == CharacterId)
          {
            character.EquipItem(itemData, true);
            break;
          }
        }
      }
      else
      {
        ApplicationManager.instance.gameManager.playerManager.AddItemToMule(itemData, null, false);     
      }
    }

  }
  
  /// <summary>
  /// ItemSlot.None is passed on when no slot is chosen; the reply goes through OnGetItemDrop like a
  /// random drop.
  /// </summary>
  public void CraftItem(int tier, ItemSlot slot = ItemSlot.None)
  {
    ApplicationManager.instance.serverManager.CraftItem(
      tier, slot, OnGetItemDrop);
  }

  public void GetRandomItem()
  {
    ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, OnGetItemDrop);

    // The banner count rises as soon as the request is sent, before and regardless of the server's
    // reply.
    AddNewItemFound();
  }

  /// <summary>
  /// With a callback given, OnGetItemDrop is not run for the reply, so the item is not built or
  /// placed by this class.
  /// </summary>
  public void GetRandomItem(Action<LogEventResponse> callback = null)
  {
    if (callback == null)
    {
      ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, OnGetItemDrop);
    }
    else
    {
      ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, callback);
    }
    
    AddNewItemFound();
  }

  public void AddNewItemFound()
  {
    ApplicationManager.instance.audioManager.PlaySound(lootSound);
    // The loot sound plays either way. With 20 or more inventory items the banner text only
    // becomes the localized "full" word; the count is not raised and the banner is not activated
    // here. Otherwise the count rises and the text reads, for example, "+3" followed by the
    // localized "items" word.
    if (ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count >= 20)
    {
      ItemsFoundCallToActionText.text = string.Format("{0}", 
        UIManager.Capitalize(
          ApplicationManager.instance.localizationManager.GetLocalizedValue("full")));
      return;
    }

    ItemsFoundCallToAction.SetActive(true);

    currentNewItemCount++;

    ItemsFoundCallToActionText.text = 
      string.Format("+{0} {1}", currentNewItemCount.ToString(), 
        ApplicationManager.instance.localizationManager.GetLocalizedValue("items"));
  }
  

  /// <summary>
  /// Rebuilds a saved item from its server record. A record without affixList is treated as new:
  /// its affixes are rolled and saved through GenerateAndSaveItem.
  /// </summary>
  public ItemData GetItemDataFromServerInstance(GSData itemInstance)
   {
    if (itemInstance.GetGSDataList("affixList") == null)
       {
         // generate and save item first
         return GenerateAndSaveItem(itemInstance);
       }

       // GetInt returns a nullable, so a record missing itemSlot or itemTierIndex throws on Value
       // here.
       ItemSlot itemSlot = (ItemSlot) itemInstance.GetInt("itemSlot").Value;
      
      // Tier comes from the itemId digit, stepped down by GetItemTier when that tier has no base
      // items for the slot.
      int itemTier = GetItemTier(itemInstance.GetString("itemId"), itemSlot);
      int itemQuality = GetItemQuality(itemInstance.GetString("itemId"));
      int tieredIndex = itemInstance.GetInt("itemTierIndex").Value;

      ItemData defaultItem = TieredItems[itemTier][itemSlot][tieredIndex];

      // Created with the base item's runtime type, so the built item has the same ItemData subtype
      // as its base.
      ItemData buildItem = (ItemData)ScriptableObject.CreateInstance(defaultItem.GetType());

      buildItem.itemId = itemInstance.GetString("itemId");
      buildItem.itemInstanceId = itemInstance.GetGSData("_id").GetString("$oid");
      
      buildItem.init(defaultItem);
      buildItem.Quality = itemQuality;

      // Only entries tagged Implicit are kept; indices past implicitList's end are skipped, and a
      // second entry with the same stat is dropped.
      List<GSData> implicitDataList = itemInstance.GetGSDataList("implicitList");

      if (implicitDataList != null)
      {
      foreach (GSData affixData in implicitDataList)
      {
        AffixData newAffix = ScriptableObject.CreateInstance<AffixData>();

        if (affixData.GetInt("prefixSuffix").Value == (int)PrefixOrSuffix.Implicit)
        {
          int affixIndex = affixData.GetInt("affixIndex").Value;

          if (implicitList.Count > affixIndex)
          {
            newAffix.statData = implicitList[affixIndex];
          }
          else
          {
            continue;
          }

          newAffix.init(itemTier, affixData.GetInt("maxRoll").Value, affixData.GetInt("minRoll").Value);

          if (!buildItem.implicits.ContainsKey(newAffix.statData.affixStat))
          {
            buildItem.implicits.Add(newAffix.statData.affixStat, newAffix);
            buildItem.implicitList.Add(newAffix);
          }
        }
      }
      }

        // affixList is known to be non-null here because a null list returned early above.
        List<GSData> affixList = itemInstance.GetGSDataList("affixList");

       
      foreach (GSData affixData in affixList)
      {
        AffixData newAffix = ScriptableObject.CreateInstance<AffixData>();

        // Any prefixSuffix value other than Prefix, Implicit included, is read from suffixList.
        if (affixData.GetInt("prefixSuffix").Value == (int)PrefixOrSuffix.Prefix)
        {
          int affixIndex = affixData.GetInt("affixIndex").Value;

          if (prefixList.Count > affixIndex)
          {
            newAffix.statData = prefixList[affixIndex];
          }
          else
          {
            continue;
          }
        }
        else
        {
          int affixIndex = affixData.GetInt("affixIndex").Value;

          if (suffixList.Count > affixIndex)
          {
            newAffix.statData = suffixList[affixIndex];
          }
          else
          {
            continue;
          }
        }

        newAffix.init(itemTier, 
          affixData.GetInt("maxRoll").Value, affixData.GetInt("minRoll").Value);

        // The first affix per stat wins; later duplicates are left out of both affixes and
        // affixList, keeping the two in step.
        if (!buildItem.affixes.ContainsKey(newAffix.statData.affixStat))
        {
          buildItem.affixes.Add(newAffix.statData.affixStat, newAffix);
          buildItem.affixList.Add(newAffix);
        }
      }

      return buildItem;
   }

  /// <summary>
  /// Builds a new item from a drop record, then converts its implicits and affixes to save data in
  /// list order and sends them to the server.
  /// </summary>
  public ItemData GenerateAndSaveItem(GSData item)
  {
    ItemData itemData = GetItemDataFromInstanceId(item);
    
    Debug.Log("GenerateAndSaveItem.CompletedItem: " + itemData.tieredSlotIndex);

    AffixSaveData[] implicitSaveDatas = new AffixSaveData[itemData.implicitList.Count];

    int i = 0;
    foreach (AffixData implicitData in itemData.implicitList)
    {
      implicitSaveDatas[i] = implicitData.GetAffixSaveData();
        i++;
     }
        
    AffixSaveData[] affixSaveDatas = new AffixSaveData[itemData.affixList.Count];

    i = 0;
    foreach (AffixData data in itemData.affixList)
    {
        affixSaveDatas[i] = data.GetAffixSaveData();
        i++;
    }

    ApplicationManager.instance.serverManager.SaveItemAffixes(itemData, affixSaveDatas, implicitSaveDatas);

    return itemData;
  }

  /// <summary>
  /// Reads quality from itemId with "Item" removed: a five-character remainder gives a two-digit
  /// quality from positions 3 and 4, otherwise position 3 alone. Example: A2B3Item reduces to A2B3,
  /// quality 3; A2B12Item reduces to A2B12, quality 12.
  /// </summary>
  public int GetItemQuality(string itemId)
  {
    char[] characters = itemId.Replace("Item", string.Empty).ToCharArray();

    int itemQuality = 0;

    if (characters.Length == 5)
    {
      itemQuality = Int32.Parse(characters[3].ToString() + characters[4].ToString());
    }
    else
    {
      itemQuality = Int32.Parse(characters[3].ToString());
    }


    return itemQuality;
  }

  /// <summary>
  /// Tier is the digit at position 1 of the reduced itemId and must be 1 to 4. If that tier has no
  /// base items for the slot it steps down, and once it reaches 1 or below it returns 1 without
  /// checking. Example: a tier-4 id whose slot exists only in tiers 1 and 3 returns 3.
  /// </summary>
  public int GetItemTier(string itemId, ItemSlot slot)
  {
    char[] characters = itemId.Replace("Item", string.Empty).ToCharArray();
  
    int itemTier = Int32.Parse(characters[1].ToString());
    while (!TieredItems[itemTier].ContainsKey(slot))
    {
      itemTier--;
      if (itemTier <= 1)
      {
        itemTier = 1;
        break;
      }
    }

    return itemTier;
  }

  /// <summary>
  /// Builds a newly dropped item. The slot comes from the record or is picked at random, and a
  /// missing itemTierIndex stays -1 so CreateItemOfType picks a random base item within the tier
  /// and slot.
  /// </summary>
  public ItemData GetItemDataFromInstanceId(GSData item)
  {
    string itemInstanceId = item.GetGSData("_id").GetString("$oid");
    string itemId = item.GetString("itemId");

    int itemQuality = -1;
    int itemTier = -1;
    int itemTierIndex = -1;

    if (item.ContainsKey("itemTierIndex"))
    {
      itemTierIndex = item.GetInt("itemTierIndex").Value;
      Debug.Log("GetItemDataFromInstance itemTierIndex: " + itemTierIndex);
    }
    else
    {
      Debug.Log("GetItemDataFromInstance no itemTierIndex key");
    }

    ItemSlot itemSlot = ItemSlot.None;

    if (item.ContainsKey("itemSlot"))
    {
      itemSlot = (ItemSlot) item.GetInt("itemSlot").Value;
    }
    else
    {
      // just determine a random item slot
      itemSlot = (ItemSlot) UnityEngine.Random.Range(0, 
        Enum.GetValues(typeof(ItemSlot)).GetLength(0) - 1);
    }

    // Integer Random.Range excludes its upper bound, so a random slot is cast from 0 up to the
    // enum's member count minus two. Ring2 is folded into Ring1, so rings use the Ring1 base
    // lists.
    if (itemSlot == ItemSlot.Ring2)
    {
      itemSlot = ItemSlot.Ring1;
    }

    itemTier = GetItemTier(itemId, itemSlot);
    itemQuality = GetItemQuality(itemId);
  
    return CreateItemOfType(itemInstanceId, itemId, itemSlot, 0, itemQuality, itemTier, itemTierIndex);
  }

  /// <summary>
  /// Creates a rolled item from a base item in TieredItems[tier][slot]; that tier must have a list
  /// for the slot, and a setTierIndex of -1 picks a random entry. Unity's global random state is
  /// reseeded from the clock on each call, which also changes the sequence seen by any other
  /// UnityEngine.Random user.
  /// </summary>
  private ItemData CreateItemOfType(
    string itemInstanceId,
    string itemId,
    ItemSlot slot,
    int spendAmt = 0, int setQuality = -1, int setTier = -1, int setTierIndex = -1)
  {
    Debug.Log("Creating Item Of Type " + slot.ToString());

    int seed = (int)(DateTime.Now.Ticks/4);

    UnityEngine.Random.InitState(seed);
    Debug.Log("itemInstanceId: " + itemInstanceId);
    int itemQuality = setQuality;

    int itemTier = setTier;

    int tierIndex = setTierIndex;
    if (tierIndex == -1)
    {
      Debug.Log("Selecting random tierIndex out of " + TieredItems[itemTier][slot].Count + " possible.");
      tierIndex = UnityEngine.Random.Range(0, TieredItems[itemTier][slot].Count);
    }
    // generate random item within tier

    ItemData selectedItem = TieredItems[itemTier][slot][tierIndex];

    Debug.Log("TierIndex: " + tierIndex);

    ItemData buildItem = (ItemData)ScriptableObject.CreateInstance(selectedItem.GetType());

    buildItem.itemId = itemId;
    buildItem.itemInstanceId = itemInstanceId;

    buildItem.init(selectedItem);
    buildItem.Quality = itemQuality;
    
    if (buildItem.Quality > 1)
    {
      buildItem.prefix = string.Empty;
    }
    if (buildItem.Quality > 5)
    {
      buildItem.suffix = string.Empty;
    }

    // Initialize Stats
    foreach (AffixStatData data in selectedItem.implicitMods)
    {
      AffixData affixData = ScriptableObject.CreateInstance<AffixData>();
      affixData.statData = data;

      affixData.init(buildItem.itemTier);

      buildItem.implicits.Add(affixData.statData.affixStat, affixData);
      buildItem.implicitList.Add(affixData);
    }

    List<AffixStatData> possiblePrefix = selectedItem.possiblePrefixes;
    List<AffixStatData> possibleSuffix = selectedItem.possibleSuffixes;

    // Rolls Quality minus one affixes, at most six: the first three from the base item's prefixes,
    // the rest from its suffixes. Example: Quality 5 rolls 3 prefixes and 1 suffix, Quality 1
    // rolls none, and Quality 9 is capped at 6. A repeated stat is dropped, so an item can end
    // with fewer affixes than rolls.
    for (int i = 0; i < buildItem.Quality - 1 && i < 6; i++)
    {
      AffixData affixData = ScriptableObject.CreateInstance<AffixData>();

      if (i < 3)
      {
        affixData.statData = possiblePrefix[UnityEngine.Random.Range(0, possiblePrefix.Count)];
      }
      else
      {
        affixData.statData = possibleSuffix[UnityEngine.Random.Range(0, possibleSuffix.Count)];
      }

      affixData.init(buildItem.itemTier);

      if (!buildItem.affixes.ContainsKey(affixData.statData.affixStat))
      {
        buildItem.affixes.Add(affixData.statData.affixStat, affixData);
        buildItem.affixList.Add(affixData);
      }
    }

    return buildItem;
  }

  /// <summary>
  /// Dropdown index 0 means tier 1, and the slot dropdown index is cast straight to ItemSlot, so
  /// its options must follow the enum order. Price level 0 is charged before the server request,
  /// and the room check uses the same limit of 20 as AddNewItemFound.
  /// </summary>
  public void CraftItem(TMP_Dropdown CraftTier, TMP_Dropdown CraftSlot, TextMeshProUGUI CraftMessage)
  {
    PriceData pricing = GetCraftingPrice(CraftTier.value + 1);
    
    Dictionary<ResourceType, int> prices = 
      pricing.GetPrices(0);

    // can we afford this price level 0
    if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(pricing, 0))
    {
      if (ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count < 20)
      {
        // charge price level 0
        pricing.ChargePrice(0);
        // invoke server
        ApplicationManager.instance.gameManager.itemManager.CraftItem(CraftTier.value + 1, (ItemSlot) CraftSlot.value);
      }
      else
      {
        CraftMessage.text = "You don't have enough room.";
        CraftMessage.color = FailColor;
      }
    }
    else
    {
      CraftMessage.text = "You don't have enough resources.";
      CraftMessage.color = FailColor;
    }   
  }

  /// <summary>
  /// Builds a single-resource Ore price of 10 to the power of the tier, with the tier raised to at
  /// least 1: tier 1 costs 10, tier 3 costs 1000, and tier 0 or below also costs 10.
  /// </summary>
  public PriceData GetCraftingPrice(int itemTier)
  {
    PriceData pricing = ScriptableObject.CreateInstance<PriceData>();
  
    int price = (int) Mathf.Pow(10, Mathf.Max(itemTier  , 1));
  
    pricing.Resources.Add(ResourceType.Ore);

    pricing.PriceExponents.Add(1f);
    pricing.PricesPerLevel.Add(0);

    pricing.Prices.Add(price);

    return pricing;
  }

  /// <summary>
  /// Raises quality by rewriting the digits before "Item" in itemId, so quality 9 turns a 9Item
  /// ending into 10Item, which GetItemQuality then reads as two digits. No affix is rolled for the
  /// new quality. The server request gets the item with the new id while Quality still holds the
  /// old value; Quality is raised afterwards.
  /// </summary>
  public void IncreaseItemQuality(ItemData item)
  {
    int itemQuality = item.Quality;
    string newId = item.itemId.Replace(string.Format("{0}Item", itemQuality.ToString()), string.Format("{0}Item", (itemQuality + 1)));

    item.itemId = newId;
    
    ApplicationManager.instance.serverManager.IncreaseItemQuality(item); 

    item.Quality++;
    ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
    ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
  }

  /// <summary>
  /// Adds one random affix when the item has fewer than six. Candidates are copies of the base
  /// item's prefix and suffix lists, found through tier, slot and tieredSlotIndex, with stats the
  /// item already has removed, so the base lists are untouched. A prefix is chosen while the item
  /// has fewer than three prefixes and a candidate remains, otherwise a suffix. The whole affix and
  /// implicit arrays are then saved.
  /// </summary>
  public void AddPropertyToItem(ItemData item)
  {
    if (item.affixList.Count < 6)
    {
      System.Random random = new System.Random();
      ItemData baseItem = TieredItems[item.itemTier][item.slot][item.tieredSlotIndex];  
      List<AffixStatData> possiblePrefix = new List<AffixStatData>();
      List<AffixStatData> possibleSuffix = new List<AffixStatData>();

      possiblePrefix.AddRange(baseItem.possiblePrefixes);
      possibleSuffix.AddRange(baseItem.possibleSuffixes);

      for (int i = possiblePrefix.Count - 1; i >= 0; i--)
      {
        AffixStatData statData = possiblePrefix[i];
        if (item.affixes.ContainsKey(statData.affixStat))
        {
          possiblePrefix.Remove(statData);
        }
      }

      for (int i = possibleSuffix.Count - 1; i >= 0; i--)
      {
        AffixStatData statData = possibleSuffix[i];
        if (item.affixes.ContainsKey(statData.affixStat))
        {
          possibleSuffix.Remove(statData);
        }
      }

      int prefixCount = 0;
      foreach (AffixData data in item.affixList)
      {
        if (data.statData.prefixSuffix == PrefixOrSuffix.Prefix)
        {
          prefixCount++;
        }
      }

      AffixData affixData = ScriptableObject.CreateInstance<AffixData>();

      if (prefixCount < 3 && possiblePrefix.Count > 0)
      {
        affixData.statData = possiblePrefix[random.Next(0, possiblePrefix.Count)];
      }
      else
      {
        affixData.statData = possibleSuffix[random.Next(0, possibleSuffix.Count)];
      }

      affixData.init(item.itemTier);

      if (!item.affixes.ContainsKey(affixData.statData.affixStat))
      {
        item.affixes.Add(affixData.statData.affixStat, affixData);
        item.affixList.Add(affixData);
      }
      
      AffixSaveData[] affixSaveDatas = new AffixSaveData[item.affixList.Count];

      int index = 0;
      foreach (AffixData af in item.affixList)
      {
        affixSaveDatas[index] = af.GetAffixSaveData();
        index++;
      }
        
      AffixSaveData[] implicitSaveDatas = new AffixSaveData[item.implicitList.Count];

      index = 0;
      foreach (AffixData implicitData in item.implicitList)
      {
        implicitSaveDatas[index] = implicitData.GetAffixSaveData();
        index++;
      }

      ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixSaveDatas, implicitSaveDatas);

      ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
      ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
    }

  }

  /// <summary>
  /// Removes one affix picked at random, then saves the remaining affixes with the unchanged
  /// implicits; an item with no affixes is left alone.
  /// </summary>
  public void RemovePropertyFromItem(ItemData item)
  {
    if (item.affixList.Count > 0)
    {
      System.Random random = new System.Random();
      AffixData targetAffix = item.affixList[random.Next(0, item.affixList.Count)];

      item.affixes.Remove(targetAffix.affixStat);
      item.affixList.Remove(targetAffix);

      AffixSaveData[] affixSaveDatas = new AffixSaveData[item.affixList.Count];

      int i = 0;
      foreach (AffixData af in item.affixList)
      {
        affixSaveDatas[i] = af.GetAffixSaveData();
        i++;
      }
        
      AffixSaveData[] implicitSaveDatas = new AffixSaveData[item.implicitList.Count];

      i = 0;
      foreach (AffixData implicitData in item.implicitList)
      {
        implicitSaveDatas[i] = implicitData.GetAffixSaveData();
        i++;
      }

      ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixSaveDatas, implicitSaveDatas);

      ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
      ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
    }
  }

  /// <summary>
  /// Clears every affix but keeps implicits, saving an empty affix array; an item with no affixes
  /// is left alone and nothing is saved.
  /// </summary>
  public void RemoveAllPropertiesFromItem(ItemData item)
  {
    if (item.affixList.Count > 0)
    {
      System.Random random = new System.Random();

      item.affixes.Clear();
      item.affixList.Clear();

      AffixSaveData[] affixSaveDatas = new AffixSaveData[0];

      AffixSaveData[] implicitSaveDatas = new AffixSaveData[item.implicitList.Count];

      int i = 0;
      foreach (AffixData implicitData in item.implicitList)
      {
        implicitSaveDatas[i] = implicitData.GetAffixSaveData();
        i++;
      }

      ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixSaveDatas, implicitSaveDatas);

      ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
      ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
    }
  }

  /// <summary>
  /// Rerolls affixes by building a throwaway item from the same base item, tier and quality, then
  /// taking its affix collections by reference. Implicits, itemId, prefix and suffix stay as they
  /// were. The throwaway item's instance id has a random number appended and is never stored on the
  /// original.
  /// </summary>
  public void RandomizeItem(ItemData item)
  {
    System.Random random = new System.Random();

   

    string instanceId = item.itemInstanceId;

    ItemData newItem = CreateItemOfType(instanceId + random.Next().ToString(), 
      item.itemId, item.slot, 0, 
      item.Quality, item.itemTier,
      item.tieredSlotIndex);

    // copy affixes from new item to old item

    item.affixes = newItem.affixes;
    item.affixList = newItem.affixList;

    AffixSaveData[] affixSaveDatas = new AffixSaveData[newItem.affixList.Count];

    int i = 0;
    foreach (AffixData af in item.affixList)
    {
      affixSaveDatas[i] = af.GetAffixSaveData();
      i++;
    }
        
    AffixSaveData[] implicitSaveDatas = new AffixSaveData[item.implicitList.Count];

    i = 0;
    foreach (AffixData implicitData in item.implicitList)
    {
      implicitSaveDatas[i] = implicitData.GetAffixSaveData();
      i++;
    }

    ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixSaveDatas, implicitSaveDatas);

    ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
    ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
  }

}

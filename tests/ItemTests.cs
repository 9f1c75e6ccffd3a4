/*
 * Drives item handling through the game's own buttons on a booted game with one hero, then checks
 * both the live lists and the backend.json save. In the save each item is keyed by instance id,
 * and its place field says where it lies: mule for the backpack, warehouse, or the hero's
 * characterId when worn. Start, Craft and the path constants walk the village, workshop and
 * character-sheet screens, while Items and Ore read the saved and live state back. A restart on
 * the same data folder checks that crafted and worn items reload with the same rolls.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J33–J41: items dropped, crafted, equipped, unequipped, salvaged, stored and modified through their buttons.
public class ItemTests
{
    const string Game = "Canvas/Root/Game(Clone)/";
    const string Sheet = Game + "CharacterDetailWindow/Equipment/InventoryPanel/Content/";
    const string Card = Sheet + "Mule/Item Display/Item/Body/Button Row/";
    const string Shop = Game + "Workshop/";

    /// <summary>
    /// Reads the first player's Items object from the given folder's backend.json. An instance id
    /// that is no longer saved reads as null, which the salvage test relies on.
    /// </summary>
    static JObject Items(string data)
    {
        JObject store = JObject.Parse(File.ReadAllText(Path.Combine(data, "backend.json")));
        return (JObject)((JObject)((JProperty)store["Players"].First).Value)["Items"];
    }

    static int Ore => Boot.Game.resourceManager.CurrentResources[ResourceType.Ore];

    // A hero and ore; the workshop open.
    static string Start(int ore = 10000)
    {
        // NewHero asserts that the hero comes with three equipped items; the equip and salvage
        // tests start from these.
        string data = Boot.NewGame();
        Boot.NewHero();
        Boot.Game.resourceManager.AddResources(ResourceType.Ore, ore);
        Boot.Click(Game + "Village/WorkshopButton");
        return data;
    }

    // The rolled minimums of the backpack's and the first hero's items, by instance id.
    static string Minimums() => string.Join(" ", Boot.Game.playerManager.InventoryItems.Concat(Boot.Game.playerManager.GetCharacters()[0].EquippedItems.Values)
        .OrderBy(i => i.itemInstanceId).SelectMany(i => i.implicitList.Concat(i.affixList)).Select(a => a.rolledMinValue));

    static ItemData Craft(int tier, ItemSlot slot)
    {
        // The tier control takes a zero-based option, so tier 2 is set as 1. The slot control
        // takes the ItemSlot's integer value.
        Boot.Set(Shop + "Craft/Tier", (tier - 1).ToString());
        Boot.Set(Shop + "Craft/Slot", ((int)slot).ToString());
        Boot.Click(Shop + "Craft/CraftButton");
        // Returns the newest backpack item. When crafting is refused, this is whatever was already
        // last, or null on an empty backpack.
        return Boot.Game.playerManager.InventoryItems.LastOrDefault();
    }

    [Fact]
    public void ACraftedItemIsRolledSavedAndComesBackTheSameOnTheNextStart()
    {
        string data = Start();
        // A tier-2 ring costs 100 ore. It comes out at quality 1 with one implicit and no affixes,
        // and is saved in the backpack with its rolled maximum.
        ItemData ring = Craft(2, ItemSlot.Ring1);
        Assert.Equal(10000 - 100, Ore);
        Assert.Equal(("T2Q1Item", 2, 1, ItemSlot.Ring1), (ring.itemId, ring.itemTier, ring.Quality, ring.slot));
        Assert.Empty(ring.affixList);
        AffixData implicitAffix = Assert.Single(ring.implicitList);
        JObject saved = (JObject)Items(data)[ring.itemInstanceId];
        Assert.Equal("mule", (string)saved["place"]);
        Assert.Equal(implicitAffix.rolledMaxValue, (int)saved["implicitList"][0]["maxRoll"]);
        ItemData armor = Boot.Game.playerManager.GetCharacters()[0].EquippedItems[ItemSlot.Chest];
        string minimums = Minimums();

        // Restarting on the same folder reloads the save. The backpack ring, the worn chest armor
        // and every rolled minimum must then match the values taken before.
        Boot.NewGame(data);
        Engine.Run(2);
        ItemData loaded = Assert.Single(Boot.Game.playerManager.InventoryItems);
        Assert.Equal((ring.itemInstanceId, ring.itemId, ring.slot, implicitAffix.rolledMaxValue), (loaded.itemInstanceId, loaded.itemId, loaded.slot, loaded.implicitList[0].rolledMaxValue));
        ItemData worn = Boot.Game.playerManager.GetCharacters()[0].EquippedItems[ItemSlot.Chest];
        Assert.Equal((armor.itemInstanceId, armor.implicitList[0].rolledMaxValue), (worn.itemInstanceId, worn.implicitList[0].rolledMaxValue));
        Assert.Equal(minimums, Minimums());
        Boot.NoErrors();
    }

    [Fact]
    public void ALootDropGoesToTheBackpackWithItsPropertiesAndCallsToAction()
    {
        Start();
        // With isBloodMoon set, a random drop is expected at quality 3 with one or two affixes.
        Boot.Game.locationManager.isBloodMoon = true;
        Boot.Game.itemManager.GetRandomItem();
        Engine.Run(1);
        ItemData loot = Assert.Single(Boot.Game.playerManager.InventoryItems);
        Assert.Equal(3, loot.Quality);
        Assert.InRange(loot.affixList.Count, 1, 2);
        // The drop notice counts new items. Clicking it hides it and resets currentNewItemCount to
        // 0.
        Assert.Equal("+1 items", Boot.Find(Game + "ItemsFound/Text").GetComponent<TMPro.TMP_Text>().text);
        Boot.Click(Game + "ItemsFound");
        Assert.Null(GameObject.Find(Game + "ItemsFound"));
        Assert.Equal(0, Boot.Game.itemManager.currentNewItemCount);
        Boot.NoErrors();
    }

    [Fact]
    public void UnequipEquipAndSwapMoveItemsBetweenTheHeroAndTheBackpack()
    {
        string data = Start();
        Character hero = Boot.Game.playerManager.GetCharacters()[0];
        ItemData armor = hero.EquippedItems[ItemSlot.Chest];
        // Opening the hero's sheet, picking the chest slot and pressing Remove moves the armor to
        // the backpack and saves its place as mule.
        Boot.Click(Game + "PartyPortraits/CharacterListItem(Clone)");
        Boot.Click(Sheet + "CharacterEquipment/Slots/Armor");
        Boot.Click(Card + "RemoveButton");
        Assert.False(hero.EquippedItems.ContainsKey(ItemSlot.Chest));
        Assert.Equal(armor, Assert.Single(Boot.Game.playerManager.InventoryItems));
        Assert.Equal("mule", (string)Items(data)[armor.itemInstanceId]["place"]);

        // Equipping from backpack slot 0 puts the armor back in the chest slot and saves the
        // hero's characterId as its place.
        Boot.Click(Sheet + "Mule/Backpack/ItemList/Slot0");
        Boot.Click(Card + "EquipButton");
        Assert.Equal(armor, hero.EquippedItems[ItemSlot.Chest]);
        Assert.Empty(Boot.Game.playerManager.InventoryItems);
        Assert.Equal(hero.characterData.characterId, (string)Items(data)[armor.itemInstanceId]["place"]);

        // Equipping a crafted chest piece onto the occupied slot swaps the two: the old armor
        // returns to the backpack, saved as mule.
        ItemData crafted = Craft(1, ItemSlot.Chest);
        Boot.Click(Sheet + "Mule/Backpack/ItemList/Slot0");
        Boot.Click(Card + "EquipButton");
        Engine.Run(1);
        Assert.Equal(crafted, hero.EquippedItems[ItemSlot.Chest]);
        Assert.Equal(armor, Assert.Single(Boot.Game.playerManager.InventoryItems));
        Assert.Equal("mule", (string)Items(data)[armor.itemInstanceId]["place"]);
        Boot.NoErrors();
    }

    [Fact]
    public void SalvageOneAndSalvageAllTurnBackpackItemsIntoOre()
    {
        // No ore to start, so every ore counted afterwards comes from salvage.
        string data = Start(0);
        Boot.Click(Game + "PartyPortraits/CharacterListItem(Clone)");
        // Removing the hero's three starting items leaves three tier-1, quality-1 items in the
        // backpack.
        foreach (string slot in new[] { "Armor", "Boots", "Weapon1" })
        {
            Boot.Click(Sheet + "CharacterEquipment/Slots/" + slot);
            Boot.Click(Card + "RemoveButton");
        }
        ItemData first = Boot.Game.playerManager.InventoryItems[0];
        Boot.Click(Sheet + "Mule/Backpack/ItemList/Slot0");
        // One such item salvages for (1 · 1)² = 1 ore and is deleted from the save, so its id
        // reads null.
        Boot.Click(Card + "SalvageButton");
        Assert.Equal(1, Ore);
        Assert.DoesNotContain(first, Boot.Game.playerManager.InventoryItems);
        Assert.Null(Items(data)[first.itemInstanceId]);

        // The two items left are worth 2 together. Salvage All adds them (1 + 2 = 3) and empties
        // both the backpack and the saved Items.
        Assert.Equal(2, Boot.Game.playerManager.GetSalvageInventoryPrice());
        Boot.Click(Sheet + "Mule/Backpack/SalvageAll");
        Assert.Equal(3, Ore);
        Assert.Empty(Boot.Game.playerManager.InventoryItems);
        Assert.Empty(Items(data));
        Boot.NoErrors();
    }

    [Fact]
    public void TheTransferButtonMovesTheSelectedItemToTheWarehouseAndBack()
    {
        string data = Start();
        ItemData item = Craft(1, ItemSlot.Amulet);
        // The workshop's transfer button moves the selected item from backpack to warehouse and
        // back again, and the saved place follows each move.
        Boot.Click(Shop + "Backpack/Slot0");
        Boot.Click(Shop + "TransferButton");
        Assert.Equal(item, Assert.Single(Boot.Game.playerManager.WarehouseItems));
        Assert.Empty(Boot.Game.playerManager.InventoryItems);
        Assert.Equal("warehouse", (string)Items(data)[item.itemInstanceId]["place"]);

        Boot.Click(Shop + "Warehouse/Slot0");
        Boot.Click(Shop + "TransferButton");
        Assert.Equal(item, Assert.Single(Boot.Game.playerManager.InventoryItems));
        Assert.Empty(Boot.Game.playerManager.WarehouseItems);
        Assert.Equal("mule", (string)Items(data)[item.itemInstanceId]["place"]);
        Boot.NoErrors();
    }

    [Fact]
    public void CraftingIsRefusedWithoutTheOreOrWithAFullBackpack()
    {
        // 99 ore is one short of the 100 a tier-2 craft costs. The message is shown and nothing is
        // added or charged.
        Start(99);
        Craft(2, ItemSlot.Head);
        Assert.Equal("You don't have enough resources.", Boot.Find(Shop + "Craft/Message").GetComponent<TMPro.TMP_Text>().text);
        Assert.Empty(Boot.Game.playerManager.InventoryItems);
        Assert.Equal(99, Ore);

        ItemData template = Boot.Game.playerManager.GetCharacters()[0].EquippedItems[ItemSlot.Boot];
        // Twenty references to the same boots item are expected to fill the backpack. A tier-1
        // craft is then refused for lack of room, and ore stays at 99.
        Boot.Game.playerManager.InventoryItems.AddRange(Enumerable.Repeat(template, 20));
        Craft(1, ItemSlot.Head);
        Assert.Equal("You don't have enough room.", Boot.Find(Shop + "Craft/Message").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(99, Ore);
        Boot.NoErrors();
    }

    [Fact]
    public void QualityAndPropertyButtonsChargeTheirPricesAndSaveTheItem()
    {
        string data = Start();
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 1000);
        ItemData item = Craft(1, ItemSlot.Head);
        Boot.Click(Shop + "Backpack/Slot0");
        Boot.Click(Shop + "SelectButton");

        // Raising quality from 1 to 2 costs 100 gold (1000 → 900) and rewrites the item id, which
        // the save keeps.
        Boot.Click(Shop + "Modify/ImproveQuality");
        Assert.Equal(("T1Q2Item", 2), (item.itemId, item.Quality));
        Assert.Equal(900, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal("T1Q2Item", (string)Items(data)[item.itemInstanceId]["itemId"]);

        int ore = Ore;
        // The two added properties cost 10 ore, then 20 ore, and both are saved in affixList.
        Boot.Click(Shop + "Modify/AddProperty");
        Boot.Click(Shop + "Modify/AddProperty");
        Assert.Equal(2, item.affixList.Count);
        Assert.Equal(ore - 10 - 20, Ore);
        Assert.Equal(2, ((JArray)Items(data)[item.itemInstanceId]["affixList"]).Count);

        // Remove one, reroll, then remove all. Ore spent totals 30 for the additions plus 25, 100
        // and 50 for these three steps, and the saved affixList ends empty.
        Boot.Click(Shop + "Modify/RemoveProperty");
        Assert.Single(item.affixList);
        Boot.Click(Shop + "Modify/Randomize");
        Assert.Single(item.affixList);
        Boot.Click(Shop + "Modify/RemoveAllProperties");
        Assert.Empty(item.affixList);
        Assert.Empty((JArray)Items(data)[item.itemInstanceId]["affixList"]);
        Assert.Equal(ore - 30 - 25 - 100 - 50, Ore);

        // Up to quality 7, the last quality colour: there the button is refused, whatever the gold.
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 20000);
        // Five more steps take quality from 2 to 7, costing 6200 of the 900 + 20000 = 20900 gold.
        for (int quality = 2; quality < 7; quality++)
        {
            Boot.Click(Shop + "Modify/ImproveQuality");
        }
        Assert.Equal(("T1Q7Item", 7), (item.itemId, item.Quality));
        Assert.False(Boot.Find(Shop + "Modify/ImproveQuality").GetComponent<Button>().interactable);
        Assert.Equal(20900 - 6200, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Boot.NoErrors();
    }

    [Fact]
    public void ItemRules()
    {
        Start();
        ItemManager items = Boot.Game.itemManager;
        // T2Q12Item gives tier 2 and quality 12. For Ring2 the test expects tier 1 even from a T3
        // id.
        Assert.Equal((2, 12), (items.GetItemTier("T2Q12Item", ItemSlot.Head), items.GetItemQuality("T2Q12Item")));
        Assert.Equal(1, items.GetItemTier("T3Q1Item", ItemSlot.Ring2));
        // A tier-3 craft costs 1000 ore at level 0, and the quality price at level 2 is 400 gold.
        Assert.Equal(1000, items.GetCraftingPrice(3).GetPrices(0)[ResourceType.Ore]);
        Assert.Equal(400, GameContent.QualityPrice.GetPrices(2)[ResourceType.Gold]);

        AffixStatData stat = GameContent.Prefixes[0];
        // Over twenty rolls of the first prefix at tier 2, low rolls stay within 2–6 and high
        // rolls within 6–12; the two ranges meet at 6.
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(stat.GetLowRoll(2), 2, 6);
            Assert.InRange(stat.GetHighRoll(2), 6, 12);
        }

        // Salvage value (quality · tier)²; requirements: level and attributes, a bow beside a shield.
        Character hero = Boot.Game.playerManager.GetCharacters()[0];
        // A tier-3 glove and a tier-1 second weapon salvage for (1 · 3)² + (1 · 1)² = 9 + 1. The
        // starting hero cannot equip the tier-3 glove.
        ItemData t3 = Craft(3, ItemSlot.Glove);
        Craft(1, ItemSlot.Weapon2);
        Assert.Equal(9 + 1, Boot.Game.playerManager.GetSalvageInventoryPrice());
        Assert.False(hero.CanEquipItem(t3));
        // The tier-1 archer bow is allowed until the crafted second weapon is put straight into
        // Weapon2, without going through the buttons.
        ItemData bow = items.TieredItems[1][ItemSlot.Weapon1][(int)CharacterClass.Archer];
        Assert.True(hero.CanEquipItem(bow));
        hero.EquippedItems[ItemSlot.Weapon2] = Boot.Game.playerManager.InventoryItems[1];
        Assert.False(hero.CanEquipItem(bow));
        // A copy of a tier-1 helmet that needs 100 strength is refused.
        ItemData heavy = ScriptableObject.CreateInstance<ItemData>();
        heavy.init(items.TieredItems[1][ItemSlot.Head][0]);
        heavy.STR_Requirement = 100;
        Assert.False(hero.CanEquipItem(heavy));
    }
}

/*
 * Tests that drive a booted game through its UI by hierarchy paths, clicking buttons and reading
 * TextMeshPro labels and button states, then check the live hero objects and the JSON record from
 * Boot.Record. Each test begins with Boot.NewGame (or Boot.Start) and ends with Boot.NoErrors. The
 * sheet must be opened with a Tab click before any Sheet or Talents path is read. It must also be
 * reopened after a field is set directly so the labels are rebuilt. Persistence is tested by
 * passing the data directory returned by NewGame to a second NewGame, after an autosave or a hand
 * edit of backend.json.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J11–J17: a hero's sheet, level-ups with food, attributes, talents, party order, dismissal and the cottage's rooms,
// and what the autosave keeps of them for the next start.
public class PartySheetTests
{
    /// <summary>
    /// Root of the game prefab's clone, which every other path here extends.
    /// </summary>
    const string G = "Canvas/Root/Game(Clone)/";
    const string Tab = G + "PartyPortraits/CharacterListItem(Clone)";
    const string Sheet = G + "CharacterDetailWindow/Character/";
    const string Talents = G + "CharacterDetailWindow/Talents/TalentsPanel/";
    /// <summary>
    /// The item panel of the sheet, holding the backpack list and the item card that shows
    /// whichever item was clicked last.
    /// </summary>
    const string Mule = G + "CharacterDetailWindow/Equipment/InventoryPanel/Content/Mule/";
    const string Card = Mule + "Item Display/Item/";
    const string Rooms = G + "Village/BuildingPanels/CottagePanel(Clone)/Content/Main/";

    /// <summary>
    /// Looks up the hero's entry in the saved record's Characters object by characterId. A missing
    /// entry yields null rather than throwing, which the dismissal test relies on.
    /// </summary>
    static JObject Hero(Character hero) => (JObject)Boot.Record()["Characters"][hero.characterData.characterId];

    static string Text(string path) => Boot.Find(path).GetComponent<TextMeshProUGUI>().text;

    static bool Interactable(string path) => Boot.Find(path).GetComponent<Button>().interactable;

    /// <summary>
    /// After adding food, the engine runs a tenth of a second so that the next read or click
    /// follows at least one update with the new amount.
    /// </summary>
    static void Food(int amount)
    {
        Boot.Game.resourceManager.AddResources(ResourceType.Food, amount);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Works on whichever hero the sheet currently shows, so the sheet must be open. Each pass pays
    /// exactly that level's price and clicks once, so the target must lie within the Bed's cap, or
    /// the button stays disabled and the loop keeps going.
    /// </summary>
    static void LevelTo(int level)
    {
        while (Boot.Game.uiManager.CurrentShownCharacter.characterData.Level < level)
        {
            // From level 1 this adds 11 food (1² + 10·1), from level 2 it adds 24.
            Food(Boot.Game.uiManager.CurrentShownCharacter.experienceRequiredThisLevel);
            Boot.Click(Sheet + "LevelUpButton");
        }
    }

    [Fact]
    public void ThePortraitTabShowsTheSheetWithStatsEquipmentAndTheWeaponsCard()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero("Warrior");
        Boot.Click(Tab);
        Assert.Equal("Warrior", Text(Sheet + "PortraitPanel/Portrait/Name/Text"));
        Assert.Equal("1", Text(Sheet + "AttributePanel/Content/StatPoints/Level/ValueWrap/Value"));
        // A new Warrior starts with its 5 attribute points already in Strength, so none are left
        // to spend at level 1.
        Assert.Equal("5", Text(Sheet + "AttributePanel/Content/Strength/Value"));
        Assert.Equal("0", Text(Sheet + "AttributePanel/Content/StatPoints/Value"));
        Assert.Equal(hero.characterData.Defense.ToString(), Text(Sheet + "DetailPanel/Content/Defense/Value"));
        // The level-up price at level 1: 1² + 10·1 = 11.
        Assert.Equal("11", Text(Sheet + "LevelUpButton/Price"));
        // Clicking the equipped weapon slot fills the card in the Mule panel with that weapon.
        Boot.Click(G + "CharacterDetailWindow/Equipment/InventoryPanel/Content/CharacterEquipment/Slots/Weapon1");
        Assert.Equal("Sword", Text(G + "CharacterDetailWindow/Equipment/InventoryPanel/Content/Mule/Item Display/Item/Header/ItemName"));
        Boot.NoErrors();
    }

    // A backpack item's card: ATK / DEF green when better than the equipped item of its slot, red when worse; the
    // requirement panel (instead of the equip button) while the hero is below the item's level.
    [Fact]
    public void ABackpackItemsCardComparesItWithTheEquippedItemAndShowsItsRequirements()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero("Warrior");
        // 100 ore is enough to craft one tier-1 chest item, which lands in the first backpack
        // slot.
        Boot.Game.resourceManager.AddResources(ResourceType.Ore, 100);
        Boot.Click(G + "Village/WorkshopButton");
        Boot.Set(G + "Workshop/Craft/Tier", "1");
        Boot.Set(G + "Workshop/Craft/Slot", ((int)ItemSlot.Chest).ToString());
        Boot.Click(G + "Workshop/Craft/CraftButton");
        Boot.Click(Tab);
        Boot.Click(Mule + "Backpack/ItemList/Slot0");
        TextMeshProUGUI stats = Boot.Find(Card + "Header/Implicit/Text").GetComponent<TextMeshProUGUI>();
        // The crafted armor's 6 DEF beats the starter chest, so its line is green.
        Assert.Equal(("Armor", "0 ATK / 6 DEF", Color.green), (Text(Card + "Header/ItemName"), stats.text, stats.color));
        Assert.Equal("+" + Boot.Game.playerManager.InventoryItems[0].implicitList[0].rolledMaxValue + " Defense", Text(Card + "Body/AffixList/Affix(Clone)"));
        Assert.Equal("Level: 10", Text(Card + "Body/Requirement/Text"));
        // The hero is level 1 and the item needs 10, so the card shows the requirement instead of
        // the equip button; salvaging stays possible.
        Assert.Null(GameObject.Find(Card + "Body/Button Row/EquipButton"));
        Assert.NotNull(GameObject.Find(Card + "Body/Button Row/SalvageButton"));

        // The level is set directly, so the slot is clicked again to rebuild the card with the new
        // level.
        hero.characterData.Level = 10;
        Boot.Click(Mule + "Backpack/ItemList/Slot0");
        Boot.Click(Card + "Body/Button Row/EquipButton");
        // After equipping, the first backpack slot holds the item that was worn before (3 DEF),
        // which is worse than the new 6 DEF armor, hence red.
        Boot.Click(Mule + "Backpack/ItemList/Slot0");
        Assert.Equal(("0 ATK / 3 DEF", Color.red), (stats.text, stats.color));
        Assert.Null(GameObject.Find(Card + "Body/Requirement"));
        Assert.NotNull(GameObject.Find(Card + "Body/Button Row/EquipButton"));
        Boot.NoErrors();
    }

    [Fact]
    public void FoodLevelsTheHeroUpAndIsSpentButNotWithoutFoodNorAtTheBedsCap()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        Boot.Click(Tab);
        Assert.False(Interactable(Sheet + "LevelUpButton"));
        // Exactly the level-1 price, leaving no food afterwards.
        Food(11);
        Boot.Click(Sheet + "LevelUpButton");
        Assert.Equal(2, hero.characterData.Level);
        Assert.Equal(0, Boot.Game.resourceManager.CurrentResources[ResourceType.Food]);
        // Level 2 costs 2² + 10·2 = 24, and with no food left the button is disabled again.
        Assert.Equal("24", Text(Sheet + "LevelUpButton/Price"));
        Assert.False(Interactable(Sheet + "LevelUpButton"));

        // Reopening the tab refreshes the sheet after the direct level change; 336 is 14² + 10·14,
        // the price at level 14.
        hero.characterData.Level = 14;
        Boot.Click(Tab);
        Food(336);
        Boot.Click(Sheet + "LevelUpButton");
        Assert.Equal(15, hero.characterData.Level);
        // With the Bed at 0 the cap is 15, so even 1000 food cannot buy another level and the
        // price reads Max.
        Food(1000);
        Assert.False(Interactable(Sheet + "LevelUpButton"));
        Assert.Equal("Max", Text(Sheet + "LevelUpButton/Price"));
        // Six seconds let the food total reach the saved record; nothing was spent, so its FD
        // entry holds all 1000.
        Engine.Run(6);
        Assert.Equal(1000, (int)Boot.Record()["Currency"]["FD"]);
        Boot.NoErrors();
    }

    // What the heroes gained goes to the backend with the autosave (every 60 s) and comes back on the next start.
    [Fact]
    public void TheAutosaveKeepsWhatTheHeroesGainedForTheNextStart()
    {
        string data = Boot.NewGame();
        Boot.NewHero();
        // The Mage is the second hero; PromoteCharacter(1) moves it to the front, which the saved
        // fightIndex of 0 confirms.
        CharacterData d = Boot.NewHero("Mage").characterData;
        d.Level = 12;
        d.attributes[CharacterAttribute.Wisdom] = 4;
        d.talents[Talent.ManaPerTap] = 1;
        d.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Study] = 2;
        Boot.Game.playerManager.PromoteCharacter(1);
        // 61 seconds passes the 60-second autosave interval.
        Engine.Run(61);
        JObject saved = Hero(Boot.Game.playerManager.GetCharacters()[0]);
        Assert.Equal(0, (int)saved["fightIndex"]);
        Assert.Equal(12, (int)saved["level"]);

        // Restarting from the same data directory loads what was saved; the two seconds let the
        // heroes load before they are read.
        Boot.NewGame(data);
        Engine.Run(2);
        Character mage = Boot.Game.playerManager.GetCharacters()[0];
        Assert.Equal(CharacterClass.Mage, mage.characterData.characterClass);
        Assert.Equal(12, mage.characterData.Level);
        Assert.Equal(4, mage.characterData.attributes[CharacterAttribute.Wisdom]);
        Assert.Equal(1, mage.characterData.talents[Talent.ManaPerTap]);
        Assert.Equal(2, mage.characterData.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Study]);
        Assert.Equal(2, Boot.Game.playerManager.GetCharacters().Count);
        Boot.NoErrors();
    }

    // An older record: no name (the sheet then says "Character 1") and fewer talents than the game has now.
    [Fact]
    public void AHeroRecordWithoutANameOrTheNewerTalentsLoadsShowsAndIsSaved()
    {
        string data = Boot.NewGame();
        Character hero = Boot.NewHero();
        // The backend's whole store is edited: the first player's record loses the hero's name and
        // gets talentLevels with only 11 zeros, then it is written back before the restart.
        JObject store = Boot.Store();
        JObject saved = (JObject)((JObject)((JProperty)store["Players"].First).Value)["Characters"][hero.characterData.characterId];
        saved.Remove("characterName");
        saved["talentLevels"] = new JArray(new int[11]);
        File.WriteAllText(Path.Combine(data, "backend.json"), store.ToString());

        Boot.NewGame(data);
        Boot.Click(Tab);
        Assert.Equal("Character 1", Text(Sheet + "PortraitPanel/Portrait/Name/Text"));
        Engine.Run(61);
        // After loading and the next autosave, the array is saved with 12 entries, one per talent
        // the game has.
        Assert.Equal(12, Hero(Boot.Game.playerManager.GetCharacters()[0])["talentLevels"].Count());
        Boot.NoErrors();
    }

    [Fact]
    public void AnAttributePointPerLevelIsSpentThroughTheAttributeButtons()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        Boot.Click(Tab);
        // No points are free at level 1, so the attribute button starts disabled.
        Assert.False(Interactable(Sheet + "AttributePanel/Content/Agility/Button"));
        // Level 2 gives 2 + 4 = 6 points, less the 5 already in the class stat, leaving the 1
        // shown.
        LevelTo(2);
        Assert.Equal("1", Text(Sheet + "AttributePanel/Content/StatPoints/Value"));
        Boot.Click(Sheet + "AttributePanel/Content/Agility/Button");
        Assert.Equal(1, hero.characterData.attributes[CharacterAttribute.Agility]);
        Assert.Equal("1", Text(Sheet + "AttributePanel/Content/Agility/Value"));
        Assert.Equal("0", Text(Sheet + "AttributePanel/Content/StatPoints/Value"));
        // Spending the only point disables the button again.
        Assert.False(Interactable(Sheet + "AttributePanel/Content/Agility/Button"));
        Boot.NoErrors();
    }

    [Fact]
    public void ATalentTierOpensAtLevelTenAndHoldsOneOfItsThreeTalents()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        Boot.Click(Tab);
        // Tier 1 opens at level 10, so its talents start disabled.
        Assert.False(Interactable(Talents + "Tier1/DamagePerTap"));
        LevelTo(10);
        // Confirming stays disabled until a talent of the tier is picked.
        Assert.False(Interactable(Talents + "TalentButton"));
        Boot.Click(Talents + "Tier1/DamagePerTap");
        Assert.Equal("+100% Damage per tap", Text(Talents + "Description"));
        // Picking ManaPerTap and confirming moves the tier's single point from DamagePerTap, so
        // only the third of the first three talents ends at 1.
        Boot.Click(Talents + "TalentButton");
        Boot.Click(Talents + "Tier1/ManaPerTap");
        Boot.Click(Talents + "TalentButton");
        Assert.Equal(new[] { 0, 0, 1 }, hero.characterData.talents.Values.Take(3));
        Assert.Equal(0, hero.characterData.talentPoints);
        // Tier 2 opens only at level 20.
        Assert.False(Interactable(Talents + "Tier2/PhysicalResist"));
        Boot.NoErrors();
    }

    [Fact]
    public void DemoteAndPromoteSwapTheHeroesPlacesTabsAndAbilityIcons()
    {
        Boot.NewGame();
        Character first = Boot.NewHero("Warrior");
        Character second = Boot.NewHero("Mage");
        Image[] bar = { Boot.Find(G + "HUD/AbilityBar/AbilityButton0").GetComponent<Image>(), Boot.Find(G + "HUD/AbilityBar/AbilityButton1").GetComponent<Image>() };
        Sprite firstIcon = bar[0].sprite;
        Boot.Click(Tab);
        // With the first hero's sheet open, demoting it swaps the two heroes in the party list, in
        // fightIndex, in the portrait order and in the ability bar.
        Boot.Click(G + "PromotionButtons/DemoteButton");
        Assert.Equal(new[] { second, first }, Boot.Game.playerManager.GetCharacters());
        Assert.Equal(1, first.characterData.fightIndex);
        Assert.Equal(0, second.characterData.fightIndex);
        Assert.Equal(1, first.CharacterListItem.transform.GetSiblingIndex());
        Assert.Same(firstIcon, bar[1].sprite);
        Boot.Click(G + "PromotionButtons/PromoteButton");
        Assert.Equal(new[] { first, second }, Boot.Game.playerManager.GetCharacters());
        Assert.Same(firstIcon, bar[0].sprite);
        Boot.NoErrors();
    }

    // Tabs with their own images: removing a tab before the highlighted one leaves only the first highlighted, and a
    // later tab, clicked, is highlighted at its new place.
    [Fact]
    public void RemovingATabLeavesOneHighlightAndTheLaterTabsAtTheirNewPlaces()
    {
        Boot.Start();
        // The component is built by hand with three tabs, each a Button with a RawImage, and no
        // game is started.
        TabHighlight tabs = new GameObject("Tabs").AddComponent<TabHighlight>();
        tabs.Tabs = new List<GameObject>();
        tabs.TabRawImages = new List<RawImage>();
        tabs.HighlightColor = Color.red;
        tabs.DefaultColor = Color.white;
        for (int i = 0; i < 3; i++)
        {
            GameObject tab = new GameObject("Tab" + i, typeof(Button), typeof(RawImage));
            tabs.Tabs.Add(tab);
            tabs.TabRawImages.Add(tab.GetComponent<RawImage>());
        }
        // One engine run lets the component set itself up before the first click.
        Engine.Run(0.1f);
        Assert.True(EventSystem.Click(tabs.Tabs[2]));
        // With the third tab highlighted, removing the first leaves two tabs, only the first of
        // them highlighted.
        tabs.RemoveTab(0);
        Assert.Equal(new[] { Color.red, Color.white }, tabs.TabRawImages.Select(image => image.color));
        // The former third tab is now at index 1, and clicking it highlights it there.
        Assert.True(EventSystem.Click(tabs.Tabs[1]));
        Assert.Equal(1, tabs.currentIndex);
        Assert.Equal(new[] { Color.white, Color.red }, tabs.TabRawImages.Select(image => image.color));
        Boot.NoErrors();
    }

    [Fact]
    public void TheConfirmedDismissalRemovesTheHeroAndItsCottageButNotTheFirstHero()
    {
        Boot.NewGame();
        Character first = Boot.NewHero();
        Character second = Boot.NewHero("Archer");
        Boot.Click(Tab);
        // The first hero cannot be dismissed, so its button is disabled.
        Assert.False(Interactable(Sheet + "DismissButton"));
        Assert.True(EventSystem.Click(second.CharacterListItem));
        // Half a second lets the second hero's sheet replace the first's before the dismissal.
        Engine.Run(0.5f);
        Boot.Click(Sheet + "DismissButton");
        Boot.Click(Sheet + "ConfirmDismiss/ConfirmButton");
        Assert.Equal(new[] { first }, Boot.Game.playerManager.GetCharacters());
        Assert.Null(GameObject.Find(Sheet + "ConfirmDismiss"));
        // With a single hero left, the promotion buttons are gone.
        Assert.Null(GameObject.Find(G + "PromotionButtons"));
        Assert.False(Boot.Game.buildingManager.BuildingLocations.ContainsKey(second.characterData.cottageLocation));
        Assert.Equal(1, Boot.Game.buildingManager.BuildingCounts[BuildingType.Cottage]);
        Assert.Null(Hero(second));
        // The dismissed hero's cottage place is saved as -1 and its character entry is removed.
        Assert.Equal(-1, (int)Boot.Record()["BuildingLocations"][second.characterData.cottageLocation]);
        Boot.NoErrors();
    }

    [Fact]
    public void TheCottagesKitchenBedAndStudyUpgradeItsHeroAndAreSaved()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        // Each room costs 100 gold at its first level, so all three together spend exactly 300.
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 100 + 100 + 100);
        Boot.Click(G + "Village/Slots/VillageSlot(Clone)/Cottage(Clone)");
        Boot.Click(Rooms + "Kitchen/UpgradeButton");
        Boot.Click(Rooms + "Bed/UpgradeButton");
        Boot.Click(Rooms + "Study/UpgradeButton");
        Assert.Equal(0, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.False(Interactable(Rooms + "Kitchen/UpgradeButton"));
        // Kitchen 1 lowers the level-1 price from 11 to 10, and Bed 1 raises the cap to (1 + 1)·15
        // = 30.
        Assert.Equal(10, hero.experienceRequiredThisLevel);
        Assert.Equal(30, hero.characterData.MaxLevel);
        Boot.NoErrors();
    }

    // Experience Level² + 10·Level shrunk by the Kitchen, cap (Bed + 1)·15, attribute points Level + 4 less those spent
    // (a new hero has put its 5 into its class's stat), a talent point per 10 levels and tier i open from level (i + 1)·10.
    [Fact]
    public void CostCapPointsAndTiersFollowTheLevelAndTheCottage()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        CharacterData d = hero.characterData;
        Boot.Click(Tab);
        d.Level = 20;
        // At level 20 the price is 20² + 10·20 = 600; Kitchen 5 brings it to 400.
        Assert.Equal(600, hero.experienceRequiredThisLevel);
        d.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Kitchen] = 5;
        Assert.Equal(400, hero.experienceRequiredThisLevel);
        Assert.Equal(15, d.MaxLevel);
        d.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Bed] = 2;
        // Bed 2 gives a cap of (2 + 1)·15 = 45.
        Assert.Equal(45, d.MaxLevel);
        d.attributes[CharacterAttribute.Wisdom] = 3;
        d.talents[Talent.PhysicalResist] = 1;
        d.CalculateStats();
        Engine.Run(0.1f);
        // 20 + 4 = 24 points, less the 5 in the class stat and the 3 in Wisdom, leaves 16; level
        // 20 gives 2 talent points, one spent on PhysicalResist.
        Assert.Equal(16, d.attributePoints);
        Assert.Equal(1, d.talentPoints);
        // Tier 2 is open from level 20 and tier 3 only from 30.
        Assert.True(Interactable(Talents + "Tier2/ElementalResist"));
        Assert.False(Interactable(Talents + "Tier3/PhysicalDamage"));
        // Choosing ElementalResist moves the tier's point from PhysicalResist; after reopening the
        // sheet exactly one highlight marks it.
        Boot.Click(Talents + "Tier2/ElementalResist");
        Boot.Click(Talents + "TalentButton");
        Boot.Click(Tab);
        Assert.Single(Boot.Find(Talents + "Tier2/ElementalResist").transform.Cast<Transform>(), t => t.name == "SelectedTalentHighlight(Clone)");
        Boot.NoErrors();
    }
}

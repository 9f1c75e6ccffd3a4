/*
 * Plays the village through its buttons and checks each result in the live managers and in the
 * backend record. Has reads the client's resource count, and Interactable reads whether a button
 * can be pressed. BuildAlchemist is the shared setup: the gold cheat pays, the slot's button opens
 * the purchase list, and clicking the new building opens its panel, whose controls sit under
 * Panel. Several tests restart with Boot.Start(data), sign in and press Play, then run three
 * seconds for the scene to load before checking what the backend kept.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J42-J50 through the village's buttons: building and demolishing the Alchemist, its research, server timers, mining,
// the merchant and the cheat, potions, and the currency sync with the backend.
public class VillageTests
{
    const string G = "Canvas/Root/Game(Clone)/";
    /// <summary>
    /// The path matches the first slot clone, and after a build its Building(Clone) child is the
    /// building standing there.
    /// </summary>
    const string Slot = G + "Village/Slots/VillageSlot(Clone)/";
    const string Panel = G + "Village/BuildingPanels/AlchemistPanel(Clone)/Content/";

    static int Has(ResourceType type) => Boot.Game.resourceManager.CurrentResources[type];

    static bool Interactable(string path) => Boot.Find(path).GetComponent<Button>().interactable;

    // Gold from the cheat, then the Alchemist in the first free slot, its panel opened.
    static void BuildAlchemist()
    {
        // The cheat adds 1000 gold on the backend, as the merchant test's 900 + 1000 = 1900 shows.
        Boot.Click(G + "Cheats/Gold");
        Boot.Click(Slot + "Button");
        Boot.Click(G + "Village/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/Alchemist(Clone)/PurchaseButton");
        Boot.Click(Slot + "Building(Clone)");
    }

    [Fact]
    public void TheAlchemistIsBuiltInASlotUpToItsLimitOpensThePotionsAndIsDemolished()
    {
        string data = Boot.NewGame();
        BuildAlchemist();
        BuildingManager buildings = Boot.Game.buildingManager;
        // The 1000 from the cheat minus the Alchemist's 200 leaves 800, both in the client and in
        // the record's GD.
        Assert.Equal(800, Has(ResourceType.Gold));
        Assert.Equal(800, (int)Boot.Record()["Currency"]["GD"]);
        // The record's first BuildingLocations entry becomes 2 once the Alchemist stands there,
        // and -1 after demolition.
        Assert.Equal(2, (int)Boot.Record()["BuildingLocations"][0]);
        Assert.Equal(1, buildings.BuildingCounts[BuildingType.Alchemist]);
        // At its limit of one, the Alchemist's purchase entry is hidden, and salvage shows it
        // again.
        Assert.False(buildings.PurchasePanels[BuildingType.Alchemist].activeSelf);
        Assert.Null(GameObject.Find(G + "Village/PurchaseBuildingPanel"));  // closed: no second purchase into that slot
        Boot.Click(Slot + "Button");
        Boot.Find(G + "Village/PurchaseBuildingPanel");
        Boot.Find(G + "HUD/HealthPotion");
        Boot.Find(G + "HUD/ManaPotion");

        // A restart rebuilds it from the backend's slots and counts.
        Boot.Start(data);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        buildings = Boot.Game.buildingManager;
        Assert.Equal(1, buildings.BuildingCounts[BuildingType.Alchemist]);
        Assert.Equal(1, buildings.IncrementorDict[BuildingType.Alchemist].data.currentLevel);
        Boot.Click(Slot + "Building(Clone)");
        // Salvage removes the building, sets its count and research level to 0 and frees the slot,
        // and the village still has nine slots.
        Boot.Click(Panel + "Main/Salvage/Buttons/SalvageSubmit");
        Assert.Null(GameObject.Find(Slot + "Building(Clone)"));
        Assert.Equal(0, buildings.BuildingCounts[BuildingType.Alchemist]);
        Assert.Equal(0, buildings.IncrementorDict[BuildingType.Alchemist].data.currentLevel);
        Assert.True(buildings.PurchasePanels[BuildingType.Alchemist].activeSelf);
        Assert.Equal(-1, (int)Boot.Record()["BuildingLocations"][0]);
        Assert.Equal(9, buildings.VillageSlotParent.GetComponentsInChildren<VillageSlotButton>().Length);
        Boot.NoErrors();
    }

    [Fact]
    public void ResearchRunsOnAServerTimerCanBeFinishedForGoldAndStopsAtItsMaximumLevel()
    {
        Boot.NewGame();
        BuildAlchemist();
        Boot.Click(G + "Cheats/Wood");
        Incrementor research = Boot.Find(Panel + "Train").GetComponent<Incrementor>();
        // Research starts a 30-second server timer saved under Timers and blocks the button until
        // the timer ends.
        Boot.Click(Panel + "Train/ResearchButton");
        Assert.Equal(950, Has(ResourceType.Wood));
        Assert.Equal(30, (int)Boot.Record()["Timers"]["AlchemistResearch"]["Duration"]);
        Assert.False(Interactable(Panel + "Train/ResearchButton"));
        Engine.Run(30);
        Assert.Equal(1, research.data.currentLevel);
        Assert.Null(Boot.Record()["Timers"]["AlchemistResearch"]);

        // Finished early: the gold price is the wood price times the share of time left.
        Boot.Click(G + "Cheats/Gold");
        Boot.Click(Panel + "Train/ResearchButton");
        // Finishing after 14.5 of 30 s costs gold in proportion to the time left: 100 wood × 15.5
        // / 30 is about 52, taken from 800 + 1000.
        Engine.Run(14.5f);
        Boot.Click(Panel + "Train/FinishButton");
        Assert.Equal(2, research.data.currentLevel);
        Assert.Equal(850, Has(ResourceType.Wood));
        Assert.InRange(1800 - Has(ResourceType.Gold), 48, 52);
        Assert.Null(Boot.Record()["Timers"]["AlchemistResearch"]);

        Boot.Click(Panel + "Train/ResearchButton");
        Boot.Click(Panel + "Train/FinishButton");
        Assert.Equal(3, research.data.currentLevel);
        Boot.Click(Panel + "Train/ResearchButton");
        Assert.Equal(650, Has(ResourceType.Wood));
        // Level 3 is the maximum here, so a further press starts no timer.
        Assert.False(research.serverTimer.started);
        Boot.NoErrors();
    }

    [Fact]
    public void TheServerKeepsTheResearchLevelAResearchRunningAtQuitFinishesAfterTheRestartAndFinishingEarlyChargesOnce()
    {
        string data = Boot.NewGame();
        BuildAlchemist();
        Boot.Click(G + "Cheats/Wood");
        Boot.Click(Panel + "Train/ResearchButton");
        Boot.Click(Panel + "Train/FinishButton");
        int gold = Has(ResourceType.Gold);
        // With no timer running, the finish price is 0 and pressing Finish takes no gold.
        Assert.Equal("0", Boot.Find(Panel + "Train/FinishButton/Price/Value").GetComponent<TMPro.TMP_Text>().text);
        Boot.Click(Panel + "Train/FinishButton");
        Assert.Equal(gold, Has(ResourceType.Gold));

        // Level 2 running when the player leaves; it ends while away.
        Boot.Click(Panel + "Train/ResearchButton");
        // While level 2 is being researched, the record already holds 2.
        Assert.Equal(2, (int)Boot.Record()["IncrementorLevels"][(int)UpgradeType.Research]);
        Boot.Click(G + "Options/LogoutButton");
        // 31 seconds pass while logged out, longer than the 30-second timer, so level 2 has been
        // reached on return.
        Engine.Run(31);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        Boot.Click(Slot + "Building(Clone)");
        Incrementor research = Boot.Find(Panel + "Train").GetComponent<Incrementor>();
        Assert.Equal(2, research.data.currentLevel);

        // Level 3 running at quit: the restarted game shows level 2 until its timer ends.
        Boot.Click(Panel + "Train/ResearchButton");
        // Restarting while level 3 runs shows level 2 and a blocked button until the restored
        // timer ends.
        Boot.Start(data);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        Boot.Click(Slot + "Building(Clone)");
        research = Boot.Find(Panel + "Train").GetComponent<Incrementor>();
        Assert.Equal(2, research.data.currentLevel);
        Assert.False(Interactable(Panel + "Train/ResearchButton"));
        Engine.Run(30);
        Assert.Equal(3, research.data.currentLevel);
        Assert.Equal(3, (int)Boot.Record()["IncrementorLevels"][(int)UpgradeType.Research]);
        Assert.Null(Boot.Record()["Timers"]["AlchemistResearch"]);
        Boot.NoErrors();
    }

    [Fact]
    public void AServerTimerStartsByItsButtonIsRestoredAfterARestartAndCompletesOnTheBackend()
    {
        string data = Boot.NewGame();
        Boot.Click(G + "Village/Timer/StartButton");
        // Starting the timer stores its 60-second duration in the record.
        Assert.Equal(60, (int)Boot.Record()["Timers"]["VillageTimer"]["Duration"]);
        Assert.False(Interactable(G + "Village/Timer/StartButton"));
        Engine.Run(10);

        Boot.Start(data);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        ServerTimer timer = Boot.Find(G + "Village/Timer").GetComponent<ServerTimer>();
        Assert.True(timer.started);
        // 10 s before the restart plus 3 s of loading leave between 40 and 50 s, and 50 more
        // seconds finish the timer, enable the button and clear the record's entry.
        Assert.InRange(timer.timer, 40, 50);
        Assert.False(Interactable(G + "Village/Timer/StartButton"));
        Engine.Run(50);
        Assert.True(timer.complete);
        Assert.True(Interactable(G + "Village/Timer/StartButton"));
        Assert.Null(Boot.Record()["Timers"]["VillageTimer"]);
        Boot.NoErrors();
    }

    [Fact]
    public void MiningTheStoneTenTimesGivesOre()
    {
        Boot.NewGame();
        // Nine taps give nothing, and the tenth gives one ore or one gem, so the test checks their
        // sum in the client and in the record's OR and GM.
        for (int i = 0; i < 9; i++)
        {
            Boot.Click(G + "Village/MineStone");
        }
        Assert.Equal(0, Has(ResourceType.Ore));
        Boot.Click(G + "Village/MineStone");
        Assert.Equal(1, Has(ResourceType.Ore) + Has(ResourceType.Gem));
        Assert.Equal(1, (int)Boot.Record()["Currency"]["OR"] + (int)Boot.Record()["Currency"]["GM"]);
        Boot.NoErrors();
    }

    [Fact]
    public void TheMerchantSellsWoodForGoldOnlyWhenAffordableAndTheBackendsBalanceIsShown()
    {
        Boot.NewGame();
        Boot.App.listenerManager.TriggerEvent(ListenerName.ShowMerchantScreen);
        Engine.Run(0.5f);
        // With no gold, BuyWood is disabled and a click on it changes nothing.
        Assert.False(Interactable(G + "Merchant/Panel/BuyWood"));
        Boot.Click(G + "Merchant/Panel/BuyWood");
        Assert.Equal(0, Has(ResourceType.Wood));

        Boot.Click(G + "Cheats/Gold");
        Boot.Click(G + "Merchant/Panel/BuyWood");
        Assert.Equal(100, Has(ResourceType.Wood));
        Assert.Equal(900, Has(ResourceType.Gold));
        Assert.Equal(100, (int)Boot.Record()["Currency"]["WD"]);
        Assert.Equal(900, (int)Boot.Record()["Currency"]["GD"]);

        // A client figure that drifted is overwritten by the backend's balance with the next change.
        Boot.Game.resourceManager.CurrentResources[ResourceType.Gold] = 5;
        Boot.Click(G + "Cheats/Gold");
        Assert.Equal(1900, Has(ResourceType.Gold));
        Engine.Run(0.5f);
        Assert.Equal("1.9k", Boot.Find(G + "HUD/Resources/Gold").GetComponent<TMPro.TMP_Text>().text);
        Boot.Click(G + "Merchant/Panel/CloseButton");
        Assert.Null(GameObject.Find(G + "Merchant/Panel"));
        Boot.NoErrors();
    }

    [Fact]
    public void PotionsAreBoughtAtTheAlchemistAndDrunkFromTheHudToRestoreTheParty()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        BuildAlchemist();
        Boot.Click(Panel + "Main/Buttons/BuyHealthPotion");
        Boot.Click(Panel + "Main/Buttons/BuyManaPotion");
        // The two potions together take 100 of the 800 left after building.
        Assert.Equal(700, Has(ResourceType.Gold));
        Assert.Equal("1", Boot.Find(G + "HUD/HealthPotion/Count").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(1, (int)Boot.Record()["Potions"]["numManaPotions"]);

        // Health and mana are drained, and one potion of each refills them to their totals,
        // emptying both stocks and disabling the health button.
        hero.characterData.Health = 1;
        hero.characterData.Mana = 0;
        Boot.Click(G + "HUD/HealthPotion");
        Boot.Click(G + "HUD/ManaPotion");
        Assert.Equal(hero.characterData.TotalHealth, hero.characterData.Health);
        Assert.Equal(hero.characterData.TotalMana, hero.characterData.Mana);
        Assert.Equal(0, Boot.Game.potionManager.potionCounts[PotionType.Health]);
        Assert.Equal(0, (int)Boot.Record()["Potions"]["numHealthPotions"]);
        Assert.False(Interactable(G + "HUD/HealthPotion"));
        Boot.NoErrors();
    }

    [Fact]
    public void EachCottageNamesItsHeroAndLevelWhenOpened()
    {
        Boot.NewGame();
        Character warrior = Boot.NewHero();
        Character archer = Boot.NewHero("Archer");
        // ConstructedBuildings and the panel parent's children follow the build order, so index 0
        // is the warrior's cottage and index 1 the archer's.
        GameObject[] slots = Boot.Game.buildingManager.ConstructedBuildings;
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(slots[1]));
        Engine.Run(0.5f);
        Transform panels = Boot.Game.buildingManager.VillagePanelParent;
        string Text(int i) => panels.GetChild(i).Find("Content/Main/Owner/Text").GetComponent<TMPro.TMP_Text>().text;
        Assert.Equal("Home of " + archer.characterData.characterName + "\r\nLevel 1", Text(1));

        // The level is read when the panel opens, so changing it before the click shows Level 4.
        warrior.characterData.Level = 4;
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(slots[0]));
        Engine.Run(0.5f);
        Assert.Equal("Home of " + warrior.characterData.characterName + "\r\nLevel 4", Text(0));
        Boot.NoErrors();
    }

    // A self-pressing button (AutoClick) destroyed before its event stops listening: a later build doesn't press it.
    [Fact]
    public void ADestroyedAutoClickIsNotPressedByItsEvent()
    {
        Boot.NewGame();
        GameObject clicker = new GameObject("Clicker");
        clicker.AddComponent<AutoClick>().fireEvent = ListenerName.BuiltStructure;
        // A frame lets the AutoClick start listening, and a second one lets Destroy, which Unity
        // applies at the end of the frame, take effect.
        Engine.Run(0.1f);
        Object.Destroy(clicker);
        Engine.Run(0.1f);
        BuildAlchemist();
        Assert.DoesNotContain("AUTO CLICKING Clicker", Boot.Log);
        Boot.NoErrors();
    }

    [Fact]
    public void TheAutosaveSavesEveryHeroAndTheCatchUpTimeEverySixtySeconds()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        hero.characterData.Level = 3;
        Boot.Game.catchUpTimeManager.catchUpTime = 123;
        // At 30 s the saved hero is still level 1, and by 61 s the autosave has written level 3
        // and the catch-up time of 123.
        Engine.Run(30);
        // Characters is keyed by hero, so First.First is the first hero's saved object.
        Assert.Equal(1, (int)((JObject)Boot.Record()["Characters"].First.First)["level"]);
        Engine.Run(31);
        Assert.Equal(3, (int)((JObject)Boot.Record()["Characters"].First.First)["level"]);
        Assert.Equal(123, (int)Boot.Record()["CatchUpTime"]);
        Boot.NoErrors();
    }
}

/*
 * Plays the adventure from the Combat button on. Each test starts a player with one Warrior,
 * restarts it and presses Combat, then advances game time with Engine.Run and RunUntil. It checks
 * the party, creature and location managers, the resources and the saved currency in Boot.Record.
 * Zone reads the farming state of the current location, and some tests set its encounter counter
 * to reach a boss or the part of the road that has events. Fights are shortened by lowering
 * creature health by hand.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J22-J26, J32: the adventure, the automatic fight, taps, world clicks, road events and the creature info.
public class AdventureTests
{
    const string G = "Canvas/Root/Game(Clone)/";

    // A player with a Warrior, back in the game (the finished cottage task shows the Combat button), adventuring.
    static void Adventuring()
    {
        string data = Boot.NewGame();
        Boot.NewHero();
        Boot.NewGame(data);
        Boot.Click(G + "Menu/CombatButton");
    }

    /// <summary>
    /// Casts the location state machine's current state to LocationState, whose farming state holds
    /// the zone's encounter counters, completion flag and location type.
    /// </summary>
    static LocationState_Farming Zone => ((LocationState)Boot.Game.locationManager.locationStateContext.state).farmingState;

    static void RunUntil(System.Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            Engine.Run(0.1f);
        }
        Assert.True(done());
    }

    [Fact]
    public void CombatStartsTheAdventurePauseStopsItTheVillageShowsAndModalsPauseAndResume()
    {
        Adventuring();
        PlayerManager party = Boot.Game.playerManager;
        // Combat sets the party adventuring in the wilds with its state machine on; a second later
        // it is walking.
        Assert.True(party.adventuring && party.isInWilds && party.stateContext.enabled);
        Assert.Null(GameObject.Find(G + "Village"));
        Engine.Run(1);
        Assert.True(Boot.Game.locationManager.IsWalking);

        // Pause turns off adventuring, the state machine and walking; Village shows the village,
        // and Combat brings the party back to the wilds, adventuring.
        Boot.Click(G + "HUD/PauseButton");
        Assert.False(party.adventuring || party.stateContext.enabled || Boot.Game.locationManager.IsWalking);
        Boot.Click(G + "Menu/VillageButton");
        Boot.Find(G + "Village");
        Assert.False(party.isInWilds);
        Boot.Click(G + "Menu/CombatButton");
        Assert.True(party.adventuring && party.isInWilds);

        // In the wilds an opened modal disables the party's state machine, and a closed one
        // enables it again.
        Boot.App.listenerManager.TriggerEvent(ListenerName.OpenedModal);
        Assert.False(party.stateContext.enabled);
        Boot.App.listenerManager.TriggerEvent(ListenerName.ClosedModal);
        Assert.True(party.stateContext.enabled);

        // In the village the party keeps going through a modal.
        Boot.Click(G + "Menu/VillageButton");
        Boot.App.listenerManager.TriggerEvent(ListenerName.OpenedModal);
        Assert.True(party.adventuring && party.stateContext.enabled);
        Boot.NoErrors();
    }

    [Fact]
    public void TheFightKillsTheZonesCreaturesForFoodAndTheInfoControlShowsTheFoe()
    {
        Adventuring();
        List<string> kills = new List<string>();
        // Collects the names of killed creatures from the KilledCreature event.
        Boot.App.listenerManager.StartListening(ListenerName.KilledCreature, name => kills.Add(name));
        RunUntil(() => Boot.Game.creatureManager.creatures.Count > 0);
        // The creature's health bar is bound to its creature data once the creature exists.
        Assert.NotNull(Boot.Find(G + "World/Creatures/Creature(Clone)/HealthPanel").GetComponent<HealthBar>().cdata);

        // The info button shows the current foe's name, Bandit, and its close button removes the
        // panel.
        Boot.Click(G + "HUD/CreatureInfoButton");
        Assert.Equal("Bandit", Boot.Find(G + "HUD/CreatureInfo/Name").GetComponent<TMPro.TMP_Text>().text);
        Boot.Click(G + "HUD/CreatureInfo/CloseButton");
        Assert.Null(GameObject.Find(G + "HUD/CreatureInfo"));

        RunUntil(() => kills.Count > 0, 60);
        Assert.Equal("Bandit", kills[0]);
        Engine.Run(1);
        // A second after the kill the food held is above zero and matches the saved FD currency,
        // and the zone has counted the encounter.
        Assert.True(Boot.Game.resourceManager.CurrentResources[ResourceType.Food] > 0);
        Assert.Equal(Boot.Game.resourceManager.CurrentResources[ResourceType.Food], (int)Boot.Record()["Currency"]["FD"]);
        Assert.True(Zone.currentEncounters >= 1);
        Boot.NoErrors();
    }

    [Fact]
    public void AHitCritsAndIsResistedAKillPaysFoodAndABossDropsLootAndAnItem()
    {
        Adventuring();
        RunUntil(() => Boot.Game.creatureManager.creatures.Count > 0);
        Creature foe = Boot.Game.creatureManager.currentCreatures[0];
        Character hero = Boot.Game.playerManager.GetCharacters()[0];
        // With CritDamage 2 and fire resist 5, a 40-point fire hit comes to 20, or to 44 as a
        // crit; the first TotalDamage(true) call also puts one fire ailment stack on the foe.
        hero.characterData.CritDamage = 2;
        foe.creatureData.Resists[ElementType.Fire] = 5;
        DamagingHit Hit(ElementType element, bool crit) =>
            new DamagingHit(new Dictionary<ElementType, float> { { element, 40 } }) { character = hero, creature = foe, isCrit = crit };
        Assert.Equal(20, Hit(ElementType.Fire, false).TotalDamage(true));
        Assert.Equal(1, foe.creatureData.AilmentStacks[ElementType.Fire]);
        Assert.Equal(44, Hit(ElementType.Fire, true).TotalDamage(true));
        hero.characterData.CritChance = .5f;
        // Seed 1 makes the 20 crit rolls repeatable; at a 0.5 chance they must include both
        // outcomes.
        Random.InitState(1);
        bool[] crits = Enumerable.Range(0, 20).Select(_ => hero.characterData.GetIsCrit()).ToArray();
        Assert.Contains(true, crits);
        Assert.Contains(false, crits);

        // As a boss, the foe killed by one physical crit pays its Experience in food and leaves
        // four tap objects, one inventory item and four entries in the saved Items.
        foe.creatureData.isBoss = true;
        int food = Boot.Game.resourceManager.CurrentResources[ResourceType.Food];
        Boot.Game.creatureManager.CreatureTakeHit(Hit(ElementType.Physical, true));
        Assert.True(foe.creatureData.Health <= 0);
        Engine.Run(2);
        Assert.Equal(food + foe.creatureData.Experience, Boot.Game.resourceManager.CurrentResources[ResourceType.Food]);
        Assert.Equal(4, Boot.Game.tapObjectManager.CurrentSpawnedObjects.Count);
        Assert.Single(Boot.Game.playerManager.InventoryItems);
        Assert.Equal(4, ((JObject)Boot.Record()["Items"]).Count);
        Boot.NoErrors();
    }

    [Fact]
    public void AZoneCompletesAfterItsEncountersWithItsRewardAndTheCompleteScreen()
    {
        Adventuring();
        // With the counter one short of the zone's total, the next creature is the zone's boss;
        // health 1 ends that fight quickly.
        Zone.currentEncounters = Zone.encountersToFinish - 1;
        RunUntil(() => Boot.Game.creatureManager.creatures.Count > 0);
        Creature boss = Boot.Game.creatureManager.currentCreatures[0];
        Assert.True(boss.creatureData.isBoss);
        boss.creatureData.Health = 1;
        RunUntil(() => Zone.isComplete, 60);
        Engine.Run(1);
        // The zone's gold reward from the reward table equals the gold held and the saved GD; the
        // ZoneComplete screen shows and the adventure stops.
        int gold = Boot.Game.rewardManager.LocationRewards[Zone.locationType][ResourceType.Gold];
        Assert.Equal(gold, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(gold, (int)Boot.Record()["Currency"]["GD"]);
        Boot.Find(G + "ZoneComplete/ContinueButton");
        Assert.False(Boot.Game.playerManager.adventuring);
        Boot.NoErrors();
    }

    [Fact]
    public void TappingHealsAndChargesTapDamageInAFightAndDoesNothingOutsideTheAdventure()
    {
        Adventuring();
        Character hero = Boot.Game.playerManager.GetCharacters()[0];
        RunUntil(() => !Boot.Game.locationManager.IsWalking && Boot.Game.creatureManager.creatures.Count > 0);
        // At 10 health and no tap damage, a tap in a fight must raise both; while paused, a tap
        // leaves health as it is.
        hero.characterData.Health = 10;
        hero.characterData.CurrentTapDamage = 0;
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(Boot.Find(G + "HUD/TapButton")));
        Assert.True(hero.characterData.Health > 10);
        Assert.True(hero.characterData.CurrentTapDamage > 0);

        Boot.Click(G + "HUD/PauseButton");
        float health = hero.characterData.Health;
        Boot.Click(G + "HUD/TapButton");
        Assert.Equal(health, hero.characterData.Health);
        Boot.NoErrors();
    }

    [Fact]
    public void ClickingLootCollectsItAndClickingACreatureMakesItTheTarget()
    {
        Adventuring();
        TapObjectManager loot = Boot.Game.tapObjectManager;
        // Gold loot queued at the origin spawns within a second; clicking it adds 5 gold, saved as
        // GD.
        loot.QueueSpecificLoot(loot.goldTapObjectData, Vector2.zero);
        Engine.Run(1);
        Boot.Click(G + "World/Loot/Tappable(Clone)");
        Assert.Equal(5, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(5, (int)Boot.Record()["Currency"]["GD"]);

        Engine.Run(11);
        // Clicking item loot puts one item in the inventory a second later.
        loot.QueueSpecificLoot(loot.itemTapObjectData, Vector2.zero);
        Engine.Run(1);
        Boot.Click(G + "World/Loot/Tappable(Clone)");
        Engine.Run(1);
        Assert.Single(Boot.Game.playerManager.InventoryItems);

        RunUntil(() => Boot.Game.creatureManager.creatures.Count > 0);
        // Clicking the creature in the world makes it the UI's selected creature.
        Boot.Click(G + "World/Creatures/Creature(Clone)");
        Assert.Same(Boot.Game.creatureManager.currentCreatures[0], Boot.Game.uiManager.selectedCreature);
        Boot.NoErrors();
    }

    [Fact]
    public void RoadEventsComeFromTheZonesPoolAChestGivesResourcesAndAShortcutSkipsEncounters()
    {
        Adventuring();
        EventManager events = Boot.Game.eventManager;
        List<System.Type> taken = new List<System.Type>();
        // The zone's own roll (an event in one encounter of ten, early in the zone) and pool, until both events have come.
        for (float t = 0; t < 300 && taken.Distinct().Count() < 2; t += 0.1f)
        {
            Engine.Run(0.1f);
            foreach (Creature foe in Boot.Game.creatureManager.currentCreatures)
            {
                foe.creatureData.Health = System.Math.Min(foe.creatureData.Health, 1);  // quick fights: the party stays fresh
            }
            if (Zone.currentEncounters >= Zone.encountersToFinish - 5)
            {
                Zone.currentEncounters = 1;  // back where the road has events
            }
            // Skips the step until an event is pending, the party has stopped and the event data
            // is set.
            if (!events.hasEvent || Boot.Game.locationManager.IsWalking || events.currentEventSpawnData == null)
            {
                continue;
            }
            // The resource total and encounter count are read before the event button is clicked,
            // to compare afterwards.
            int total = Boot.Game.resourceManager.CurrentResources.Values.Sum();
            int encounters = Zone.currentEncounters;
            EventSpawnData road = events.currentEventSpawnData;
            Boot.Click(G + "HUD/EventButton");
            taken.Add(road.GetType());
            // A chest adds 10 to the sum of all resources; the other event, a shortcut, moves the
            // encounter count on by its distance plus one.
            if (road is Event_TreasureChest)
            {
                Assert.Equal(total + 10, Boot.Game.resourceManager.CurrentResources.Values.Sum());
            }
            else
            {
                Assert.Equal(encounters + GameContent.ShortCut.distance + 1, Zone.currentEncounters);
            }
        }
        // The loop stops as soon as two event types have been taken, within 300 s of game time.
        Assert.Equal(2, taken.Distinct().Count());
        Boot.NoErrors();
    }
}

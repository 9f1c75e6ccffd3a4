/*
 * Plays the generated map through its buttons, starting from a returning player's save. Tiles are
 * tapped to plan a route keyed by level, and zones are finished by marking their encounters done.
 * The party then moves on, stops or retreats as each test expects. Plan picks a tile path with at
 * most one column step per level; Go follows it, finishing zones until the target is reached or a
 * finish leaves the party where it was. Each test checks live state and the saved record for the
 * route's neighbour rules, map edges, portal, forts, keys, castle, replay, checkpoints and the
 * cave retreat.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// J27–J31: the route on the generated map, the next zone, retreat, the portal, forts, keys and the castle.
public class MapTests
{
    const string Game = "Canvas/Root/Game(Clone)/";
    const string MapButton = Game + "Menu/MapButton";

    // A returning player with a hero: the Map button shows from the start (the cottage task is done).
    static string Returning()
    {
        // The second NewGame reloads the first one's folder, so play starts from a saved player
        // who already has a hero.
        string data = Boot.NewGame();
        Boot.NewHero();
        Boot.NewGame(data);
        return data;
    }

    static LocationButton Tile(int index)
    {
        return Boot.Game.locationManager.LocationTiles[index].GetComponent<LocationButton>();
    }

    static void Tap(int index)
    {
        Assert.True(EventSystem.Click(Tile(index).gameObject));
        Engine.Run(0.1f);
    }

    // The zone's encounters are all won: the location state completes it on its next frame, as after a fight.
    static void Finish()
    {
        // Only the farming state's counter is changed. The completion, and any move that follows
        // it, is left to the game during the two seconds of play.
        LocationState_Farming farming = ((LocationState)Boot.Game.locationManager.locationStateContext.state).farmingState;
        farming.currentEncounters = farming.encountersToFinish;
        Engine.Run(2);
    }

    // The map opened, a route planned to a tile (a column nearer each level), the map closed.
    static void Plan(int to)
    {
        LocationManager map = Boot.Game.locationManager;
        Boot.Click(MapButton);
        // Starts from the current tile's column. For each level up to the target's, the column
        // moves at most one step toward the target's column before that level's tile is tapped, so
        // each tap is a neighbour of the last. A target whose column is further off than the
        // levels ahead ends on another tile.
        int column = map.currentLocationIndex % map.NumColumns;
        for (int level = map.currentLevel + 1; level <= map.LocationLevelFromLocationIndex(to); level++)
        {
            column += System.Math.Sign(to % map.NumColumns - column);
            Tap(map.LocationIndexFromLocationLevel(level) + column);
        }
        // The same button closes the map. J28 shows that closing it with a route planned after a
        // zone has ended moves the party on.
        Boot.Click(MapButton);
    }

    // The route planned to a tile and each zone on the way finished.
    static void Go(int to)
    {
        Plan(to);
        LocationManager map = Boot.Game.locationManager;
        // Each pass finishes the current zone. If the party is still on the same tile afterwards,
        // as before the locked castle, the loop stops.
        while (map.currentLocationIndex != to)
        {
            int from = map.currentLocationIndex;
            Finish();
            if (map.currentLocationIndex == from)
            {
                break;
            }
        }
    }

    static int[] Selectable()
    {
        // Tiles with no object are skipped; canAdd marks the tiles the route may take next.
        return Boot.Game.locationManager.LocationTiles.Where(t => t.Value != null && t.Value.GetComponent<LocationButton>().canAdd).Select(t => t.Key).OrderBy(i => i).ToArray();
    }

    [Fact]
    public void J27_PlanARouteThroughTheSelectableNeighboursAndSeeTheZoneReward()
    {
        Returning();
        RouteManager route = Boot.Game.routeManager;
        // The returning player starts on tile 55, whose next-level neighbours 64, 65 and 66 are
        // offered and highlighted.
        Assert.Equal(55, Boot.Game.locationManager.currentLocationIndex);
        Boot.Click(MapButton);
        Assert.Equal(new[] { 64, 65, 66 }, Selectable());
        Assert.Equal(new[] { 64, 65, 66 }, Selectable().Where(i => Tile(i).transform.Find("CanSelectHighlight(Clone)") != null));

        Tap(65);
        // The route is keyed by level, so 65 is the level-2 step and the next row is offered.
        Assert.Equal(65, route.route[2]);
        Assert.Equal(new[] { 74, 75, 76 }, Selectable());
        Assert.NotNull(Tile(65).transform.Find("SelectedHighlight(Clone)"));
        LocationType type = Tile(65).data.baseLocationData.type;
        Assert.Equal(type.ToString().ToLower() + " reward", Boot.Game.uiManager.MapZoneRewardLabel.text);
        Assert.Contains("Gold - 5", Boot.Game.uiManager.MapZoneRewardText.text);

        Tap(76);
        Tap(90);  // not a neighbour: nothing is added
        // After 65 and 76 the route holds levels 2 and 3; the tap on 90 added nothing.
        Assert.Equal(new[] { 2, 3 }, route.route.Keys.OrderBy(k => k));
        Tap(65);  // a chosen tile: the route is cut there
        // Cutting at the first step empties the route, and the first neighbours are offered again.
        Assert.Empty(route.route);
        Assert.Equal(new[] { 64, 65, 66 }, Selectable());

        // Switching progress mode off clears isProgressing; the map button then closes the map.
        Boot.Set(Game + "Map/ProgressMode", "off");
        Assert.False(route.isProgressing);
        Boot.Click(MapButton);
        Assert.Null(GameObject.Find(Game + "Map"));
        Boot.NoErrors();
    }

    [Fact]
    public void J30_ThePortalUpgradesAtEachTenthLevelReachedAndItsWaypointsTravel()
    {
        Returning();
        LocationManager map = Boot.Game.locationManager;
        // Reaching tile 145 puts the party on level 10, saved as the highest level reached.
        Go(145);
        Assert.Equal(10, map.currentLevel);
        Assert.Equal(10, (int)Boot.Record()["HighestLevelReached"]);

        Boot.Click(Game + "Village/PortalButton");
        UnityEngine.UI.Button upgrade = Boot.Find(Game + "Village/Portal/UpgradeButton").GetComponent<UnityEngine.UI.Button>();
        // There is one waypoint before the upgrade. With 100 gold the upgrade is enabled; it saves
        // portal level 1 and adds a level-10 waypoint listed before level 1.
        Assert.Single(Boot.Game.GetComponentInChildren<PortalManager>().ListItems);
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 100);
        Engine.Run(0.5f);
        Assert.True(upgrade.interactable);
        Boot.Click(Game + "Village/Portal/UpgradeButton");
        Assert.Equal(1, (int)Boot.Record()["IncrementorLevels"][(int)UpgradeType.Portal]);
        PortalManager portal = Boot.Find(Game + "Village/Portal").GetComponent<PortalManager>();
        Assert.Equal(new[] { 10, 1 }, portal.ListItems.Select(w => w.GetComponentInChildren<TravelButton>().level));
        Assert.Equal("Level 10 Waypoint", portal.ListItems[0].GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 1000);
        Engine.Run(0.5f);
        Assert.False(upgrade.interactable);  // level 20 not reached

        // Travelling to the level-1 waypoint lands on tile 55 in the wilds. The completed waypoint
        // in the village then brings the party back to 145, saved as the current zone.
        Assert.True(EventSystem.Click(portal.ListItems[1].GetComponentInChildren<TravelButton>().gameObject));
        Engine.Run(0.5f);
        Assert.Equal(55, map.currentLocationIndex);
        Assert.True(Boot.Game.playerManager.isInWilds);  // travelling goes on through the Combat button
        Boot.Click(Game + "Menu/VillageButton");
        Boot.Click(Game + "Village/Portal/Waypoint(Clone)/Completed/TravelBtn");
        Assert.Equal(145, map.currentLocationIndex);
        Assert.Equal(145, (int)Boot.Record()["CurrentZone"]);
        Boot.NoErrors();
    }

    [Fact]
    public void J31_EachFortGivesAKeyAndThreeOpenTheCastleFewerSendThePartyBackToACheckpoint()
    {
        Returning();
        LocationManager map = Boot.Game.locationManager;
        ProgressManager progress = Boot.Game.progressManager;
        // On this map fort 1 is at 127 and the castle at 335.
        Assert.Equal(127, progress.CampNameToLocation["Act1Fort1"]);
        Assert.Equal(335, progress.CampNameToLocation["Act1Castle"]);
        Go(127);
        Assert.True(map.isFort(127));
        Assert.True(map.MapObjects.ContainsKey(127));  // the fort's task marker
        map.AddObjectToMapTile(127, progress.TaskMarkerPrefab);  // set again on the shown tile, as LoadCompletedTasks does
        Finish();
        // Continuing after the fort gives one key, which is saved. It also completes the fort's
        // task and removes its marker from both MapObjects and the tile.
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Assert.Equal(1, Boot.Game.keyManager.numKeys);
        Assert.Equal(1, (int)Boot.Record()["NumKeys"]);
        Assert.Contains("Act1Fort1", progress.CompletedTasks);
        Assert.False(map.MapObjects.ContainsKey(127));
        Assert.Null(Tile(127).transform.Find("TaskMarker(Clone)"));
        Assert.Equal("x 1", Boot.Game.keyManager.keyCountText.text);

        Go(progress.CampNameToLocation["Act1Fort2"]);
        Finish();
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Go(335);  // two keys: the way is locked
        Assert.Equal(325, map.currentLocationIndex);
        Assert.Contains("The way is locked", Boot.Find(Game + "RetreatPanel/Content/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        // Retreat options are zero-based levels 0, 9 and 19. Choosing the third sends the party to
        // tile 245, closes the panel and clears the route.
        Assert.Equal(new[] { 0, 9, 19 }, Boot.Game.routeManager.GetRetreatOptions());
        Assert.False(Boot.Game.playerManager.adventuring);
        Assert.True(EventSystem.Click(Boot.Game.uiManager.RetreatButtonParent.GetChild(2).gameObject));
        Engine.Run(0.5f);
        Assert.Equal(245, map.currentLocationIndex);
        Assert.Null(GameObject.Find(Game + "RetreatPanel"));
        Assert.Empty(Boot.Game.routeManager.route);

        Go(progress.CampNameToLocation["Act1Fort3"]);
        Finish();
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Assert.Equal(3, Boot.Game.keyManager.numKeys);
        Go(335);  // three keys open the castle and are used
        Assert.Equal(335, map.currentLocationIndex);
        // Three keys are spent and CastleUnlock29 is recorded. Finishing the castle then completes
        // Act1Castle.
        Assert.Equal(0, (int)Boot.Record()["NumKeys"]);
        Assert.Contains("CastleUnlock29", progress.CompletedTasks);
        Finish();
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Assert.Contains("Act1Castle", progress.CompletedTasks);
        Assert.Equal(345, map.currentLocationIndex);  // on into the next act
        Boot.NoErrors();
    }

    [Fact]
    public void J28_AFinishedZoneGoesOnAlongTheRouteOrByTheContinueButtonOrIsReplayed()
    {
        Returning();
        LocationManager map = Boot.Game.locationManager;
        PlayerManager party = Boot.Game.playerManager;
        // Finishing with a route planned moves straight to 64, saving it as the current zone and 2
        // as the highest level.
        Plan(64);
        Finish();
        Assert.Equal(64, map.currentLocationIndex);
        Assert.Equal(64, (int)Boot.Record()["CurrentZone"]);
        Assert.Equal(2, (int)Boot.Record()["HighestLevelReached"]);

        Finish();  // no route: the zone-complete panel, the party paused
        Boot.Find(Game + "ZoneComplete");
        Assert.False(party.adventuring);
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Assert.Equal(74, map.currentLocationIndex);
        Assert.Null(GameObject.Find(Game + "ZoneComplete"));  // closed: no second click goes on
        Assert.True(party.adventuring);  // the party fights the next zone

        Boot.Click(MapButton);
        // With progress off, continuing replays 74 and resets its encounter count to 0.
        Boot.Set(Game + "Map/ProgressMode", "off");
        Boot.Click(MapButton);
        Finish();
        Boot.Click(Game + "ZoneComplete/ContinueButton");
        Assert.Equal(74, map.currentLocationIndex);  // replayed
        Assert.True(party.adventuring);
        Assert.Equal(0, ((LocationState)map.locationStateContext.state).farmingState.currentEncounters);

        Boot.Click(MapButton);
        Boot.Set(Game + "Map/ProgressMode", "on");
        Boot.Click(MapButton);
        // With progress back on and combat resumed, the zone ends before any route exists.
        // Planning 85 afterwards moves the party on when the map closes, reaching level 4.
        Boot.Click(Game + "Menu/CombatButton");
        Finish();
        Plan(85);  // planned after the zone ended: closing the map goes on
        Assert.Equal(85, map.currentLocationIndex);
        Assert.Equal(4, (int)Boot.Record()["HighestLevelReached"]);
        Boot.NoErrors();
    }

    [Fact]
    public void RouteTilesAreTheThreeAboveTheLastWithinTheMapAndTheCastleRowLeadsToTheCastle_CheckpointsAreEveryTenLevels()
    {
        Returning();
        LocationManager map = Boot.Game.locationManager;
        RouteManager route = Boot.Game.routeManager;
        Boot.Click(MapButton);
        // Going one column left per level from 55 reaches the left edge at 100, where only two
        // neighbours remain.
        foreach (int tile in new[] { 64, 73, 82, 91, 100 })
        {
            Tap(tile);
        }
        Assert.Equal(new[] { 110, 111 }, Selectable());  // the left edge
        // Tapping 82, the level-4 step, cuts the route there: levels 2 and 3 stay, and 82, 83 and
        // 84 are offered again.
        Tap(82);
        Assert.Equal(new[] { 2, 3 }, route.route.Keys.OrderBy(k => k));
        Assert.Equal(new[] { 82, 83, 84 }, Selectable());

        // At level 1 only checkpoint 0 is offered. Reset takes a zero-based level, so 9 starts on
        // level 10. From 34 the options are the last three checkpoints, 9, 19 and 29; from 19 they
        // are 0, 9 and 19.
        Assert.Equal(new[] { 0 }, route.GetRetreatOptions());
        map.Reset(9);
        Assert.Equal(10, map.currentLevel);
        map.Reset();  // a later reset keeps the chosen start
        Assert.Equal(10, map.currentLevel);
        Assert.Equal(new[] { 0, 9 }, route.GetRetreatOptions());
        map.Reset(34);
        Assert.Equal(new[] { 9, 19, 29 }, route.GetRetreatOptions());
        map.Reset(19);
        Assert.Equal(new[] { 0, 9, 19 }, route.GetRetreatOptions());
        Engine.Run(0.1f);
        Boot.Click(MapButton);
        // From 329 the next row offers only 338 and 339. Tapping 339, on the castle's row, sets
        // the castle tile 335 as the level-29 step.
        Plan(329);
        Boot.Click(MapButton);
        Assert.Equal(new[] { 338, 339 }, Selectable());  // the right edge
        Tap(339);  // on the castle's row
        Assert.Equal(335, route.route[29]);
        Boot.NoErrors();
    }

    [Fact]
    public void J29_WhenEveryHeroRestsInACaveThePartyRetreatsAndThePanelTakesTheCheckpointInTime()
    {
        Returning();
        LocationManager map = Boot.Game.locationManager;
        // Tile 92 is a cave, and starting combat shows its zone timer.
        Go(92);
        Assert.Equal(LocationType.Cave, Tile(92).data.baseLocationData.type);
        Boot.Click(Game + "Menu/CombatButton");
        Boot.Find(Game + "HUD/ZoneTimer");  // the cave's 3 minutes
        CatchUpTimeManager warp = Boot.Game.catchUpTimeManager;  // time warp at 100x until the retreat pauses it
        // SetTime gives the warp 400 seconds to spend; after 2.5 seconds it is off.
        warp.SetTime(400);
        warp.ToggleActive();
        Engine.Run(2.5f);
        Assert.False(warp.activated);
        // The retreat panel offers level 1, and every hero is back at full health.
        Assert.Contains("Your party has retreated", Boot.Find(Game + "RetreatPanel/Content/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("level 1", Boot.Find(Game + "RetreatPanel/Content/Buttons/RetreatButton(Clone)/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.All(Boot.Game.playerManager.GetCharacters(), c => Assert.Equal(c.characterData.TotalHealth, c.characterData.Health));
        Engine.Run(10);  // nobody chose: the checkpoint is taken
        Assert.Null(GameObject.Find(Game + "RetreatPanel"));
        // With no choice made, the panel closes and the party is adventuring again on tile 55.
        Assert.Equal(55, map.currentLocationIndex);
        Assert.True(Boot.Game.playerManager.adventuring);
        Boot.NoErrors();
    }
}

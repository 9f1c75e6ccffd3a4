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

    static JObject Record(string data)
    {
        JObject store = JObject.Parse(File.ReadAllText(Path.Combine(data, "backend.json")));
        return (JObject)((JProperty)store["Players"].First).Value;
    }

    // A returning player with a hero: the Map button shows from the start (the cottage task is done).
    static string Returning()
    {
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
        Engine.Run(0.5f);
    }

    static int[] Selectable()
    {
        return Boot.Game.locationManager.LocationTiles.Where(t => t.Value != null && t.Value.GetComponent<LocationButton>().canAdd).Select(t => t.Key).OrderBy(i => i).ToArray();
    }

    [Fact]
    public void J27_PlanARouteThroughTheSelectableNeighboursAndSeeTheZoneReward()
    {
        Returning();
        RouteManager route = Boot.Game.routeManager;
        Assert.Equal(55, Boot.Game.locationManager.currentLocationIndex);
        Boot.Click(MapButton);
        Assert.Equal(new[] { 64, 65, 66 }, Selectable());
        Assert.Equal(new[] { 64, 65, 66 }, Selectable().Where(i => Tile(i).transform.Find("CanSelectHighlight(Clone)") != null));

        Tap(65);
        Assert.Equal(65, route.route[2]);
        Assert.Equal(new[] { 74, 75, 76 }, Selectable());
        Assert.NotNull(Tile(65).transform.Find("SelectedHighlight(Clone)"));
        LocationType type = Tile(65).data.baseLocationData.type;
        Assert.Equal(type.ToString().ToLower() + " reward", Boot.Game.uiManager.MapZoneRewardLabel.text);
        Assert.Contains("Gold - 5", Boot.Game.uiManager.MapZoneRewardText.text);

        Tap(76);
        Tap(90);  // not a neighbour: nothing is added
        Assert.Equal(new[] { 2, 3 }, route.route.Keys.OrderBy(k => k));
        Tap(65);  // a chosen tile: the route is cut there
        Assert.Empty(route.route);
        Assert.Equal(new[] { 64, 65, 66 }, Selectable());

        Boot.Set(Game + "Map/ProgressMode", "off");
        Assert.False(route.isProgressing);
        Boot.Click(MapButton);
        Assert.Null(GameObject.Find(Game + "Map"));
        Boot.NoErrors();
    }
}

/*
 * One test follows the first hero from start to save. The starter wood buys the first cottage, and
 * the creation screen makes an Archer with its three starting items. The test then checks the live
 * party, the building map and the saved record. Finally it checks that 149 wood cannot buy the
 * second cottage, while Boot.NewHero still adds a Mage.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J10: heroes made through the village's cottage purchase and the creation screen.
public class PartyTests
{
    const string Slot = "Canvas/Root/Game(Clone)/Village/Slots/VillageSlot(Clone)/Button";
    const string Cottage = "Canvas/Root/Game(Clone)/Village/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/PurchaseCottage(Clone)/PurchaseButton";

    [Fact]
    public void TheStarterWoodBuildsTheFirstCottageAndItsHeroThenASecondHeroAndTheCottageIsRefusedWithoutWood()
    {
        string data = Boot.NewGame();
        ResourceManager resources = Boot.Game.resourceManager;
        // A new game has no wood, so the cottage's purchase button is disabled; the slot is
        // clicked again before moving on.
        Boot.Click(Slot);
        Assert.False(Boot.Find(Cottage).GetComponent<Button>().interactable);
        Boot.Click(Slot);

        // The Maester's starter wood (ProgressManager.GiveStarterResources) pays exactly the first cottage.
        Boot.App.serverManager.RunServerScript("AddStarterCurrency", r => Boot.App.serverManager.RefreshCurrency());
        Engine.Run(1);
        Assert.Equal(100, resources.CurrentResources[ResourceType.Wood]);
        Boot.Click(Slot);
        Boot.Click(Cottage);
        Boot.Click(Boot.Creation + "Portraits/Archer");
        Boot.Click(Boot.Creation + "Spells/FireArrow");
        Boot.Click(Boot.Creation + "FinalizeButton");
        Engine.Run(2);

        Character archer = Assert.Single(Boot.Game.playerManager.GetCharacters());
        Assert.Equal(CharacterClass.Archer, archer.characterData.characterClass);
        // The Archer gets a weapon, chest and boots, compared here without regard to order.
        Assert.Equal(new[] { ItemSlot.Weapon1, ItemSlot.Chest, ItemSlot.Boot }.OrderBy(s => s), archer.EquippedItems.Keys.OrderBy(s => s));
        Assert.Equal(WeaponType.Bow, archer.EquippedItems[ItemSlot.Weapon1].weaponType);
        Assert.Equal(BuildingType.Cottage, Boot.Game.buildingManager.BuildingLocations[0]);
        Assert.Equal(0, resources.CurrentResources[ResourceType.Wood]);
        Assert.Null(GameObject.Find("Canvas/Root/Game(Clone)/CreateCharacterScreen"));
        JObject record = Boot.Record();
        // The first hero entry in the saved record.
        JObject saved = (JObject)((JProperty)record["Characters"].First).Value;
        Assert.Equal(1, (int)saved["characterClass"]);
        Assert.Equal(1, (int)saved["gotFreeItem"]);
        // Three saved items have the hero's _id as their place.
        Assert.Equal(3, ((JObject)record["Items"]).Properties().Count(i => (string)i.Value["place"] == (string)saved["_id"]["$oid"]));
        // The saved building map holds 1 at place 0.
        Assert.Equal(1, (int)record["BuildingLocations"][0]);
        Assert.Contains("TutorialBuildCottage", record["CompletedTasks"].Select(t => (string)t));

        // The second cottage costs 150 wood: 149 are refused.
        resources.AddResources(ResourceType.Wood, 149);
        Boot.Click(Slot);
        Assert.False(Boot.Find(Cottage).GetComponent<Button>().interactable);
        Boot.Click(Slot);
        // The Mage's cottage is at place 1, and the 149 wood is left untouched.
        Character mage = Boot.NewHero("Mage");
        Assert.Equal(2, Boot.Game.playerManager.GetCharacters().Count);
        Assert.Equal(CharacterClass.Mage, mage.characterData.characterClass);
        Assert.Equal(1, mage.characterData.cottageLocation);
        Assert.Equal(149, resources.CurrentResources[ResourceType.Wood]);
        Assert.Equal(2, ((JObject)Boot.Record()["Characters"]).Count);
        Boot.NoErrors();
    }
}

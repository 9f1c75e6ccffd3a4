/*
 * Boots a fresh game for each test and checks the economy rules by calling the managers directly
 * rather than through buttons. A hand-built price is summed and charged, an incrementor is raised,
 * lowered and researched, potions are bought, gained and used, and an in-app purchase is tried
 * with the store refusing and then paying. The engine runs before the saved record is read back
 * from backend.json, so each rule is checked against both the live value and what was written.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The rules the economy jobs rest on, in a booted game: prices by level and charging them, incrementor levels and
// research, potion counts, and purchases with the app store answering unpaid.
public class EconomyRulesTests
{
    /// <summary>
    /// Builds a PriceData with one entry. Its four lists are parallel, so index i of each describes
    /// the same entry, and the first test adds its second entry to all four the same way.
    /// </summary>
    static PriceData Price(ResourceType type, int price, float exponent, int perLevel)
    {
        PriceData data = ScriptableObject.CreateInstance<PriceData>();
        data.Resources.Add(type);
        data.Prices.Add(price);
        data.PriceExponents.Add(exponent);
        data.PricesPerLevel.Add(perLevel);
        return data;
    }

    [Fact]
    public void PricesGrowByLevelAndAreChargedOnlyWhenAffordable()
    {
        Boot.NewGame();
        ResourceManager resources = Boot.Game.resourceManager;
        PriceData price = Price(ResourceType.Wood, 100, 1.5f, 10);
        // A second Wood entry. The asserts expect both entries summed into one Wood total: 100 + 5
        // = 105 at level 0, and 275 at level 2.
        price.Resources.Add(ResourceType.Wood);
        price.Prices.Add(5);
        price.PriceExponents.Add(1f);
        price.PricesPerLevel.Add(0);
        Assert.Equal(105, price.GetPrices(0)[ResourceType.Wood]);
        Assert.Equal(275, price.GetPrices(2)[ResourceType.Wood]);

        // With no Wood the level-0 price is refused. After adding 300, charging the level-2 price
        // of 275 leaves 300 − 275 = 25. That is saved under the record's WD currency key and no
        // longer covers 275.
        Assert.False(resources.CanAfford(price, 0));
        resources.AddResources(ResourceType.Wood, 300);
        Assert.True(resources.CanAfford(price, 2));
        price.ChargePrice(2);
        Engine.Run(0.5f);
        Assert.Equal(25, resources.CurrentResources[ResourceType.Wood]);
        Assert.Equal(25, (int)Boot.Record()["Currency"]["WD"]);
        Assert.False(resources.CanAfford(price, 2));
    }

    [Fact]
    public void AnIncrementorLevelsUpAndDownAndResearchRaisesItWhenItsTimerEnds()
    {
        Boot.NewGame();
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 350);
        IncrementorData data = ScriptableObject.CreateInstance<IncrementorData>();
        data.priceData = Price(ResourceType.Gold, 100, 2f, 0);
        GameObject go = new GameObject("Research");
        ServerTimer timer = go.AddComponent<ServerTimer>();
        timer.timerKey = "TestResearch";
        Incrementor incrementor = go.AddComponent<Incrementor>();
        incrementor.serverTimer = timer;
        incrementor.researchDuration = 5;
        // Init is given a fresh IncrementorData, yet raising the level leaves data.currentLevel at
        // 0. The asserts show the incrementor then works on its own data, read through
        // incrementor.data.
        incrementor.Init(data);

        Assert.True(incrementor.CanAfford());
        // Raising from level 0 charges the level-0 price of 100 gold (350 → 250), and the next
        // price is 200. Two lowerings then stop at level 0, not −1.
        incrementor.IncrementLevel(true);
        Assert.Equal(1, incrementor.data.currentLevel);
        Assert.Equal(0, data.currentLevel);
        Assert.Equal(250, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(200, incrementor.data.GetPrice(ResourceType.Gold));
        incrementor.DecrementLevel();
        incrementor.DecrementLevel();
        Assert.Equal(0, incrementor.data.currentLevel);

        // Research charges at once (250 → 150) but raises no level yet. A second later the level
        // is still 0 and the timer is saved under its key. CanAfford is refused even though 150
        // gold covers the 100 price. Once the 5-second research time has passed, the level is 1
        // with no further charge.
        incrementor.BeginResearch();
        Assert.Equal(150, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Engine.Run(1);
        Assert.False(incrementor.CanAfford());
        Assert.Equal(0, incrementor.data.currentLevel);
        Assert.NotNull(Boot.Record()["Timers"]["TestResearch"]);
        Engine.Run(5);
        Assert.Equal(1, incrementor.data.currentLevel);
        Assert.Equal(150, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Boot.NoErrors();
    }

    [Fact]
    public void PotionsAreBoughtWithTheirPriceCountedAndSaved()
    {
        Boot.NewGame();
        PotionManager potions = Boot.Game.potionManager;
        // At 20 gold a potion, the first purchase with no gold adds nothing. With 30 gold the next
        // purchase succeeds (30 → 10) and the one after is refused. GainedPotion adds a mana
        // potion without charging.
        potions.potionPrice = Price(ResourceType.Gold, 20, 1f, 0);
        potions.PurchasePotion(PotionType.Health);
        Assert.Equal(0, potions.potionCounts[PotionType.Health]);

        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 30);
        potions.PurchasePotion(PotionType.Health);
        potions.PurchasePotion(PotionType.Health);
        potions.GainedPotion(PotionType.Mana);
        Engine.Run(0.5f);
        Assert.Equal(1, potions.potionCounts[PotionType.Health]);
        Assert.Equal(10, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(1, (int)Boot.Record()["Potions"]["numHealthPotions"]);
        Assert.Equal(1, (int)Boot.Record()["Potions"]["numManaPotions"]);

        // Two uses of a single health potion leave the count, live and saved, at 0 rather than −1.
        Boot.App.listenerManager.TriggerEvent(ListenerName.UsedHealthPotion);
        Boot.App.listenerManager.TriggerEvent(ListenerName.UsedHealthPotion);
        Engine.Run(0.5f);
        Assert.Equal(0, potions.potionCounts[PotionType.Health]);
        Assert.Equal(0, (int)Boot.Record()["Potions"]["numHealthPotions"]);
    }

    [Fact]
    public void APurchaseIsOwnedOnlyWhenTheStoreAnswersPaid()
    {
        Boot.NewGame();
        IAPurchasingManager purchasing = Boot.Game.iaPurchasingManager;
        // A button carrying a PurchaseButton for pet_small, with no bundled or parent ids.
        UnityEngine.UI.Button button = SceneBuilder.Button("Buy", null, "buy");
        PurchaseButton purchase = button.gameObject.AddComponent<PurchaseButton>();
        purchase.purchaseId = IAPurchasingManager.pet_small;
        purchase.bundledIds = purchase.parentBundles = new string[0];
        button.gameObject.SetActive(true);
        // By default the store answers unpaid: nothing is owned, no purchase is saved and the
        // button stays usable.
        purchasing.BuyProductID(IAPurchasingManager.pet_small, purchase);
        Engine.Run(0.5f);
        Assert.DoesNotContain(IAPurchasingManager.pet_small, purchasing.PlayerOwnedPurchases);
        Assert.Empty((JArray)Boot.Record()["Purchases"]);

        Assert.True(button.interactable);
        // PayNext makes the next answer paid. The product is owned and saved, the button is
        // disabled, and the flag is false again, so it pays for only one purchase.
        AppStore.PayNext = true;
        purchasing.BuyProductID(IAPurchasingManager.pet_small, purchase);
        Engine.Run(0.5f);
        Assert.False(button.interactable);
        Assert.Contains(IAPurchasingManager.pet_small, purchasing.PlayerOwnedPurchases);
        Assert.Equal(IAPurchasingManager.pet_small, (string)Boot.Record()["Purchases"][0]);
        Assert.False(AppStore.PayNext);
    }
}

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// J55–J59: in-app purchases, the idle reward, rewarded ads, permanent ad milestones and the time warp, and their rules.
public class PremiumTests
{
    const string G = "Canvas/Root/Game(Clone)/";

    static JObject Record()
    {
        JObject store = JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "backend.json")));
        return (JObject)((JProperty)store["Players"].First).Value;
    }

    static string Label(string path) => Boot.Find(G + path).GetComponent<TMP_Text>().text;

    static bool Interactable(string path) => Boot.Find(G + path).GetComponent<Button>().interactable;

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndAPaidBundleGrantsItsPerksAgainAfterARestart()
    {
        string data = Boot.NewGame();
        IAPurchasingManager purchasing = Boot.Game.iaPurchasingManager;
        purchasing.EquipmentInBundles[IAPurchasingManager.pet_small] = new List<ItemData>();
        Boot.Click(G + "Menu/ShopButton");
        Boot.Click(G + "Shop/Products/bundle_premium");
        Assert.Equal("Clear space in your inventory first.", Label("Shop/ConfirmWindow/Warning"));
        Boot.Click(G + "Shop/ConfirmWindow/ConfirmButton");
        Assert.Null(GameObject.Find(G + "Shop/ConfirmWindow"));
        Assert.Empty(purchasing.PlayerOwnedPurchases);
        Assert.Empty((JArray)Record()["Purchases"]);
        Assert.True(Interactable("Shop/Products/bundle_premium"));

        Boot.Click(G + "Shop/Products/multiplier_gold");
        Assert.Equal("", Label("Shop/ConfirmWindow/Warning"));
        AppStore.PayNext = true;
        Boot.Click(G + "Shop/Products/bundle_premium");
        Boot.Click(G + "Shop/ConfirmWindow/ConfirmButton");
        Assert.Equal(12, ((JArray)Record()["Purchases"]).Count);
        Assert.Equal(12, purchasing.PlayerOwnedPurchases.Count);
        Assert.False(Interactable("Shop/Products/bundle_premium"));
        Assert.False(Interactable("Shop/Products/multiplier_gold"));
        Assert.Equal("Purchased", Label("Shop/Products/bundle_premium/Text"));
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 10);
        Assert.Equal(20, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.True(Boot.Game.playerManager.damageMultiplier);
        Assert.Equal(3, Boot.Game.tapManager.tapBonus);
        Assert.NotNull(Boot.Game.petManager.petObj);
        Boot.NoErrors();

        Boot.NewGame(data);
        Assert.Equal(12, Boot.Game.iaPurchasingManager.PlayerOwnedPurchases.Count);
        Assert.True(Boot.Game.playerManager.damageMultiplier);
        Assert.NotNull(Boot.Game.petManager.petObj);
        Boot.Click(G + "Menu/ShopButton");
        Assert.False(Interactable("Shop/Products/pet_small"));
        Boot.NoErrors();
    }

    [Fact]
    public void EachAdSpendsOneAmmoWhichComesBackAfterTheCooldownAlsoAcrossARestart()
    {
        string data = Boot.NewGame();
        AdManager ads = Boot.Game.adManager;
        Assert.Equal(3, ads.AvailableAds);
        Boot.Click(G + "Menu/AdsButton");
        Boot.Click(G + "AdRewards/Ads/HealthPotion");
        Boot.Click(G + "AdRewards/Ads/ManaPotion");
        Boot.Click(G + "AdRewards/Ads/HealthPotion");
        Assert.Equal(0, ads.AvailableAds);
        Assert.False(Interactable("AdRewards/Ads/ManaPotion"));
        Assert.Equal(2, (int)Record()["Potions"]["numHealthPotions"]);
        Assert.Equal(1, (int)Record()["Potions"]["numManaPotions"]);
        Assert.Equal(3, (int)Record()["TotalWatched"]);

        Boot.NewGame(data);
        ads = Boot.Game.adManager;
        Assert.Equal(0, ads.AvailableAds);
        Engine.Run(ads.cooldownTime - ads.timer + 1);
        Assert.Equal(1, ads.AvailableAds);
        Assert.Equal("1", Label("HUD/Ads/Ammo"));
        Boot.NoErrors();
    }

    [Fact]
    public void MilestoneRowsCostTwoPerRowPlusThreeAdsAndTheMissingAdsCanBeBoughtWithGold()
    {
        Boot.NewGame();
        AdManager ads = Boot.Game.adManager;
        Boot.Click(G + "Menu/AdsButton");
        Assert.Equal("0 / 3", Label("AdRewards/healthRegen1/Visible/Progress"));
        Assert.Null(GameObject.Find(G + "AdRewards/manaRegen1/Visible"));
        Boot.Click(G + "AdRewards/Ads/GemIncome");
        Assert.Equal("1 / 3", Label("AdRewards/healthRegen1/Visible/Progress"));
        Assert.Equal("200", Label("AdRewards/healthRegen1/Visible/Incomplete/Cost/Value"));
        Assert.False(Interactable("AdRewards/healthRegen1/Visible/Incomplete/FinishButton"));

        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 250);
        Engine.Run(0.5f);
        Boot.Click(G + "AdRewards/healthRegen1/Visible/Incomplete/FinishButton");
        Assert.Equal(50, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(3, (int)Record()["TotalWatched"]);
        Assert.True(ads.unlockedAdRewards[PermanentAdRewards.healthRegen1]);
        Assert.False(ads.unlockedAdRewards[PermanentAdRewards.manaRegen1]);
        Boot.Find(G + "AdRewards/healthRegen1/Visible/Complete");
        Assert.Equal("0 / 5", Label("AdRewards/manaRegen1/Visible/Progress"));
        Assert.Equal(2, ads.AvailableAds);
        Boot.NoErrors();
    }
}

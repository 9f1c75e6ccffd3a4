/*
 * Tests of paid and free premium features, all driven through the shop, ad and HUD panels by
 * hierarchy paths. AppStore.PayNext decides whether the next store purchase is paid. Restarts from
 * the same data directory check that purchases, ad ammo and catch-up time survive. Away logs out
 * and back in to produce an idle reward.
 */
using System.Collections.Generic;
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

    /// <summary>
    /// Unlike the sheet tests' helpers, these two take paths relative to G and read any TMP_Text.
    /// </summary>
    static string Label(string path) => Boot.Find(G + path).GetComponent<TMP_Text>().text;

    static bool Interactable(string path) => Boot.Find(G + path).GetComponent<Button>().interactable;

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndAPaidBundleGrantsItsPerksAgainAfterARestart()
    {
        string data = Boot.NewGame();
        IAPurchasingManager purchasing = Boot.Game.iaPurchasingManager;
        // pet_small is given an empty list of bundled equipment.
        purchasing.EquipmentInBundles[IAPurchasingManager.pet_small] = new List<ItemData>();
        Boot.Click(G + "Menu/ShopButton");
        // The premium bundle first shows an inventory-space warning; confirming without PayNext
        // set records no purchase and leaves the product buyable.
        Boot.Click(G + "Shop/Products/bundle_premium");
        Assert.Equal("Clear space in your inventory first.", Label("Shop/ConfirmWindow/Warning"));
        Boot.Click(G + "Shop/ConfirmWindow/ConfirmButton");
        Assert.Null(GameObject.Find(G + "Shop/ConfirmWindow"));
        Assert.Empty(purchasing.PlayerOwnedPurchases);
        Assert.Empty((JArray)Boot.Record()["Purchases"]);
        Assert.True(Interactable("Shop/Products/bundle_premium"));

        Boot.Click(G + "Shop/Products/multiplier_gold");
        // Another product shows an empty warning, which confirms that the warning belongs to the
        // bundle.
        Assert.Equal("", Label("Shop/ConfirmWindow/Warning"));
        AppStore.PayNext = true;
        Boot.Click(G + "Shop/Products/bundle_premium");
        Boot.Click(G + "Shop/ConfirmWindow/ConfirmButton");
        // The paid bundle is saved and owned as 12 separate purchases, which also disables the
        // gold multiplier product.
        Assert.Equal(12, ((JArray)Boot.Record()["Purchases"]).Count);
        Assert.Equal(12, purchasing.PlayerOwnedPurchases.Count);
        Assert.False(Interactable("Shop/Products/bundle_premium"));
        Assert.False(Interactable("Shop/Products/multiplier_gold"));
        Assert.Equal("Purchased", Label("Shop/Products/bundle_premium/Text"));
        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 10);
        // 10 gold adds 20 once the gold multiplier is owned.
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
        // After the restart the bundle's pet is spawned again and pet_small can no longer be
        // bought.
        Assert.False(Interactable("Shop/Products/pet_small"));

        // The pet fetches the drop it set out for, not one dropped after it high above.
        TapObjectManager loot = Boot.Game.tapObjectManager;
        // Two gold drops: one to the left at ground level, one high above; they are spawned in
        // queue order, so index 0 is the near one.
        loot.QueueSpecificLoot(loot.goldTapObjectData, new Vector2(-6, 0));
        loot.QueueSpecificLoot(loot.goldTapObjectData, new Vector2(0, 20));
        Engine.Run(0.5f);
        TappableObject near = loot.CurrentSpawnedObjects[0].GetComponent<TappableObject>(), far = loot.CurrentSpawnedObjects[1].GetComponent<TappableObject>();
        Engine.Run(3);
        Assert.True(near.startDestruction);
        Assert.False(far.startDestruction);
        Boot.NoErrors();
    }

    [Fact]
    public void EachAdSpendsOneAmmoWhichComesBackAfterTheCooldownAlsoAcrossARestart()
    {
        string data = Boot.NewGame();
        AdManager ads = Boot.Game.adManager;
        // A new game starts with 3 ads of ammo; three ads use them all.
        Assert.Equal(3, ads.AvailableAds);
        Boot.Click(G + "Menu/AdsButton");
        Boot.Click(G + "AdRewards/Ads/HealthPotion");
        Boot.Click(G + "AdRewards/Ads/ManaPotion");
        Boot.Click(G + "AdRewards/Ads/HealthPotion");
        Assert.Equal(0, ads.AvailableAds);
        Assert.False(Interactable("AdRewards/Ads/ManaPotion"));
        Assert.Equal(2, (int)Boot.Record()["Potions"]["numHealthPotions"]);
        Assert.Equal(1, (int)Boot.Record()["Potions"]["numManaPotions"]);
        Assert.Equal(3, (int)Boot.Record()["TotalWatched"]);

        Boot.NewGame(data);
        ads = Boot.Game.adManager;
        Assert.Equal(0, ads.AvailableAds);
        // Runs the remaining cooldown plus one second, which brings back exactly one ad.
        Engine.Run(ads.cooldownTime - ads.timer + 1);
        Assert.Equal(1, ads.AvailableAds);
        Assert.Equal("1", Label("HUD/Ads/Ammo"));
        Boot.NoErrors();
    }

    [Fact]
    public void MilestoneRowsCostTwoPerRowPlusThreeAdsAreBoughtWithGoldAndRegenerateAndStrengthenTheHeroes()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        float offense = hero.characterData.getOffense;
        AdManager ads = Boot.Game.adManager;
        Boot.Click(G + "Menu/AdsButton");
        // healthRegen1 needs 3 ads and manaRegen1 needs 5; the latter stays hidden until the first
        // row is complete.
        Assert.Equal("0 / 3", Label("AdRewards/healthRegen1/Visible/Progress"));
        Assert.Null(GameObject.Find(G + "AdRewards/manaRegen1/Visible"));
        Boot.Click(G + "AdRewards/Ads/GemIncome");
        Assert.Equal("1 / 3", Label("AdRewards/healthRegen1/Visible/Progress"));
        // Each missing ad costs 100 gold, so with 1 of 3 watched the finish costs 200, and with no
        // gold the button is disabled.
        Assert.Equal("200", Label("AdRewards/healthRegen1/Visible/Incomplete/Cost/Value"));
        Assert.False(Interactable("AdRewards/healthRegen1/Visible/Incomplete/FinishButton"));

        Boot.Game.resourceManager.AddResources(ResourceType.Gold, 1450);
        // The panel is closed and reopened so that the finish button reflects the new gold.
        Boot.Click(G + "Menu/AdsButton");
        Boot.Click(G + "Menu/AdsButton");
        Boot.Click(G + "AdRewards/healthRegen1/Visible/Incomplete/FinishButton");
        // 1450 − 200 = 1250; finishing counts the two missing ads as watched without spending
        // ammo, so 2 ads of ammo remain.
        Assert.Equal(1250, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(3, (int)Boot.Record()["TotalWatched"]);
        Assert.True(ads.unlockedAdRewards[PermanentAdRewards.healthRegen1]);
        Assert.False(ads.unlockedAdRewards[PermanentAdRewards.manaRegen1]);
        Boot.Find(G + "AdRewards/healthRegen1/Visible/Complete");
        Assert.Equal("0 / 5", Label("AdRewards/manaRegen1/Visible/Progress"));
        Assert.Equal(2, ads.AvailableAds);
        hero.characterData.Health = 1;
        Engine.Run(1.5f);
        // In 1.5 seconds the health regeneration restores at least about 1% of total health.
        Assert.True(hero.characterData.Health >= 1 + hero.characterData.TotalHealth * 0.0099f);

        Boot.Click(G + "AdRewards/manaRegen1/Visible/Incomplete/FinishButton");
        Assert.Equal("700", Label("AdRewards/damageIncrease1/Visible/Incomplete/Cost/Value"));
        Boot.Click(G + "AdRewards/damageIncrease1/Visible/Incomplete/FinishButton");
        // manaRegen1 costs 5·100 and damageIncrease1 7·100, so 1250 − 500 − 700 = 50 gold remains;
        // 3 + 5 + 7 = 15 ads are counted, and the damage row raises offense by 10%.
        Assert.Equal(50, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.Equal(15, (int)Boot.Record()["TotalWatched"]);
        Assert.Equal(offense * 1.1f, hero.characterData.getOffense, 3);
        Boot.NoErrors();
    }

    // Time away: the game is left for the menu (the idle timer then stops being restarted) and the backend's clock moves on.
    static string Away(float seconds)
    {
        Boot.Click(G + "Options/LogoutButton");
        Engine.Run(seconds);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        return Label("IdleReward/Panel/Reward/Value");
    }

    [Fact]
    public void AfterTimeAwayTheIdleRewardIsCollectedOrDoubledByWatchingAnAd()
    {
        Boot.NewGame();
        Boot.NewHero();
        Engine.Run(11);
        int food = Boot.Game.resourceManager.CurrentResources[ResourceType.Food];
        int reward = int.Parse(Away(120));
        // Two minutes away yield between 12 and 14 food.
        Assert.InRange(reward, 12, 14);
        Assert.StartsWith("Time away: 00:02:", Label("IdleReward/Panel/Description"));
        Boot.Click(G + "IdleReward/Panel/CollectButton");
        Assert.Null(GameObject.Find(G + "IdleReward/Panel"));
        Assert.Equal(food + reward, Boot.Game.resourceManager.CurrentResources[ResourceType.Food]);
        Engine.Run(11);

        food = Boot.Game.resourceManager.CurrentResources[ResourceType.Food];
        reward = int.Parse(Away(300));
        Boot.Click(G + "IdleReward/Panel/WatchAdButton");
        // Watching the ad grants the reward twice, as the saved FD entry and the watched count of
        // 1 show.
        Assert.Equal(food + 2 * reward, Boot.Game.resourceManager.CurrentResources[ResourceType.Food]);
        Assert.Equal(food + 2 * reward, (int)Boot.Record()["Currency"]["FD"]);
        Assert.Equal(1, (int)Boot.Record()["TotalWatched"]);
        Boot.NoErrors();
    }

    [Fact]
    public void DamageAndIncomeAdsBuffTheRunningAdventureWhileTheirBuffTimersShow()
    {
        Boot.NewGame();
        Character hero = Boot.NewHero();
        PlayerManager party = Boot.Game.playerManager;
        // The ad buffs are tested while the party is adventuring.
        party.adventuring = true;  // as J22's adventure sets it
        float offense = hero.characterData.getOffense;
        Boot.Click(G + "Menu/AdsButton");
        Boot.Click(G + "AdRewards/Ads/DPS");
        Boot.Click(G + "AdRewards/Ads/FoodIncome");
        // The DPS ad doubles offense and disables its button while active; the FoodIncome ad
        // doubles added food, so 10 becomes 20.
        Assert.Equal(2 * offense, hero.characterData.getOffense, 3);
        Assert.False(Interactable("AdRewards/Ads/DPS"));
        Assert.True(party.PartyBuffObjDictionary[PartyBuff.FoodIncome].activeSelf);
        // A running buff's timer fill is below 1, and the buff that was not bought stays hidden.
        Assert.True(party.PartyBuffObjDictionary[PartyBuff.Damage].GetComponent<BuffTimer>().timerImage.fillAmount < 1);
        Assert.False(party.PartyBuffObjDictionary[PartyBuff.GoldIncome].activeSelf);
        int food = Boot.Game.resourceManager.CurrentResources[ResourceType.Food];
        Boot.Game.resourceManager.AddResources(ResourceType.Food, 10);
        Assert.Equal(food + 20, Boot.Game.resourceManager.CurrentResources[ResourceType.Food]);

        // After 300 seconds both buffs have ended, offense is back to its old value and the DPS ad
        // can be watched again.
        Engine.Run(300);
        Assert.False(party.PartyBuffObjDictionary[PartyBuff.FoodIncome].activeSelf);
        Assert.Equal(offense, hero.characterData.getOffense, 3);
        Assert.True(Interactable("AdRewards/Ads/DPS"));
        Boot.NoErrors();
    }

    [Fact]
    public void TimeWarpSpendsCatchUpTimeAtItsSpeedGoldRefillsItWhenEmptyAndItIsSavedUnlessUnlimited()
    {
        string data = Boot.NewGame();
        Boot.NewHero();
        CatchUpTimeManager warp = Boot.Game.catchUpTimeManager;
        Boot.Click(G + "Cheats/Gold");
        Boot.Click(G + "Village/Slots/VillageSlot(Clone)/Button");
        // Building the Alchemist makes time purchasable; the warp stays disabled while there is no
        // catch-up time.
        Boot.Click(G + "Village/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/Alchemist(Clone)/PurchaseButton");
        Assert.False(Interactable("HUD/TimeAbility/TimeWarpButton"));
        Boot.Click(G + "HUD/TimeAbility/PurchaseTimeButton");
        // One purchase gives 300 times catchUpSpeed, leaves 700 gold and disables buying until the
        // time is used up.
        Assert.Equal(300 * warp.catchUpSpeed, warp.catchUpTime);
        Assert.Equal(700, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Assert.False(Interactable("HUD/TimeAbility/PurchaseTimeButton"));

        Boot.Click(G + "HUD/TimeAbility/TimeWarpButton");
        // While warping, time runs 100 times faster and catch-up time is spent; a second click
        // returns the scale to 1.
        Assert.Equal(100, Time.timeScale);
        Assert.InRange(warp.catchUpTime, 29800, 29960);
        Boot.Click(G + "HUD/TimeAbility/TimeWarpButton");
        Assert.Equal(1, Time.timeScale);
        Engine.Run(61);
        // After the autosave the saved value matches the remaining catch-up time, truncated to an
        // int.
        int saved = (int)Boot.Record()["CatchUpTime"];
        Assert.Equal((int)warp.catchUpTime, saved);

        Boot.NewGame(data);
        warp = Boot.Game.catchUpTimeManager;
        Assert.Equal(saved, warp.catchUpTime);
        AppStore.PayNext = true;
        Boot.Click(G + "Menu/ShopButton");
        Boot.Click(G + "Shop/Products/time_unlimited");
        Boot.Click(G + "Shop/ConfirmWindow/ConfirmButton");
        Boot.Click(G + "HUD/TimeAbility/TimeWarpButton");
        Engine.Run(1);
        Assert.Equal(100, Time.timeScale);
        // With time_unlimited owned, warping runs at speed 100 without spending the saved catch-up
        // time.
        Assert.Equal(saved, warp.catchUpTime);
        Boot.NoErrors();
    }
}

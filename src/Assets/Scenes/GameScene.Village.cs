/*
 * Builds the village and economy parts of the root prefab. It creates the two HUD potion buttons
 * and registers them with PotionManager. It builds the Alchemist panel and its purchase entry and
 * hands both, with the research Incrementor, to GameContent.Village. It gives the Cottage a
 * building prefab and puts an owner label on the panel that Party made. It also adds a village
 * timer, the mine stone, a merchant panel raised by ShowMerchantScreen, and gold and wood cheat
 * buttons. RootPrefab must call it after Party, which sets the Cottage's panelPrefab, and after it
 * has created ServerTimerManager.timerList.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The village and economy: the Alchemist's purchase entry and panel (potions, research, demolition), the potion
// and time buttons it opens on the HUD, a server timer, the mine stone, the merchant and the resource cheat.
public static partial class GameScene
{
    static void Village(GameObject game)
    {
        Transform g = game.transform;
        UIManager ui = game.GetComponent<UIManager>();
        PotionManager potions = game.GetComponent<PotionManager>();
        Transform hud = g.Find("HUD");
        ui.HealthPotionAbility = Potion(hud, "HealthPotion", PotionType.Health, potions);
        ui.ManaPotionAbility = Potion(hud, "ManaPotion", PotionType.Mana, potions);
        // Premium has already made and filled HUD/TimeAbility, so At finds that node and this
        // stores the same object.
        ui.TimeAbility = Hidden(At(hud, "TimeAbility")).transform;

        // The Alchemist's panel: exit, demolition, potions and a research (an Incrementor on a ServerTimer, finished early for gold).
        GameObject panel = SceneBuilder.Prefab("AlchemistPanel", typeof(BuildingReference));
        // The panel is a fresh prefab, so every At and Btn under p creates its nodes new.
        Transform p = panel.transform;
        HidePanelButton exit = Btn(p, "Content/Main/Buttons/Exit Building").gameObject.AddComponent<HidePanelButton>();
        exit.Panel = p;
        exit.deactivate = true;
        // Salvaging is handed the panel's own transform as the main building panel.
        Btn(p, "Content/Main/Salvage/Buttons/SalvageSubmit").gameObject.AddComponent<SalvageBuildingButton>().MainBuildingPanel = p;
        Btn(p, "Content/Main/Buttons/BuyHealthPotion").gameObject.AddComponent<PurchasePotionButton>().type = PotionType.Health;
        Btn(p, "Content/Main/Buttons/BuyManaPotion").gameObject.AddComponent<PurchasePotionButton>().type = PotionType.Mana;
        // The research Incrementor and its ServerTimer sit together on the Train node, and the
        // timer is keyed AlchemistResearch.
        Transform train = At(p, "Content/Train").transform;
        Incrementor research = train.gameObject.AddComponent<Incrementor>();
        research.serverTimer = train.gameObject.AddComponent<ServerTimer>();
        research.serverTimer.timerKey = "AlchemistResearch";
        research.serverTimer.timeDisplay = Text(train, "Time");
        research.researchDuration = 30;
        research.isUpgrade = true;  // its level is kept by the server (UpgradeIncrementor, IncrementorLevels)
        research.upgradeType = UpgradeType.Research;
        research.PriceContainer = At(train, "Price").transform;
        IncrementorButton upgrade = Btn(train, "ResearchButton", "research").gameObject.AddComponent<IncrementorButton>();
        upgrade.incrementor = research;
        upgrade.maxLevel = 2;
        // btnText is the localized Text child that Btn created for the research label key.
        upgrade.btnText = upgrade.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        FinishTimerButton finish = Btn(train, "FinishButton").gameObject.AddComponent<FinishTimerButton>();
        finish.incrementor = research;
        finish.finishPriceDisplay = ResourceValue(finish.transform, "Price");
        panel.SetActive(false);
        // true makes an entry whose IncrementorButton charges its price; the entry is then renamed
        // from PurchaseBuilding to Alchemist.
        GameObject entry = PurchasePrefab(true);
        entry.name = "Alchemist";
        GameContent.Village(entry, panel, research, potions);

        // The cottage: opening it fires ClickedCottage, and its panel names the hero who lives there (CottageText).
        BuildingData cottage = GameContent.Buildings[(int)BuildingType.Cottage];
        // The Cottage gets a fresh Cottage prefab whose root is the button. cottage.panelPrefab
        // must already be set by Party, or the Owner lookup below throws on null.
        cottage.prefab = Btn(SceneBuilder.Prefab("Cottage").transform).gameObject;
        cottage.prefab.AddComponent<TogglePanelButton>().TriggerOnEnable = ListenerName.ClickedCottage;
        // The EnablePanelButton is added with enable set to false, the same as on the generic
        // Building prefab in RootPrefab.
        cottage.prefab.AddComponent<EnablePanelButton>().enable = false;
        CottageText owner = Add<CottageText>(cottage.panelPrefab.transform, "Content/Main/Owner");
        owner.cottageText = Text(owner.transform, "Text");
        owner.buildingReference = cottage.panelPrefab.GetComponent<BuildingReference>();

        // A server timer started by its button.
        ServerTimer timer = Add<ServerTimer>(g, "Village/Timer");
        // The start button below is given the same timerKey string as this timer.
        timer.timerKey = "VillageTimer";
        timer.totalTime = 60;
        timer.timeDisplay = Text(timer.transform, "Time");
        timer.startTimerBtn = Btn(timer.transform, "StartButton");
        timer.startTimerBtn.gameObject.AddComponent<StartTimerButton>().timerKey = timer.timerKey;
        // RootPrefab created timerList holding only the idle timer, and this appends the village
        // timer. That list must therefore exist before Village runs.
        game.GetComponent<ServerTimerManager>().timerList.Add(timer);

        MineStoneButton stone = Btn(g, "Village/MineStone").gameObject.AddComponent<MineStoneButton>();
        // Bar returns nothing, so the HealthBar it created is looked up afterwards by its node
        // name.
        Bar(stone.transform, "HealthBar", BarType.Health);
        stone.healthBar = stone.transform.Find("HealthBar").GetComponent<HealthBar>();

        // The merchant, opened when the party stops at a trade post.
        EnablePanelOnTrigger merchant = Add<EnablePanelOnTrigger>(g, "Merchant");
        merchant.trigger = ListenerName.ShowMerchantScreen;
        merchant.repeat = true;
        // The merchant's panel starts hidden under the Merchant node, and its close button
        // deactivates it again.
        merchant.panel = Hidden(At(merchant.transform, "Panel"));
        PurchaseResourceButton wood = Btn(merchant.panel.transform, "BuyWood").gameObject.AddComponent<PurchaseResourceButton>();
        wood.type = ResourceType.Wood;
        // Each purchase is for 100 wood, and the ResourceValue on its Price child displays the
        // cost.
        wood.amount = 100;
        wood.resourceValue = ResourceValue(wood.transform, "Price");
        HidePanelButton close = Btn(merchant.panel.transform, "CloseButton").gameObject.AddComponent<HidePanelButton>();
        close.Panel = merchant.panel.transform;
        close.deactivate = true;

        // Creates two cheat buttons, Cheats/Gold and Cheats/Wood, each with an amount of 1000.
        foreach (ResourceType type in new[] { ResourceType.Gold, ResourceType.Wood })
        {
            ResourceCheatButton cheat = Btn(g, "Cheats/" + type).gameObject.AddComponent<ResourceCheatButton>();
            cheat.type = type;
            cheat.amount = 1000;
        }
    }

    /// <summary>
    /// Builds one HUD potion button. Its icon is the Image that Btn added beside the Button, its
    /// full and empty sprites are the same sprite, and its count text is a child. The button is
    /// registered in potionButtons, and its transform is returned hidden so UIManager can store it.
    /// </summary>
    static Transform Potion(Transform hud, string name, PotionType type, PotionManager potions)
    {
        PotionButton potion = Btn(hud, name).gameObject.AddComponent<PotionButton>();
        potion.type = type;
        potion.potionIcon = potion.GetComponent<Image>();
        potion.FullSprite = potion.EmptySprite = GameContent.Blank;
        potion.potionCountText = Text(potion.transform, "Count");
        potions.potionButtons.Add(potion);
        return Hidden(potion.gameObject).transform;
    }
}

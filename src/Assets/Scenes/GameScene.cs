/*
 * Builds the game scene's canvas with an empty Root node, and builds the Game prefab once and
 * caches it. RootPrefab adds every manager to that one object. It then grows the node tree with
 * the path helpers, assigning each manager field the node or component it uses. It calls the other
 * GameScene parts in a fixed order, because later parts read fields and find nodes that earlier
 * parts made. At finds a path's existing children and creates only the missing ones, so parts that
 * name the same path share one object. The helpers return what they made, so calls chain.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The game scene ("Root", under which ApplicationManager instantiates rootGamePrefab) and that prefab: GameManager and
// the managers it fetches with GetComponent on one object, with the world, HUD, village, map, character sheet,
// character creation, idle reward, tutorial and prefabs their fields and Find paths reach.
public static partial class GameScene
{
    /// <summary>
    /// Set only at the very end of RootPrefab, once the whole tree and every part are built.
    /// </summary>
    static GameObject rootPrefab;

    /// <summary>
    /// Only the empty Root node is made here, and the canvas is activated after Root is parented
    /// under it.
    /// </summary>
    public static void Build()
    {
        GameObject canvas = SceneBuilder.ScreenCanvas();
        SceneBuilder.Node("Root", canvas.transform);
        canvas.SetActive(true);
    }

    /// <summary>
    /// The first call builds and caches the prefab, and later calls return that same object without
    /// rebuilding.
    /// </summary>
    public static GameObject RootPrefab()
    {
        if (rootPrefab != null)
        {
            return rootPrefab;
        }
        GameObject game = SceneBuilder.Prefab("Game");
        // GameManager first: its Awake publishes itself before the other managers' Awake run.
        foreach (Type type in new[] { typeof(GameManager), typeof(UIManager), typeof(ItemManager), typeof(CharacterManager), typeof(CreatureManager),
            typeof(LocationManager), typeof(PlayerManager), typeof(RouteManager), typeof(ResourceManager), typeof(RewardManager), typeof(BuildingManager),
            typeof(IncrementorManager), typeof(IAPurchasingManager), typeof(CatchUpTimeManager), typeof(ServerTimerManager), typeof(EventManager),
            typeof(AbilityManager), typeof(TalentManager), typeof(AchievementManager), typeof(TutorialManager), typeof(KeyManager), typeof(TapManager),
            typeof(AdManager), typeof(PotionManager), typeof(TapObjectManager), typeof(ProgressManager), typeof(PetManager), typeof(ObjectPoolManager),
            typeof(StateContext) })
        {
            // Components are added in the array's order. The StateContext here belongs to the root
            // and is separate from the one added on LocationState below.
            game.AddComponent(type);
        }
        Transform g = game.transform;
        // Each type was added exactly once above, so GetComponent returns that single instance.
        GameManager gm = game.GetComponent<GameManager>();
        UIManager ui = game.GetComponent<UIManager>();
        ItemManager im = game.GetComponent<ItemManager>();
        LocationManager lm = game.GetComponent<LocationManager>();
        PlayerManager pm = game.GetComponent<PlayerManager>();
        RouteManager route = game.GetComponent<RouteManager>();
        ResourceManager rm = game.GetComponent<ResourceManager>();
        BuildingManager bm = game.GetComponent<BuildingManager>();
        ProgressManager progress = game.GetComponent<ProgressManager>();
        KeyManager keys = game.GetComponent<KeyManager>();
        AdManager ads = game.GetComponent<AdManager>();

        // The generic building has two parts: a Building prefab whose root is the button, carrying
        // a TogglePanelButton and an EnablePanelButton set to false, and a hidden BuildingPanel
        // with an exit button. GameContent.Build receives both, along with a Camp prefab and two
        // purchase entries, one that charges its price and one that does not.
        GameObject building = Btn(SceneBuilder.Prefab("Building").transform).gameObject;
        building.AddComponent<TogglePanelButton>();
        building.AddComponent<EnablePanelButton>().enable = false;
        GameObject panel = SceneBuilder.Prefab("BuildingPanel", typeof(BuildingReference));
        Btn(panel.transform, "Content/Main/Buttons/Exit Building");
        panel.SetActive(false);
        GameContent.Build(SceneBuilder.Prefab("Camp", typeof(Image)), building, PurchasePrefab(true), PurchasePrefab(false), panel);

        im.ItemList = GameContent.Items;
        im.prefixList = GameContent.Prefixes;
        im.suffixList = GameContent.Suffixes;
        im.implicitList = GameContent.Implicits;
        // Seven colors, kept in this list order.
        im.QualityColors = new List<Color> { Color.white, Color.green, new Color(0f, 0.4f, 1f), Color.magenta, Color.yellow, Color.red, new Color(0f, 1f, 1f) };
        game.GetComponent<AbilityManager>().AbilityList = GameContent.Abilities;
        progress.CompletedTasks = new List<string>();
        progress.dialogHintColor = "#FFD700";

        // The world: the zone backgrounds, the party and the zone border (sprites, not UI).
        Transform world = At(g, "World").transform;
        lm.LocationBackgroundSpriteRenderer = Add<SpriteRenderer>(world, "LocationBackground");
        lm.LocationBackground2SpriteRenderer = Add<SpriteRenderer>(world, "LocationBackground2");
        pm.playerContainer = At(world, "Party").transform;
        ui.CharacterSpriteParent = At(world, "CharacterSprites").transform;
        // ZoneBorder has no CharacterAnimator yet, so Animate adds one with empty curves.
        lm.locationBorder = Animate(At(world, "ZoneBorder")).GetComponent<CharacterAnimator>();
        lm.locationBorderZoneText = Text(world, "ZoneBorder/Text");
        lm.WaterForeground = Hidden(At(world, "WaterForeground")).transform;
        lm.BloodMoonForeground = Hidden(At(world, "BloodMoonForeground")).transform;
        // A second StateContext, on its own child node, separate from the root's.
        lm.locationStateContext = Add<StateContext>(g, "LocationState");

        Transform hud = At(g, "HUD").transform;
        rm.GoldText = Text(hud, "Resources/Gold");
        rm.FoodText = Text(hud, "Resources/Food");
        rm.WoodText = Text(hud, "Resources/Wood");
        rm.OreText = Text(hud, "Resources/Ore");
        rm.GemText = Text(hud, "Resources/Gem");
        rm.CrystalText = Text(hud, "Resources/Crystal");
        // A null path puts the ResourceValue on the ResourceValue prefab's own root, with Value
        // and Icon children under it.
        rm.ResourceValuePrefab = ResourceValue(SceneBuilder.Prefab("ResourceValue").transform, null).gameObject;
        ui.CurrentLevelText = Text(hud, "CurrentLevel");
        keys.keyCountText = Text(hud, "Keys/Count");
        keys.keyIconImage = Add<Image>(hud, "Keys/Icon");
        keys.hasKeyColor = Color.yellow;
        keys.noKeyColor = new Color(0.5f, 0.5f, 0.5f);
        ads.ammoText = Text(hud, "Ads/Ammo");
        ads.progressImage = Add<Image>(hud, "Ads/Progress");
        // One AbilityBar transform serves both UIManager and PlayerManager.
        ui.AbilityIconParentTransform = pm.AbilityButtonParent = At(hud, "AbilityBar").transform;
        // Creates five Image nodes, AbilityButton0 to AbilityButton4; no reference to them is kept
        // here.
        for (int i = 0; i < 5; i++)
        {
            Add<Image>(hud, "AbilityBar/AbilityButton" + i);
        }

        // The bottom menu; the Maester's first task hides Combat, Map and Party until the first cottage is built.
        Transform menu = At(g, "Menu").transform;
        // The same Menu transform is both GameMenu and MainMenuButtonsWrap; Premium later adds
        // ShopButton and AdsButton under it.
        ui.GameMenu = bm.MainMenuButtonsWrap = menu;
        ui.CombatButton = Btn(menu, "CombatButton", "combat");
        ui.MapButton = Btn(menu, "MapButton", "map");
        ui.PartyButton = Btn(menu, "PartyButton", "party");
        ui.VillageButton = Btn(menu, "VillageButton", "village");
        progress.CombatButton = ui.CombatButton.gameObject;
        progress.MapButton = ui.MapButton.gameObject;
        progress.PartyButton = ui.PartyButton.gameObject;
        // Save finds this Options node again and adds its Prestige and DeleteSave buttons beside
        // the logout button.
        Btn(g, "Options/LogoutButton", "logout").onClick.AddPersistentListener(ui.EndSession);

        // The village: 9 slots (BuildingManager.Init) and the purchase panel listing one entry per building.
        Transform village = At(g, "Village").transform;
        ui.VillagePanel = village;
        bm.VillageSlotParent = At(village, "Slots").transform;
        bm.VillagePanelParent = At(village, "BuildingPanels").transform;
        bm.PurchaseBuildingPanel = Hidden(At(village, "PurchaseBuildingPanel")).transform;
        // A purchase shows MainVillagePanel, the village in front of the list (Unity draws it over the list). Here that is a
        // hidden button of the list that, once shown, presses itself (AutoClick): it closes the list and hides again.
        Button back = Btn(bm.PurchaseBuildingPanel, "Back");
        // Stored inactive, so it cannot press itself until something shows it; timeBeforeClick is
        // 0.01.
        Hidden(back.gameObject).AddComponent<AutoClick>().timeBeforeClick = 0.01f;
        // Two HidePanelButtons go on the same Back button, one for each transform in the array.
        // One hides the purchase list and the other hides the Back button itself, and both
        // deactivate their panel.
        foreach (Transform closed in new[] { bm.PurchaseBuildingPanel, back.transform })
        {
            HidePanelButton close = back.gameObject.AddComponent<HidePanelButton>();
            close.Panel = closed;
            close.deactivate = true;
        }
        // MainVillagePanel is the Back button, not the village node, so showing it triggers the
        // self-press set up above.
        bm.MainVillagePanel = back.transform;
        At(bm.PurchaseBuildingPanel, "Scroll View/Viewport/Content/List");
        // Party and Village later index this same list by BuildingType to set the Cottage's panel
        // and prefab.
        bm.BuildingData = GameContent.Buildings;
        bm.VillageSlotPrefab = SceneBuilder.Prefab("VillageSlot");
        // The slot prefab's Button child carries a TogglePanelButton, an EnablePanelButton set to
        // false and a VillageSlotButton.
        GameObject slotButton = Btn(bm.VillageSlotPrefab.transform, "Button").gameObject;
        slotButton.AddComponent<TogglePanelButton>();
        slotButton.AddComponent<EnablePanelButton>().enable = false;
        slotButton.AddComponent<VillageSlotButton>();

        // Map must run first. MapButtons takes the map node as TerrainButtonWrapper's parent and
        // adds to BaseEventLocationDataList, and Map sets both of them.
        Map(g, lm, route, ui, progress);
        MapButtons(g, lm, route, ui);

        ui.PartyPanel = At(g, "PartyPanel").transform;
        ui.CharacterPortraitTabs = Add<TabHighlight>(g, "PartyPortraits");
        ui.CharacterPortraitTabs.Tabs = new List<GameObject>();
        ui.CharacterPortraitTabs.TabRawImages = new List<RawImage>();
        // Unlike the creation screen's class tabs, OnlyHighlightImage is left at its default here.
        ui.CharacterPortraitTabs.UseImage = true;
        ui.PromotionButtons = Hidden(At(g, "PromotionButtons")).transform;
        ui.SelectedItemPrefab = SceneBuilder.Prefab("SelectedItem");
        ui.SelectedAbilityPrefab = SceneBuilder.Prefab("SelectedAbility");
        pm.CharacterPrefab = CharacterPrefab();
        // A null path puts the AbilityItemButton on the AbilitySlot prefab's root, with an Icon
        // child under it.
        pm.AbilitySlotPrefab = AbilitySlot(SceneBuilder.Prefab("AbilitySlot").transform, null).gameObject;
        CharacterDetailWindow(g, ui, pm);
        Items(g, ui, im);
        CharacterCreation(g, gm, ui);
        // CreationPicks reads CharacterCreationTransform, PortraitParent, finalizeCharacterButton
        // and CharacterDetailWindow, which the two calls above set, so it must come after both.
        CreationPicks(ui, pm, game.GetComponent<AbilityManager>());

        // Idle reward: shown at startup (ServerManager.OnGetServerTimers) when the idle timer ran while away.
        IdleRewardPanel idle = Add<IdleRewardPanel>(g, "IdleReward");
        ui.IdleRewardPanel = idle;
        idle.idleCollectionRate = 0.1f;
        idle.timer = idle.gameObject.AddComponent<ServerTimer>();
        idle.timer.timerKey = "IdleReward";
        ServerTimerManager timers = game.GetComponent<ServerTimerManager>();
        // timerList is replaced by a new list holding only the idle timer. Village appends the
        // village timer later, so this assignment must stay before the call to Village.
        timers.timerList = new List<ServerTimer> { idle.timer };
        timers.timerParent = At(g, "Timers").transform;
        idle.panel = Hidden(At(idle.transform, "Panel")).transform;
        idle.resourceValue = ResourceValue(idle.panel, "Reward");
        idle.watchAdButton = Btn(idle.panel, "WatchAdButton").gameObject.AddComponent<UnityAdsButton>();
        idle.descriptionText = Text(idle.panel, "Description");

        // One row per PermanentAdRewards member (AdManager.SetAdsWatched).
        Transform adRewards = Hidden(At(g, "AdRewards")).transform;
        // Each row's node is named after its enum member, and rows are added to BuffRows in enum
        // order.
        foreach (PermanentAdRewards reward in Enum.GetValues(typeof(PermanentAdRewards)))
        {
            ads.BuffRows.Add(AdRow(adRewards, reward.ToString()));
        }

        // Premium needs ui.IdleRewardPanel, its watchAdButton, ui.GameMenu and the AdRewards node,
        // all of which are made above.
        Premium(g, ui, pm);
        ui.TipPanel = Hidden(At(g, "TipPanel")).transform;
        ui.ErrorMessagePanel = Hidden(At(g, "ErrorMessage")).transform;
        ui.ErrorMessageText = Text(ui.ErrorMessagePanel, "Text");
        ui.ZoneCompletePanel = Hidden(At(g, "ZoneComplete")).transform;

        // The conversation panel (tutorial and adventure conversations) and the tutorial's first step: Claire's welcome,
        // shown once the completed tasks are loaded, until the Maester has been talked to.
        ConversationPanel talk = Add<ConversationPanel>(g, "Conversation");
        Hidden(talk.gameObject);
        ui.conversationPanel = talk;
        talk.Portrait = Add<Image>(talk.transform, "Portrait");
        talk.nameText = Text(talk.transform, "Name");
        talk.text = Text(talk.transform, "Text");
        Button response = Btn(talk.transform, "ResponseButton");
        talk.responseText = Text(response.transform, "Text");
        HidePanelButton hide = response.gameObject.AddComponent<HidePanelButton>();
        hide.Panel = talk.transform;
        hide.deactivate = true;
        // Unlike the steps Quests makes, Welcome gets no ShowTrigger; instead it carries the
        // conversation panel and its data.
        Tutorial welcome = Add<Tutorial>(g, "Tutorials/Welcome");
        Hidden(welcome.gameObject);
        welcome.marker = Hidden(At(welcome.transform, "Marker"));
        welcome.conversationPanel = talk;
        welcome.conversationData = GameContent.Welcome;
        welcome.CompleteTrigger = ListenerName.TalkedToMaesterInitially;
        welcome.parentTaskKey = "TutorialBuildCottage";
        // The tutorials list is created here with Welcome in it. Quests appends its steps to this
        // list, so Welcome stays at index 0 and Quests must run after this line.
        game.GetComponent<TutorialManager>().tutorials = new List<GameObject> { welcome.gameObject };
        Quests(game, ui, progress);
        // Party sets the Cottage's panelPrefab, and Village then adds the owner label to it, so
        // Party must run first.
        Party(ui, pm);

        Village(game);
        Save(game);
        Adventure(g);
        Abilities(game);
        // Cached only after every part has been built.
        rootPrefab = game;
        return game;
    }

    // The map: terrain layers, tiles (route buttons) and the markers RouteManager and ProgressManager put on them.
    static void Map(Transform g, LocationManager lm, RouteManager route, UIManager ui, ProgressManager progress)
    {
        // Starts hidden; the Map button's TogglePanelButton, added in MapButtons, shows and hides
        // it.
        Transform map = Hidden(At(g, "Map")).transform;
        lm.TerrainGroundContainer = At(map, "Ground").transform;
        lm.TerrainDetailContainer = At(map, "Detail").transform;
        lm.TerrainButtonWrapper = At(map, "Tiles").transform;
        ui.MapZoneRewardLabel = Text(map, "ZoneReward/Label");
        ui.MapZoneRewardText = Text(map, "ZoneReward/Text");
        lm.ActList = GameContent.Acts;
        lm.BaseEventLocationDataList = new List<BaseLocationData>();
        lm.EventLocationData = new List<LocationData>();
        lm.TerrainLayerPrefab = SceneBuilder.Prefab("TerrainLayer");
        // Btn with no path puts the button on the Tile prefab's own root.
        lm.TileButtonPrefab = Btn(SceneBuilder.Prefab("Tile").transform).gameObject;
        lm.TileButtonPrefab.AddComponent<LocationButton>();
        lm.TileGraphicPrefab = SceneBuilder.Prefab("TileGraphic", typeof(Image));
        // TileGraphic and TileDetail each get a Sprite child image, while TileCorner has only its
        // root Image.
        Add<Image>(lm.TileGraphicPrefab.transform, "Sprite");
        lm.TileDetailPrefab = SceneBuilder.Prefab("TileDetail", typeof(Image));
        Add<Image>(lm.TileDetailPrefab.transform, "Sprite");
        lm.TileCornerPrefab = SceneBuilder.Prefab("TileCorner", typeof(Image));
        progress.TaskMarkerPrefab = SceneBuilder.Prefab("TaskMarker");
        progress.SurrenderedPrefab = SceneBuilder.Prefab("Surrendered");
        route.CanSelectHighlightPrefab = SceneBuilder.Prefab("CanSelectHighlight");
        route.SelectedHighlightPrefab = SceneBuilder.Prefab("SelectedHighlight");
        route.RouteHighlightPrefab = SceneBuilder.Prefab("RouteHighlight");
        route.PartyLocationPrefab = SceneBuilder.Prefab("PartyLocation", typeof(RectTransform));
    }

    // The character sheet, hidden until opened: tabs Character, Equipment, Spells, Talents (UIManager.ShowCharacterDetail
    // shows them by child index) with every path Character.MapReferences and UIManager.Start find.
    static void CharacterDetailWindow(Transform g, UIManager ui, PlayerManager pm)
    {
        // The window starts inactive, and its four tabs are created in the order Character,
        // Equipment, Spells, Talents.
        Transform window = Hidden(At(g, "CharacterDetailWindow")).transform;
        ui.CharacterDetailWindow = window.gameObject;
        Transform sheet = At(window, "Character").transform;
        Transform equipment = At(window, "Equipment/InventoryPanel/Content").transform;
        Transform spells = At(window, "Spells/SpellsPanel/Content").transform;
        ui.mainTalentButton = Btn(window, "Talents/TalentsPanel/TalentButton").gameObject.AddComponent<TalentButton>();

        // These calls only create nodes and their components so that the paths exist; no reference
        // is kept.
        Add<Image>(sheet, "PortraitPanel/Portrait/Image");
        Text(sheet, "PortraitPanel/Portrait/Name/Text");
        Text(sheet, "AttributePanel/Content/StatPoints/Value");
        Text(sheet, "AttributePanel/Content/StatPoints/Level/ValueWrap/Value");
        // Makes three text nodes for each of the six attributes, 18 in all; the detail loop below
        // adds 22 Value texts.
        foreach (string attribute in new[] { "Strength", "Dexterity", "Intelligence", "Endurance", "Agility", "Wisdom" })
        {
            Text(sheet, "AttributePanel/Content/" + attribute + "/Value");
            Text(sheet, "AttributePanel/Content/" + attribute + "/Label/Description");
            Text(sheet, "AttributePanel/Content/" + attribute + "/Label/CurrValue");
        }
        foreach (string detail in new[] { "Age", "Defense", "Rests", "Speed", "Total Health", "Health Per Tap", "Total Mana", "Mana Per Tap",
            "Block Chance", "Dodge Chance", "Crit Chance", "Crit Damage", "Physical Damage", "Fire Damage", "Water Damage", "Electric Damage",
            "Toxic Damage", "Physical Resistance", "Fire Resistance", "Water Resistance", "Electric Resistance", "Toxic Resistance" })
        {
            Text(sheet, "DetailPanel/Content/" + detail + "/Value");
        }
        ui.levelUpButton = Btn(sheet, "LevelUpButton").gameObject.AddComponent<LevelUpButton>();
        ui.levelUpButton.PriceText = Text(ui.levelUpButton.transform, "Price");

        // The item card (UIManager.ItemDisplay, Character's EquippedItem) and the equipment slots.
        Transform item = At(equipment, "Mule/Item Display/Item").transform;
        // ItemDisplay is the Item Display node, which is the card's parent.
        ui.ItemDisplay = item.parent;
        Text(item, "Header/ItemName");
        Text(item, "Header/Implicit/Text");
        At(item, "Body/AffixList");
        Btn(item, "Body/Button Row/RemoveButton").gameObject.AddComponent<UnequipItemButton>();
        Btn(item, "Body/Button Row/EquipButton").gameObject.AddComponent<EquipItemButton>();
        Btn(item, "Body/Button Row/SalvageButton").gameObject.AddComponent<SalvageItemButton>();
        // The requirement panel starts hidden, and its text node sits inside it.
        ui.ItemRequirementPanel = Hidden(At(item, "Body/Requirement"));
        ui.ItemRequirementText = Text(item, "Body/Requirement/Text");
        Transform slots = At(equipment, "CharacterEquipment/Slots").transform;
        ui.SlotsPanel = slots;
        GameObject affix = SceneBuilder.Prefab("Affix", typeof(TextMeshProUGUI));
        // The two arrays are matched by index: names[i] is the node and kinds[i] its slot. For
        // example, Armor maps to ItemSlot.Chest and Helm to ItemSlot.Head. The loop runs to
        // names.Length, so kinds must be at least as long.
        string[] names = { "Helm", "Cape", "Armor", "Gloves", "Boots", "Amulet", "Ring1", "Ring2", "Weapon1", "Weapon2" };
        ItemSlot[] kinds = { ItemSlot.Head, ItemSlot.Cape, ItemSlot.Chest, ItemSlot.Glove, ItemSlot.Boot, ItemSlot.Amulet, ItemSlot.Ring1, ItemSlot.Ring2, ItemSlot.Weapon1, ItemSlot.Weapon2 };
        for (int i = 0; i < names.Length; i++)
        {
            InventoryItemButton slot = Btn(slots, names[i]).gameObject.AddComponent<InventoryItemButton>();
            Add<Image>(slot.transform, "ItemIcon");
            Add<RawImage>(slot.transform, "itemQualityBackground");
            Add<Image>(slot.transform, "SlotBG");
            slot.IsAnEquippedSlot = true;
            slot.equippedSlot = kinds[i];
            // All ten equipment slots share one Affix prefab.
            slot.AffixPrefab = affix;
        }

        // Spells: the equipped spell, the selected-spell display the known-spell slots (PlayerManager.BuildMule) show into.
        AbilitySlot(spells, "EquippedSpell/Spell").IsAnEquippedSlot = true;
        // CreationPicks later finds this SelectedSpell node by path and adds the ConfirmUpgrade
        // button under it.
        AbilityItemButton selected = AbilitySlot(spells, "SelectedSpell/Spell");
        selected.AbilityNameText = Text(spells, "SelectedSpell/Name");
        selected.AbilityDescriptionText = Text(spells, "SelectedSpell/Description");
        pm.KnownSpellsItemList = At(spells, "KnownSpells").transform;
    }

    // The character creation screen (UIManager.BuildPortraits picks a random class on start).
    static void CharacterCreation(Transform g, GameManager gm, UIManager ui)
    {
        // The creation screen starts hidden, and everything below is built under its
        // CharacterCreation child.
        gm.CreateCharacterScreen = Hidden(At(g, "CreateCharacterScreen"));
        Transform creation = At(gm.CreateCharacterScreen.transform, "CharacterCreation").transform;
        ui.CharacterCreationTransform = creation;
        ui.SelectedPortraitDisplayImage = Add<Image>(creation, "SelectedPortrait");
        ui.CharacterNameText = Text(creation, "Name");
        TextMeshProUGUI className = Text(creation, "ClassName");
        TextMeshProUGUI attribute = Text(creation, "Attribute");
        TextMeshProUGUI description = Text(creation, "Description");
        ui.finalizeCharacterButton = Btn(creation, "FinalizeButton", "create").gameObject.AddComponent<FinalizeCharacterButton>();
        ui.PortraitParent = At(creation, "Portraits").transform;
        ui.ClassCharacterList = GameContent.Classes;
        // Makes one portrait button per class, named by c.Name and created in class order. All of
        // them share the same display image, the same name, attribute and description texts, and
        // the same finalize button.
        foreach (ClassCharacter c in GameContent.Classes)
        {
            SelectPortraitButton portrait = Btn(ui.PortraitParent, c.Name).gameObject.AddComponent<SelectPortraitButton>();
            portrait.classData = c;
            portrait.TargetDisplayImage = ui.SelectedPortraitDisplayImage;
            portrait.targetDisplayText = ui.CharacterNameText;
            portrait.NameText = className;
            portrait.AttributeText = attribute;
            portrait.DescriptionText = description;
            portrait.finalizeButton = ui.finalizeCharacterButton;
        }
    }

    // A hero: the Character object (under PlayerManager.playerContainer), its portrait tab and its sprite with the parts,
    // light and health/mana bars Character.MapReferences and LoadCharacter find.
    static GameObject CharacterPrefab()
    {
        // Btn without a path makes the list item's root the button.
        GameObject listItem = Btn(SceneBuilder.Prefab("CharacterListItem").transform).gameObject;
        listItem.AddComponent<ShowPanelButton>();  // first: the sheet is open when the hero fills its known spells
        listItem.AddComponent<CharacterDetailButton>();
        GameObject sprite = Animate(SceneBuilder.Prefab("CharacterSprite", typeof(CharacterAnimator), typeof(Character_Retreat), typeof(Wiggle)));
        // Character_Retreat is present on the prefab but starts disabled.
        sprite.GetComponent<Character_Retreat>().enabled = false;
        // Eight body parts, each a SpriteRenderer on its own node.
        foreach (string part in new[] { "Base", "Head", "Chest", "Boots", "Gloves", "Weapon1", "Weapon2", "Cape" })
        {
            Add<SpriteRenderer>(sprite.transform, part);
        }
        At(sprite.transform, "CharacterTrail");
        Add<Light>(sprite.transform, "Light");
        // Health and mana bars, each built fresh by Bar.
        Bar(sprite.transform, "HealthPanel", BarType.Health);
        Bar(sprite.transform, "ManaPanel", BarType.Mana);
        GameObject character = SceneBuilder.Prefab("Character", typeof(Character));
        Character c = character.GetComponent<Character>();
        c.CharacterListItemPrefab = listItem;
        c.CharacterSpritePrefab = sprite;
        c.BloodSprite = GameContent.Blank;
        return character;
    }

    /// <summary>
    /// Unlike At, RectNode always makes new objects, so each call adds a new bar node even when one
    /// with that name exists. The three images are made in the order Background, Bar, Border. Later
    /// UI siblings draw on top, so the border is drawn over the bar.
    /// </summary>
    static void Bar(Transform parent, string name, BarType type)
    {
        GameObject panel = RectNode(name, parent);
        HealthBar bar = panel.AddComponent<HealthBar>();
        bar.panel = panel;
        bar.barType = type;
        bar.backgroundImage = RectNode("Background", panel.transform).AddComponent<RawImage>();
        bar.progressImage = RectNode("Bar", panel.transform).AddComponent<RawImage>();
        bar.borderImage = RectNode("Border", panel.transform).AddComponent<RawImage>();
    }

    // An entry of the building purchase list: its Incrementor (price), PurchaseButton, Limit and Price (BuildingManager.Init).
    // The Cottage's button raises the level without charging: PlayerManager.AddNewCharacter charges it when the hero is made.
    static GameObject PurchasePrefab(bool chargePrice)
    {
        // Each call makes a new prefab, named PurchaseBuilding when chargePrice is true and
        // PurchaseCottage otherwise. RootPrefab makes one of each kind, and Village makes another
        // charging one.
        GameObject entry = SceneBuilder.Prefab(chargePrice ? "PurchaseBuilding" : "PurchaseCottage", typeof(Incrementor));
        GameObject button = Btn(entry.transform, "PurchaseButton").gameObject;
        // Both kinds get the same four components on their button; only IncrementorButton's
        // ChargePrice differs.
        button.AddComponent<ShowPanelButton>();
        button.AddComponent<PurchaseBuildingButton>();
        button.AddComponent<EnablePanelButton>();
        button.AddComponent<IncrementorButton>().ChargePrice = chargePrice;
        // The Limit text and Price node are created here, but no reference is kept.
        Text(entry.transform, "Limit");
        At(entry.transform, "Price");
        return entry;
    }

    static ResourceValue ResourceValue(Transform parent, string path)
    {
        // With a null path the component goes on parent itself; otherwise it goes on the node at
        // path.
        ResourceValue value = path == null ? parent.gameObject.AddComponent<ResourceValue>() : Add<ResourceValue>(parent, path);
        value.valueText = Text(value.transform, "Value");
        value.resourceImage = Add<Image>(value.transform, "Icon");
        return value;
    }

    static AbilityItemButton AbilitySlot(Transform parent, string path)
    {
        // The same split: with no path the button goes on parent itself, otherwise on the node at
        // path.
        Button button = path == null ? Btn(parent) : Btn(parent, path);
        AbilityItemButton slot = button.gameObject.AddComponent<AbilityItemButton>();
        slot.AbilityIcon = Add<Image>(button.transform, "Icon");
        return slot;
    }

    /// <summary>
    /// Builds one permanent-ad row: Locked and Visible panels, the title, description and progress
    /// texts, a progress bar, and Complete and Incomplete panels. The finish cost and the
    /// CompleteAdRewardBonusButton both sit inside Incomplete.
    /// </summary>
    static PermanentAdBuffRow AdRow(Transform parent, string name)
    {
        PermanentAdBuffRow row = Add<PermanentAdBuffRow>(parent, name);
        Transform t = row.transform;
        row.LockedPanel = At(t, "Locked").transform;
        row.VisiblePanel = At(t, "Visible").transform;
        row.titleText = Text(t, "Visible/Title");
        row.descriptionText = Text(t, "Visible/Description");
        row.progressText = Text(t, "Visible/Progress");
        row.progressImage = Add<Image>(t, "Visible/ProgressBar");
        row.CompletePanel = At(t, "Visible/Complete").transform;
        row.InCompletePanel = At(t, "Visible/Incomplete").transform;
        row.FinishResourceCost = ResourceValue(row.InCompletePanel, "Cost");
        row.finishButton = Btn(row.InCompletePanel, "FinishButton").gameObject.AddComponent<CompleteAdRewardBonusButton>();
        return row;
    }

    // Empty movement curves for the animators the code starts (the zone border, a hero's sprite).
    static GameObject Animate(GameObject go)
    {
        // Reuses a CharacterAnimator that the object already has, as the CharacterSprite prefab is
        // created with one; the ZoneBorder node gets a new one.
        CharacterAnimator animator = go.GetComponent<CharacterAnimator>();
        if (animator == null)
        {
            animator = go.AddComponent<CharacterAnimator>();
        }
        animator.xMovement = new AnimationCurve();
        animator.yMovement = new AnimationCurve();
        // Wiggle is touched only if present: the hero's sprite has one, the zone border does not.
        Wiggle wiggle = go.GetComponent<Wiggle>();
        if (wiggle != null)
        {
            wiggle.xMovement = new AnimationCurve();
            wiggle.yMovement = new AnimationCurve();
        }
        return go;
    }

    // The object at a path under root, made (with its missing parents) if absent.
    static GameObject At(Transform root, string path)
    {
        // Walks the path one name per segment. For example, "Village/Timer" finds the Village node
        // made in RootPrefab and creates Timer under it.
        Transform t = root;
        foreach (string part in path.Split('/'))
        {
            // Transform.Find returns null for a missing child, so ?? falls through to creating
            // that segment under the current node.
            t = t.Find(part) ?? SceneBuilder.Node(part, t).transform;
        }
        return t.gameObject;
    }

    /// <summary>
    /// Always adds a new component, even if the node already has one of that type.
    /// </summary>
    static T Add<T>(Transform root, string path) where T : Component
    {
        return At(root, path).AddComponent<T>();
    }

    static TextMeshProUGUI Text(Transform root, string path)
    {
        return Add<TextMeshProUGUI>(root, path);
    }

    // A button (on root itself when no path); a label key gives it a localized "Text" child.
    static Button Btn(Transform root, string path = null, string labelKey = null)
    {
        // With no path the button goes on root itself; otherwise At finds or creates the node.
        GameObject go = path == null ? root.gameObject : At(root, path);
        Button button = go.AddComponent<Button>();
        // The Image added beside the Button is its target graphic.
        button.targetGraphic = go.AddComponent<Image>();
        if (labelKey != null)
        {
            // A label key adds a Text child carrying a LocalizedText with that single key, set to
            // capitalize.
            LocalizedText label = Text(go.transform, "Text").gameObject.AddComponent<LocalizedText>();
            label.keys = new[] { labelKey };
            label.capitalize = true;
        }
        return button;
    }

    static GameObject RectNode(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // SetParent with worldPositionStays false keeps the new node's local transform values.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // Deactivates and returns the same object, so it can wrap At or Prefab calls inline.
        go.SetActive(false);
        return go;
    }
}

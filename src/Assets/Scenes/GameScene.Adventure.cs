using UnityEngine;
using UnityEngine.UI;

// The road and the fight: the combat and village buttons, pause, the creatures (prefab, parent, info panel), the effects a
// hit, a kill, a tap and loot spawn, the tappable loot and the road event, and the zone-complete screen's continue button.
public static partial class GameScene
{
    /// <summary>
    /// Every manager sits on g; World and HUD are its direct children.
    /// </summary>
    static void Adventure(Transform g)
    {
        UIManager ui = g.GetComponent<UIManager>();
        CreatureManager cm = g.GetComponent<CreatureManager>();
        LocationManager lm = g.GetComponent<LocationManager>();
        ResourceManager rm = g.GetComponent<ResourceManager>();
        EventManager events = g.GetComponent<EventManager>();
        TapManager tap = g.GetComponent<TapManager>();
        TapObjectManager loot = g.GetComponent<TapObjectManager>();
        Transform world = g.Find("World");
        Transform hud = g.Find("HUD");

        // Combat leaves the village and (re)starts the adventure; Village shows the village, the party keeps adventuring.
        GameObject combat = ui.CombatButton.gameObject;
        // Three components on one button, each acting on the same click.
        combat.AddComponent<FireEventButton>().eventName = ListenerName.ClickedCombatButton;
        combat.AddComponent<PauseAdventureButton>();
        EnablePanelButton leave = combat.AddComponent<EnablePanelButton>();
        leave.Panel = ui.VillagePanel;
        // With enable false, this button turns the village panel off.
        leave.enable = false;
        ui.VillageButton.gameObject.AddComponent<FireEventButton>().eventName = ListenerName.ClickedVillageButton;
        ui.VillageButton.gameObject.AddComponent<ShowPanelButton>().Panel = ui.VillagePanel;
        Btn(hud, "PauseButton").gameObject.AddComponent<PauseAdventureButton>().pauseAdventure = true;
        Add<Image>(hud, "TapButton").gameObject.AddComponent<TapButton>();
        lm.LocationWrap = At(world, "LocationWrap").transform;
        lm.progressText = Text(hud, "ZoneProgress");
        ui.ZoneTimerText = Text(hud, "ZoneTimer");
        Hidden(ui.ZoneTimerText.gameObject);
        ui.ContinueToNextZoneButton = Btn(ui.ZoneCompletePanel, "ContinueButton").gameObject.AddComponent<FireEventButton>();
        ui.ContinueToNextZoneButton.eventName = ListenerName.CompletedZone;
        // Going on ends the pause the finished zone made and closes the panel; it waits out the zone's travel (1 s), which
        // going on would otherwise cut short and leave the party travelling for good.
        ui.ContinueToNextZoneButton.gameObject.AddComponent<DelayButtonInteractable>().delay = 1.5f;
        ui.ContinueToNextZoneButton.gameObject.AddComponent<PauseAdventureButton>();
        HidePanelButton closeZone = ui.ContinueToNextZoneButton.gameObject.AddComponent<HidePanelButton>();
        closeZone.Panel = ui.ZoneCompletePanel;
        closeZone.deactivate = true;

        // When every hero rests the party retreats: one button per checkpoint, the second (or only) taken after 10 s.
        ui.RetreatPanel = Hidden(At(g, "RetreatPanel")).transform;
        Text(ui.RetreatPanel, "Content/Text");
        ui.RetreatButtonParent = At(ui.RetreatPanel, "Content/Buttons").transform;
        RetreatAutoSelect autoRetreat = ui.RetreatPanel.gameObject.AddComponent<RetreatAutoSelect>();
        autoRetreat.RetreatTime = 10;
        autoRetreat.TimerText = Text(ui.RetreatPanel, "Content/Timer");
        ui.RetreatButtonPrefab = Btn(SceneBuilder.Prefab("RetreatButton").transform).gameObject;
        ui.RetreatButtonPrefab.AddComponent<RetreatButton>();
        Text(ui.RetreatButtonPrefab.transform, "Text");

        // Creatures stand 5 above the party, loot falls 5 below it (CreatureManager and TapObjectManager positions).
        cm.CreatureParent = At(world, "Creatures").transform;
        cm.CreatureParent.localPosition = new Vector3(0, 5, 0);
        GameObject creature = SceneBuilder.Prefab("Creature", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(CharacterAnimator), typeof(Wiggle), typeof(Creature));
        Bar(creature.transform, "HealthPanel", BarType.Health);
        cm.CreaturePrefab = Animate(creature);
        cm.BloodPrefab = SceneBuilder.Prefab("Blood", typeof(SpriteRenderer), typeof(TimedLife));
        cm.StrikePrefab = SceneBuilder.Prefab("Strike", typeof(SpriteRenderer), typeof(TimedLife));
        // The chained assignment gives both blood and strike a 1 s life.
        cm.BloodPrefab.GetComponent<TimedLife>().lifeTime = cm.StrikePrefab.GetComponent<TimedLife>().lifeTime = 1;
        // PlayerManager.CharacterPrefab must already be set, or this line fails; heroes and
        // creatures then share one blood prefab and one strike prefab.
        Character hero = g.GetComponent<PlayerManager>().CharacterPrefab.GetComponent<Character>();
        hero.BloodPrefab = cm.BloodPrefab;
        hero.StrikePrefab = cm.StrikePrefab;
        CreatureInfoPanel info = Add<CreatureInfoPanel>(hud, "CreatureInfo");
        // The info panel starts hidden; its close button deactivates it again.
        Hidden(info.gameObject);
        info.nameText = Text(info.transform, "Name");
        info.description = Text(info.transform, "Description");
        info.damageTypeText = Text(info.transform, "DamageType");
        HidePanelButton close = Btn(info.transform, "CloseButton").gameObject.AddComponent<HidePanelButton>();
        close.Panel = info.transform;
        close.deactivate = true;
        cm.creatureInfoPanel = info;
        Btn(hud, "CreatureInfoButton").onClick.AddPersistentListener(cm.ShowCreatureInfo);

        // Hit effects: the screen shake, damage digits (pooled, off when their animation ends) and resource explosions.
        ui.ActionScreen = world.gameObject.AddComponent<ScreenShake>();
        ui.damageNumberParent = At(world, "DamageNumbers").transform;
        ui.numberPrefab = Animate(SceneBuilder.Prefab("Number", typeof(SpriteRenderer), typeof(CharacterAnimator)));
        // Digits are switched off, not destroyed, when their animation ends, so the pool can reuse
        // them.
        ui.numberPrefab.GetComponent<CharacterAnimator>().disableOnComplete = true;
        ui.resourceExplosionParent = At(world, "Explosions").transform;
        GameObject explosion = Pooled(SceneBuilder.Prefab("ResourceExplosion", typeof(SpriteRenderer), typeof(TimedLife)));
        // One explosion prefab serves all six resources.
        rm.GoldExplosion = rm.FoodExplosion = rm.WoodExplosion = rm.OreExplosion = rm.GemExplosion = rm.CrystalExplosion = explosion;
        ui.selectedCreatureHighlightPrefab = SceneBuilder.Prefab("SelectedCreatureHighlight");
        ui.MouseClickLayerMask = 1;  // the Default layer

        // Tap particles fly from the tap to the heroes.
        tap.effectParent = At(world, "TapEffects").transform;
        // One particle prefab serves health, mana and damage taps.
        tap.healthParticlePrefab = tap.manaParticlePrefab = tap.damageParticlePrefab =
            SceneBuilder.Prefab("TapParticle", typeof(SpriteRenderer), typeof(MoveToPosition));

        // Road events show in the world; their button takes them (EventManager.EventButtonClicked).
        events.EventParent = At(world, "Event").transform;
        events.EventPrefab = SceneBuilder.Prefab("Event", typeof(SpriteRenderer));
        Btn(hud, "EventButton").onClick.AddPersistentListener(events.EventButtonClicked);

        loot.tappableObjectParentTransform = At(world, "Loot").transform;
        loot.tappableObjectParentTransform.localPosition = new Vector3(0, -5, 0);
        GameObject tappable = SceneBuilder.Prefab("Tappable", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(StickToGround), typeof(TappableObject));
        // Item explosions live 1 s and return to the pool, like the resource explosions.
        tappable.GetComponent<TappableObject>().itemExplosionPrefab = Pooled(Animate(SceneBuilder.Prefab("ItemExplosion", typeof(SpriteRenderer), typeof(CharacterAnimator), typeof(TimedLife))));
        loot.TappableObjectPrefab = tappable;
        // Copied as they stand now: loot data assigned to GameContent later would not reach the
        // manager.
        loot.goldTapObjectData = GameContent.GoldLoot;
        loot.itemTapObjectData = GameContent.ItemLoot;
    }

    /// <summary>
    /// Sets a 1 s pooled life; the object must carry a TimedLife, or GetComponent returns null and
    /// the next line throws.
    /// </summary>
    static GameObject Pooled(GameObject effect)
    {
        TimedLife life = effect.GetComponent<TimedLife>();
        life.lifeTime = 1;
        life.pooled = true;
        return effect;
    }
}

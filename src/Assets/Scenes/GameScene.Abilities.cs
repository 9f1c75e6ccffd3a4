using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Abilities: the spells tab's equip, unequip and upgrade buttons, the HUD's auto-cast buttons (one per party slot) and
// god-hand picks, the projectile and channelling prefabs, and one payload prefab per AbilityAction, named after it.
public static partial class GameScene
{
    static void Abilities(GameObject game)
    {
        Transform g = game.transform, world = g.Find("World"), hud = g.Find("HUD");
        AbilityManager abilities = game.GetComponent<AbilityManager>();
        UIManager ui = game.GetComponent<UIManager>();
        abilities.AbilityPayloadParentTransform = At(world, "AbilityPayloads").transform;
        abilities.ProjectileParentTransform = At(world, "Projectiles").transform;
        abilities.projectilePrefab = Flyer("Projectile", typeof(Rigidbody2D), typeof(Projectile), typeof(PlaySfxrSound));
        Lasting(abilities.projectilePrefab, 2).transform.GetChild(0).gameObject.AddComponent<CharacterAnimator>();
        abilities.channelingPrefab = Flyer("Channeling", typeof(ChannelingAbility), typeof(PlaySfxrSound));
        GameObject effect = Lasting(SceneBuilder.Prefab("AbilityEffect", typeof(SpriteRenderer)), 1);
        GameObject shield = Lasting(Flyer("Shield", typeof(Rigidbody2D)), 1);

        // Payloads end after 2 s (DoubleStrike ends itself sooner); the toxic cloud stays until the party walks on.
        Dictionary<string, GameObject> payloads = new Dictionary<string, GameObject>();
        foreach (Type type in typeof(AbilityAction).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AbilityAction))))
        {
            GameObject payload = SceneBuilder.Prefab(type.Name.Replace("Action", ""), type);
            payloads.Add(payload.name, type == typeof(ToxicCloudAction) ? payload : Lasting(payload, 2));
        }
        payloads["Beserk"].GetComponent<BeserkAction>().StrikePrefab = effect;
        payloads["DoubleStrike"].GetComponent<DoubleStrikeAction>().StrikePrefab = effect;
        payloads["BouncingShield"].GetComponent<BouncingShieldAction>().ShieldPrefab = shield;
        payloads["Shock"].GetComponent<ShockAction>().BoltPrefab = effect;
        payloads["LightningStorm"].GetComponent<LightningStormAction>().BoltPrefab = effect;
        payloads["Fortify"].GetComponent<FortifyAction>().buffEffectPrefab = effect;
        payloads["Warcry"].GetComponent<WarcryAction>().buffEffectPrefab = effect;
        payloads["Terrify"].GetComponent<TerrifyAction>().buffEffectPrefab = effect;
        payloads["BurningTips"].GetComponent<BurningTipsAction>().buffEffectPrefab = effect;
        payloads["PoisonedTips"].GetComponent<PoisonedTipsAction>().buffEffectPrefab = effect;
        GameContent.Spells(payloads);
        payloads["FireAndFury"].GetComponent<FireAndFuryAction>().projectileData = GameContent.AbilityObjects["FireFuryHit"];
        payloads["RapidFire"].GetComponent<RapidFireAction>().projectileData = GameContent.AbilityObjects["RapidFireHit"];
        payloads["MultipleShot"].GetComponent<MultipleShotAction>().projectileData = GameContent.WeaponProjectiles[0];
        abilities.ProjectileList = GameContent.WeaponProjectiles;

        // The spells tab: a known spell shows in SelectedSpell, with Equip (if the hero's weapon takes it) and Upgrade, which
        // opens the confirmation holding the upgrade button and rechecks its price; Unequip clears the equipped slot.
        Transform spells = ui.CharacterDetailWindow.transform.Find("Spells/SpellsPanel/Content");
        AbilityItemButton selected = spells.Find("SelectedSpell/Spell").GetComponent<AbilityItemButton>();
        AbilityItemButton equipped = spells.Find("EquippedSpell/Spell").GetComponent<AbilityItemButton>();
        equipped.AbilityDisplay = selected;
        selected.equipButton = Hidden(Btn(spells, "SelectedSpell/EquipButton").gameObject).AddComponent<EquipAbilityButton>();
        Transform confirm = Hidden(abilities.upgradeAbilityButton.transform.parent.gameObject).transform;
        abilities.upgradeAbilityButton.confirmWindow = confirm;
        selected.openSpellUpgradeButton = Btn(spells, "SelectedSpell/Upgrade");
        selected.openSpellUpgradeButton.gameObject.AddComponent<ShowPanelButton>().Panel = confirm;
        selected.openSpellUpgradeButton.onClick.AddPersistentListener(abilities.upgradeAbilityButton.DoCheckEnabled);
        Hidden(selected.openSpellUpgradeButton.gameObject);
        Btn(spells, "EquippedSpell/UnequipButton").gameObject.AddComponent<UnequipAbilityButton>().selectedButton = equipped;

        // A tap on a party slot's ability icon toggles its auto-cast; "AutoCastOn" shows while it is on.
        GameObject on = SceneBuilder.Prefab("AutoCastOn");
        Text(on.transform, "Text").gameObject.AddComponent<LocalizedText>().keys = new[] { "autocast" };
        foreach (Transform slot in ui.AbilityIconParentTransform)
        {
            Button button = slot.gameObject.AddComponent<Button>();
            button.targetGraphic = slot.GetComponent<Image>();
            AbilityButton autoCast = slot.gameObject.AddComponent<AbilityButton>();
            autoCast.characterIndex = slot.GetSiblingIndex();
            autoCast.icon = slot.GetComponent<Image>();
            autoCast.OnPrefab = on;
        }
        foreach (Ability godHand in new[] { Ability.FireBomb, Ability.BurningTips })
        {
            Btn(hud, "GodHand/" + godHand).gameObject.AddComponent<PayloadButton>().ability = GameContent.Abilities.Find(a => a.ability == godHand);
        }
        ResourceCheatButton crystals = Btn(g, "Cheats/Crystal").gameObject.AddComponent<ResourceCheatButton>();
        crystals.type = ResourceType.Crystal;
        crystals.amount = 100;
    }

    // A flying object: its first child is the sprite (AbilityManager.GetProjectile, Projectile.Deploy).
    static GameObject Flyer(string name, params Type[] components)
    {
        GameObject flyer = SceneBuilder.Prefab(name, components);
        Add<SpriteRenderer>(flyer.transform, "Sprite");
        return flyer;
    }

    static GameObject Lasting(GameObject go, float seconds)
    {
        go.AddComponent<TimedLife>().lifeTime = seconds;
        return go;
    }
}

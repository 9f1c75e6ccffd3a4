/*
 * Spells builds the flying-object assets from the payload prefabs it is given, appends the later
 * spells to Abilities, then gives every entry a delivery, a channel interval of 1 and an upgrade
 * price. Payloads, AbilityObjects and WeaponProjectiles stay set for the scene code that reads
 * them afterwards. Abilities must already hold the three starting spells, since the loop falls
 * back on Abilities[0]'s price and the dependency links index 3 to index 0.
 */
using System.Collections.Generic;
using UnityEngine;

// Every Ability after the three starting spells, and what delivers each payload: a flying object (AbilityObjectData) for
// the payloads a projectile, a target hit or a channel drops, the payload prefab itself for the others (DoMeleeAbility).
// Bow and staff attacks fire a WeaponHit projectile (AbilityManager.ProjectileList). One upgrade price for all.
public static partial class GameContent
{
    public static Dictionary<string, GameObject> Payloads;
    public static Dictionary<string, AbilityObjectData> AbilityObjects;
    public static List<AbilityObjectData> WeaponProjectiles;
    static MovementData straight;

    public static void Spells(Dictionary<string, GameObject> payloads)
    {
        Payloads = payloads;
        // Both curves are left empty; every object Flying makes shares this movement.
        straight = SceneBuilder.Asset<MovementData>("Straight");
        straight.xMovement = new AnimationCurve();
        straight.yMovement = new AnimationCurve();
        AbilityObjects = new Dictionary<string, AbilityObjectData>();
        // Each name must be a key of payloads, or the indexer throws; the flying object is stored
        // under the payload's name.
        foreach (string payload in new[] { "Stab", "BouncingShield", "FireArrow", "PoisonArrow", "RainOfArrows", "ToxicCloud", "Shock", "SnowBall",
            "LightningStorm", "MeteorShower", "FireFuryHit", "RapidFireHit" })
        {
            AbilityObjects.Add(payload, Flying(payload, payloads[payload], WeaponType.None));
        }
        // Index 0 is the bow's Arrow and index 1 the staff's Bolt; both carry the WeaponHit
        // payload.
        WeaponProjectiles = new List<AbilityObjectData> { Flying("Arrow", payloads["WeaponHit"], WeaponType.Bow), Flying("Bolt", payloads["WeaponHit"], WeaponType.Staff) };

        // After the creation screen took its buttons: it offers the three starting spells only.
        Abilities.AddRange(new[]
        {
            Skill(Ability.DoubleStrike, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.ShieldSlam, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.BouncingShield, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.CounterAttack, WeaponType.Sword, CastType.Trigger, ElementType.Physical),
            Skill(Ability.Fortify, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.Warcry, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.Terrify, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.Beserk, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.PoisonArrow, WeaponType.Bow, CastType.Projectile, ElementType.Toxic),
            Skill(Ability.RainOfArrows, WeaponType.Bow, CastType.Channel, ElementType.Physical),
            Skill(Ability.ToxicCloud, WeaponType.Bow, CastType.Target, ElementType.Toxic),
            Skill(Ability.BurningTips, WeaponType.Bow, CastType.Target, ElementType.Fire),
            Skill(Ability.PoisonTips, WeaponType.Bow, CastType.Target, ElementType.Toxic),
            Skill(Ability.Fury, WeaponType.Bow, CastType.Target, ElementType.Fire),
            Skill(Ability.Shock, WeaponType.Staff, CastType.Target, ElementType.Electric),
            Skill(Ability.FireBomb, WeaponType.Staff, CastType.Target, ElementType.Fire),
            Skill(Ability.LightningStorm, WeaponType.Staff, CastType.Target, ElementType.Electric),
            Skill(Ability.MeteorShower, WeaponType.Staff, CastType.Channel, ElementType.Fire),
        });
        foreach (AbilityData ability in Abilities)
        {
            // A payload key is the ability's Name except for the two renamed ones. Example: Shock
            // finds a flying object, so abilityObject is set and payLoad stays null; Fortify finds
            // none, so payLoad becomes payloads["Fortify"], and a key missing there throws.
            string payload = ability.ability == Ability.PoisonTips ? "PoisonedTips" : ability.ability == Ability.Fury ? "FireAndFury" : ability.Name;
            AbilityObjects.TryGetValue(payload, out ability.abilityObject);
            ability.payLoad = ability.abilityObject == null ? payloads[payload] : null;
            ability.channelInterval = 1;
            if (ability.upgradePrice == null)
            {
                // Spells without their own price share Abilities[0]'s.
                ability.upgradePrice = Abilities[0].upgradePrice;
            }
        }
        // Double strike is learnt once stab is at level 2.
        Abilities[3].abilityDependedOn = Abilities[0];
        Abilities[3].dependedLevel = 2;
    }

    /// <summary>
    /// Every flying object gets the straight movement, Physical element and speed 10 whatever its
    /// payload; the asset is named "&lt;name&gt;Object".
    /// </summary>
    static AbilityObjectData Flying(string name, GameObject payload, WeaponType weapon)
    {
        AbilityObjectData o = SceneBuilder.Asset<AbilityObjectData>(name + "Object");
        o.sprite = Blank;
        o.moveData = straight;
        o.elementType = ElementType.Physical;
        o.weaponType = weapon;
        o.payLoad = payload;
        o.projectileSpeed = 10;
        return o;
    }
}

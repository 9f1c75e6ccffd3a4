/*
 * Deals toxic damage to every living creature when the cloud is created, then again every tickRate
 * seconds. The cloud destroys itself once the party starts walking.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToxicCloudAction : AbilityAction {
    public WeaponType weaponType;

    float timer;
    /// <summary>
    /// Seconds between damage ticks.
    /// </summary>
    float tickRate = 1f;

    public override void Init()
    {
        DoAction();
    }

    void Update()
    {
        if (ApplicationManager.instance.gameManager.locationManager.IsWalking) {
            // Destroy takes effect at the end of the frame, so the rest of this Update still runs
            // and may deal one more tick.
            Destroy(this.gameObject);
        }
        timer += Time.deltaTime;
        if (timer >= tickRate) {
            DoAction();
            // Resetting to zero rather than subtracting drops any overshoot, so ticks come
            // slightly more than tickRate apart.
            timer = 0f;
        }
    }

    void DoAction() {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;
        foreach (Creature target in creatures) {
            if (target.creatureData.Health > 0) {
                Dictionary<ElementType, float> damage = new Dictionary<ElementType, float>();
                Debug.Log("character.characterData.Offense");
                // Builds a fresh toxic-only hit of (Offense + toxic item damage + tap damage) × (1
                // + 0.1 × level). For example, 10 + 5 + 0 at level 2 gives 18 per tick, and the
                // hit is never critical.
                damage.Add(
                    ElementType.Toxic,
                    (character.characterData.Offense + character.characterData.ElementalItemDamage(ElementType.Toxic) + TapDmg) *
                    (1f + 0.1f * character.characterData.abilityLevels[Ability.ToxicCloud])
                );
                DamagingHit hit = new DamagingHit(damage);
                hit.creature = target;
                hit.character = character;
                hit.isCrit = false;
                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
            }
        }
    }
}

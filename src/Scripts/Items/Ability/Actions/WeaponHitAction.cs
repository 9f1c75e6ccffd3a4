/*
 * Deals the character's plain weapon strike to a living target, with the stored tap damage added
 * to its physical part.
 */
using UnityEngine;

public class WeaponHitAction : AbilityAction {
    public WeaponType weaponType;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        // Skips the hit entirely if the target has already reached zero Health by the time the
        // payload runs.
        if (creature.creatureData.Health > 0) {
            DamagingHit hit = character.characterData.GetWeaponStrike(false);
            hit.damage[ElementType.Physical] += TapDmg;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();
            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}

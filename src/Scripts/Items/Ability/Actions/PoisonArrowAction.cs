/*
 * Deals one weapon strike to a living target and adds toxic damage equal to a share of its
 * physical damage, scaled by Poison Arrow level.
 */
using UnityEngine;

public class PoisonArrowAction : AbilityAction {
    public WeaponType weaponType;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        if (creature.creatureData.Health > 0) {
            DamagingHit hit = character.characterData.GetWeaponStrike(false);
            // At level 2 the share is 0.3, so 50 physical adds 15 toxic, and the physical part
            // stays as it is.
            hit.damage[ElementType.Toxic] += hit.damage[ElementType.Physical] * (0.25f + 0.025f * character.characterData.abilityLevels[Ability.PoisonArrow]);
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();
            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}

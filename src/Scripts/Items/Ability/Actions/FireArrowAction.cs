/*
 * Deals one weapon strike to a living target and adds fire damage on top, equal to a share of the
 * strike's physical damage that grows with Fire Arrow level.
 */
using UnityEngine;

public class FireArrowAction : AbilityAction {
    public WeaponType weaponType;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        if (creature.creatureData.Health > 0) {
            DamagingHit hit = character.characterData.GetWeaponStrike(true);
            // At level 4 the share is 0.25 + 0.1 = 0.35, so 40 physical adds 14 fire, and the
            // physical damage is kept.
            hit.damage[ElementType.Fire] += hit.damage[ElementType.Physical] * (0.25f + 0.025f * character.characterData.abilityLevels[Ability.FireArrow]);
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();
            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}

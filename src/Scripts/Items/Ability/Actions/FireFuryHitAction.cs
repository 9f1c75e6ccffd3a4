/*
 * Turns a weapon strike on a living target into pure fire damage, boosted by Fury level.
 */
using UnityEngine;

public class FireFuryHitAction : AbilityAction {
    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        if (creature.creatureData.Health > 0) {
            DamagingHit hit = character.characterData.GetWeaponStrike(false);
            hit.damage[ElementType.Fire] += hit.damage[ElementType.Physical] * (1f + 0.1f * character.characterData.abilityLevels[Ability.Fury]);
            // Physical is zeroed only after it has been added into fire, so at level 2 a strike
            // with 50 physical becomes 60 fire and 0 physical.
            hit.damage[ElementType.Physical] = 0f;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();
            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}

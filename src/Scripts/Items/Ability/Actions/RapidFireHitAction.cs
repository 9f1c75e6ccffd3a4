/*
 * Deals a weapon strike to a living target at half its physical damage.
 */
using UnityEngine;

public class RapidFireHitAction : AbilityAction {
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        if (creature.creatureData.Health > 0) {
            DamagingHit hit = character.characterData.GetWeaponStrike(true);
            // Only the physical entry is halved, so 40 physical becomes 20 while other elements in
            // the strike keep their full value.
            hit.damage[ElementType.Physical] /= 2f;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();
            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}

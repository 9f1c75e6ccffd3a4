/*
 * When Init runs, deals one water hit to the targeted creature if it still has health.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnowBallAction : AbilityAction
{
    public override void Init()
    {
        Explode();
    }
    private void Explode()
    {
        if (creature.creatureData.Health > 0)
        {
            Dictionary<ElementType, float> dmgValue = new Dictionary<ElementType, float>();
            // The hit is full water ability damage × (1 + 0.1 × level). For example, 50 water
            // damage at level 3 gives 65 before TapDmg.
            dmgValue.Add(ElementType.Water, character.characterData.ElementalAbilityDamage(ElementType.Water) * (1 + 0.1f * character.characterData.abilityLevels[Ability.SnowBall]));

            DamagingHit damagingHit = new DamagingHit(dmgValue);
            damagingHit.damage[ElementType.Water] += TapDmg;
            damagingHit.creature = creature;
            damagingHit.character = character;
            damagingHit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(damagingHit);
        }
    }
}

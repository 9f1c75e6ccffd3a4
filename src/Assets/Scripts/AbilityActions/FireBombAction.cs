/*
 * When Init runs, hits every creature in currentCreatures that still has health with one fire hit.
 * Each creature gets its own damage dictionary and its own crit roll.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireBombAction : AbilityAction
{
    public override void Init()
    {
        ExplodeAndIgnite();
    }

    private void ExplodeAndIgnite()
    {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        Random.InitState(Time.frameCount);

        foreach(Creature creature in creatures)
        {
            if(creature.creatureData.Health > 0)
            {
                Dictionary<ElementType, float> dmgValue = new Dictionary<ElementType, float>();
                // The hit uses a third of the character's fire ability damage, scaled by level.
                // For example, 90 fire damage at level 2 gives 30 × 1.2 = 36 per creature, and
                // TapDmg is added on top.
                dmgValue.Add(ElementType.Fire, character.characterData.ElementalAbilityDamage(ElementType.Fire) / 3 * (1 + 0.1f * character.characterData.abilityLevels[Ability.FireBomb]));

                DamagingHit damagingHit = new DamagingHit(dmgValue);
                damagingHit.damage[ElementType.Fire] += TapDmg;
                damagingHit.creature = creature;
                damagingHit.character = character;
                damagingHit.isCrit = character.characterData.GetIsCrit();

                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(damagingHit);
            }
        }
    }
}

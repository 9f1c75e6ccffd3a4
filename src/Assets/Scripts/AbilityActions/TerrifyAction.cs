/*
 * Marks every living creature in currentCreatures as Terrified, which lowers its defense for
 * TimedState(11), and attaches a visual effect. It then sends one weapon strike from the character
 * to the targeted creature. That strike is not checked for health and adds no TapDmg or
 * ability-level scaling.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrifyAction : AbilityAction
{
    public GameObject buffEffectPrefab;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

        foreach (Creature enemy in creatures)
        {
            if (enemy.creatureData.Health > 0)
            {
                CharacterModifier terrify = new CharacterModifier();
                terrify.type = CharacterStateModifierType.BUFF;
                terrify.buff = CharacterStatus.Terrified;
                terrify.buffStat = AffixStat.incDefense;
                // The negative amount lowers defense, and it grows with level. For example, level
                // 2 gives -0.5 × 1.2 = -0.6.
                terrify.buffAmt = -0.5f * (1 + 0.1f * character.characterData.abilityLevels[Ability.Terrify]);
                terrify.behaviour = new TimedState(11);
                terrify.preventsAction = false;
                enemy.creatureData.AddStateModifier(terrify);
                // The visual effect is passed 10 while the modifier uses TimedState(11).
                enemy.AddBuffEffect(CharacterStatus.Terrified, buffEffectPrefab, 10);
            }
        }

        {
            DamagingHit dmgValue = character.characterData.GetWeaponStrike(true);
            dmgValue.creature = creature;
            dmgValue.character = character;
            dmgValue.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);
        }
    }
}

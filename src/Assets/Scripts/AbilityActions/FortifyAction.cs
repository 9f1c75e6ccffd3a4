/*
 * Gives every living party member, the caster included, a Fortified buff that raises defense for
 * TimedState(10), along with a matching visual effect. It then sends one weapon strike from the
 * caster to the targeted creature. The strike is not checked for the creature's health and adds no
 * TapDmg or ability-level scaling.
 */
using System.Collections.Generic;
using UnityEngine;

public class FortifyAction : AbilityAction
{
    public GameObject buffEffectPrefab;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        foreach (Character ally in characters)
        {
            if (ally.characterData.Health > 0)
            {
                CharacterModifier fortify = new CharacterModifier();
                fortify.type = CharacterStateModifierType.BUFF;
                fortify.buff = CharacterStatus.Fortified;
                fortify.buffStat = AffixStat.incDefense;
                // The bonus is 2 × (1 + 0.1 × level). For example, level 5 gives 3.
                fortify.buffAmt = 2f * (1 + 0.1f * character.characterData.abilityLevels[Ability.Fortify]);
                fortify.behaviour = new TimedState(10);
                fortify.preventsAction = false;
                // Each ally gets its own modifier instance, so their timers run independently.
                ally.characterData.AddStateModifier(fortify);
                ally.AddBuffEffect(CharacterStatus.Fortified, buffEffectPrefab, 10);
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

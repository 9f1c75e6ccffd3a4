/*
 * Gives every living party member, the caster included, a Haste buff that raises speed for
 * TimedState(10), along with a visual effect. It then sends one weapon strike from the caster to
 * the targeted creature. That strike has no health check and adds no TapDmg or ability-level
 * scaling.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarcryAction : AbilityAction
{
    public GameObject buffEffectPrefab;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        foreach(Character ally in characters)
        {
            if (ally.characterData.Health > 0)
            {
                CharacterModifier haste = new CharacterModifier();
                haste.type = CharacterStateModifierType.BUFF;
                haste.buff = CharacterStatus.Haste;
                haste.buffStat = AffixStat.incSpeed;
                // The speed bonus is 1.5 × (1 + 0.1 × level). For example, level 4 gives 2.1.
                haste.buffAmt = 1.5f * (1 + 0.1f * character.characterData.abilityLevels[Ability.Warcry]);
                haste.behaviour = new TimedState(10);
                haste.preventsAction = false;
                // Each ally gets its own modifier instance, so their durations are tracked
                // separately.
                ally.characterData.AddStateModifier(haste);
                ally.AddBuffEffect(CharacterStatus.Haste, buffEffectPrefab, 10);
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

/*
 * Grants every other living party member a three-second toxic damage buff, scaled by the caster's
 * toxic item damage and Poison Tips level, and shows a matching buff effect on each of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonedTipsAction : AbilityAction {
    public GameObject buffEffectPrefab;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        foreach (Character ally in characters) {
            // Compares fightIndex rather than object identity to skip the caster, and skips allies
            // whose Health is zero or less.
            if (ally.characterData.fightIndex != character.characterData.fightIndex && ally.characterData.Health > 0) {
                CharacterModifier modifier = new CharacterModifier();
                modifier.type = CharacterStateModifierType.BUFF;
                modifier.buff = CharacterStatus.PoisonedWeapons;
                modifier.buffStat = AffixStat.toxicDmg;
                // For example, 10 toxic item damage at level 5 gives 10 × 1.5 = 15 bonus toxic
                // damage.
                modifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Toxic) * (1f + 0.1f * character.characterData.abilityLevels[Ability.PoisonTips]);
                modifier.behaviour = new TimedState(3f);
                modifier.preventsAction = false;
                ally.characterData.AddStateModifier(modifier);
                ally.AddBuffEffect(CharacterStatus.PoisonedWeapons, buffEffectPrefab, 3f);
            }
        }
    }
}

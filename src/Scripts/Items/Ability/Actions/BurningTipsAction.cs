/*
 * Grants every other living party member a three-second fire damage buff, scaled by the caster's
 * fire item damage and Burning Tips level, and shows a matching buff effect on each of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurningTipsAction : AbilityAction {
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
                modifier.buff = CharacterStatus.ThermalWeapons;
                modifier.buffStat = AffixStat.fireDmg;
                // For example, 20 fire item damage at level 3 gives 20 × 1.3 = 26 bonus fire
                // damage.
                modifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Fire) * (1f + 0.1f * character.characterData.abilityLevels[Ability.BurningTips]);
                modifier.behaviour = new TimedState(3f);
                modifier.preventsAction = false;
                ally.characterData.AddStateModifier(modifier);
                ally.AddBuffEffect(CharacterStatus.ThermalWeapons, buffEffectPrefab, 3f);
            }
        }
    }
}

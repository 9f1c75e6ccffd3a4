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

        foreach (Creature creature1 in creatures)
        {
            if (creature1.creatureData.Health > 0)
            {
                CharacterModifier fortify = new CharacterModifier();
                fortify.type = CharacterStateModifierType.BUFF;
                fortify.buff = CharacterStatus.Terrified;
                fortify.buffStat = AffixStat.incDefense;
                fortify.buffAmt = -0.5f * (1 + 0.1f * character.characterData.abilityLevels[Ability.Terrify]);
                fortify.behaviour = new TimedState(11);
                fortify.preventsAction = false;
                creature1.creatureData.AddStateModifier(fortify);
                creature1.AddBuffEffect(CharacterStatus.Terrified, buffEffectPrefab, 10);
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

/*
 * When Init runs, deals one physical weapon strike to the targeted creature if it is alive. The
 * strike is scaled by the Stab level and has TapDmg added.
 */
using UnityEngine;

public class StabAction : AbilityAction
{
    public override void Init()
    {
        DoAction();
    }
    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            DamagingHit dmgValue = character.characterData.GetWeaponStrike(false);
            dmgValue.damage[ElementType.Physical] *= (1 + 0.1f * character.characterData.abilityLevels[Ability.Stab]);
            dmgValue.damage[ElementType.Physical] += TapDmg;
            dmgValue.creature = creature;
            dmgValue.character = character;
            // Stab skips the crit roll and always counts as a crit.
            dmgValue.isCrit = true;

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);
        }
    }
}

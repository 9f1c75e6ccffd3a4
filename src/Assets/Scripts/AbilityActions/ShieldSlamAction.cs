/*
 * If the targeted creature is alive, hits it with a physical weapon strike plus TapDmg, with no
 * ability-level scaling. It then applies a timed modifier to every living creature in
 * creatureManager.creatures, not only the target. Regular creatures are stunned and cannot act.
 * Bosses instead get a -0.25 speed buff and keep acting. If the target is already dead, nothing
 * happens at all.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldSlamAction : AbilityAction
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
            dmgValue.damage[ElementType.Physical] += TapDmg;
            dmgValue.creature = creature;
            dmgValue.character = character;
            dmgValue.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);

            List<GameObject> creaturesAlive = ApplicationManager.instance.gameManager.creatureManager.creatures;
            foreach (GameObject g in creaturesAlive)
            {
                Creature target = g.GetComponent<Creature>();
                if (target.creatureData.Health > 0)
                {
                    CharacterModifier stun = new CharacterModifier();
                    // Bosses are slowed instead of stunned, so they never lose their turn to this
                    // ability.
                    if (!target.creatureData.isBoss)
                    {
                        stun.type = CharacterStateModifierType.STUN;
                        stun.buff = CharacterStatus.Stunned;
                        stun.preventsAction = true;
                    }
                    else
                    {
                        stun.type = CharacterStateModifierType.BUFF;
                        stun.buffStat = AffixStat.incSpeed;
                        stun.buffAmt = -0.25f;
                        stun.preventsAction = false;
                    }
                    // The duration is 3 × (1 + 0.1 × level). For example, level 4 gives
                    // TimedState(4.2).
                    stun.behaviour = new TimedState(3f * (1 + 0.1f * character.characterData.abilityLevels[Ability.ShieldSlam]));
                    target.creatureData.AddStateModifier(stun);
                }
            }
        }
    }
}

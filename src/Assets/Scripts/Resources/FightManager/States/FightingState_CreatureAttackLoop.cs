/*
 * Runs the base StateLoop step each tick and marks itself complete once the creature's health is
 * zero or below.
 */
using UnityEngine;

public class FightingState_CreatureAttackLoop : StateLoop
{
    Creature creature;
    public FightingState_CreatureAttackLoop(Creature _creature)
    {
        creature = _creature;
    }

    public override void Behave()
    {
        base.Behave();

        if (creature.creatureData.Health <= 0)
        {
            isComplete = true;
        }
    }
}

/*
 * Waits for half of one action interval before completing. The interval is 1/Speed for a character
 * and 1/(Speed + 0.5) for a creature, so a creature with Speed 1.5 idles 0.25.
 */
using UnityEngine;

public class FightingState_Idle : TimedState
{
    Character character;
    Creature creature;

    public FightingState_Idle(Character c)
    {
        character = c;
    }

    public FightingState_Idle(Creature c)
    {
        creature = c;
    }

    public override void Behave()
    {
        if (character != null)
        {
            timeToFinish = 1.0f / character.characterData.Speed;
        }
        else if (creature != null)
        {
            timeToFinish = 1.0f / (creature.creatureData.Speed + 0.5f);
        }

        timeToFinish /= 2.0f;

        base.Behave();
    }
}

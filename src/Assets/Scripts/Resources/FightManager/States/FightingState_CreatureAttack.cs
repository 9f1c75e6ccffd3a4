/*
 * Runs one creature's melee attack on the fighting characters as a timed state. Each Behave call
 * finds a living, non-resting target by stepping round the character list, starts the attack
 * through the creature manager once, and deals the hit once the timer passes the halfway point.
 * The began and didDamage flags make the start and the hit happen once per cycle, and Reset clears
 * them so the state can run again.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingState_CreatureAttack : TimedState
{
    List<Character> characters;

    Character currTarget;
    public Creature creature;
    int myIndex;

    bool began;
    bool didDamage;

    int targetIndex;

    public FightingState_CreatureAttack(List<Character> _characters, Creature _creature)
    {
        characters = _characters;
        // targetIndex is still 0 here, so the first target is always the first character in the
        // list.
        currTarget = characters[targetIndex];
        creature = _creature;
        timeToFinish = 1f / (creature.creatureData.Speed + 0.5f);

        StateText = creature.creatureData.Name + " is Attacking";
        myIndex = _creature.creatureData.fightIndex;
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        didDamage = false;
    }

    public override void Behave()
    {
        // Recomputed every tick from the current Speed, so a speed change during the attack alters
        // its length.
        timeToFinish = 1f / creature.creatureData.Speed;

        creature.creatureData.isAttacking = true;

        if (creature.shouldAttack == true)
        {
            // Skip a dead or resting target, wrapping round the list: with 3 characters and index
            // 2 unavailable, the index goes back to 0.
            if (currTarget.characterData.Health <= 0 || currTarget.resting)
            {
                targetIndex++;
                if (targetIndex >= characters.Count)
                {
                    targetIndex = 0;

                }
                currTarget = characters[targetIndex];
            }
            // if the target is still unavailable, move on to the next one and try again later
            if (currTarget.characterData.Health <= 0 || currTarget.resting)
            {
                targetIndex++;
                if (targetIndex >= characters.Count)
                {
                    targetIndex = 0;
                }
                currTarget = characters[targetIndex];
                return;
            }

            // The TimedState step runs only once a usable target is found, so ticks spent skipping
            // targets don't count toward the attack.
            base.Behave();

            if (!began)
            {
                began = true;
                ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(myIndex, targetIndex, timeToFinish);
            }
            // The hit lands once, halfway through: at Speed 2 the attack lasts 0.5, so damage
            // comes once the timer passes 0.25.
            if (timer > timeToFinish / 2 && creature.creatureData.Health > 0 && !didDamage)
            {
                Random.InitState(Time.frameCount);

                ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.meleeHitAudioData);

                //do the damage :)
                Dictionary<ElementType, float> hits = new Dictionary<ElementType, float>();
                hits.Add(creature.creatureData.AttackElement, creature.creatureData.Offense);
                DamagingHit hit = new DamagingHit(hits);
                hit.character = currTarget;
                hit.creature = creature;
                hit.isCrit = false;

                float damage = hit.TotalDamage(false);
                // Health loss, the hit reaction and the damage number happen only when the hit
                // works out to more than zero.
                if (damage > 0)
                {
                    currTarget.RemoveHealth(damage);
                    currTarget.TakeHit();

                    ApplicationManager.instance.gameManager.uiManager.SpawnDamageNumber(hit, (int)damage, false);
                }

                // handles counter attack
                if (hit.character.currentAbility != null && hit.character.currentAbility.ability == Ability.CounterAttack)
                {
                    DamagingHit counterHit = new DamagingHit(hits);
                    counterHit.character = currTarget;
                    counterHit.creature = creature;
                    counterHit.isCrit = false;

                    ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(counterHit);
                }

                didDamage = true;
            }
        }
        else
        {
            // With no attack wanted, the state ends at once and the creature manager is given an
            // almost-zero attack duration.
            isComplete = true;
            ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(myIndex, targetIndex, 0.00001f);
        }

        if (isComplete)
        {
            creature.creatureData.isAttacking = false;
        }
    }
}

/*
 * Keeps a channeled ability going while the character can pay for it. The ability is cast once
 * when the state begins, and the state then runs until a stop condition ends it. The duration is
 * 1000 seconds, so in practice it ends when the party stops adventuring, the character dies or
 * rests, mana drops below the cost, or every creature is dead. Each frame it also moves off a dead
 * target and zeroes tap damage.
 */
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class FightingState_CharacterChannel : TimedState
{
    Character character;
    List<Creature> creatures;
    Creature creature;

    bool began;

    int currentCreature;

    public FightingState_CharacterChannel(ref Character _character, List<Creature> _creatures) {
        character = _character;
        creatures = _creatures;
        if (creatures == null) {
            isComplete = true;
            return;
        }
        // Starts with the first creature in the list as its target.
        creature = creatures[0];
        SetAttackParams();
    }

    void SetAttackParams() {
        // A very long duration, so stop conditions end the channel rather than the timer.
        this.timeToFinish = 1000f;
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        SetAttackParams();
    }
    public override void Behave()
    {

        if (!ApplicationManager.instance.gameManager.playerManager.adventuring || character.characterData.Health <= 0 || character.resting ||
            (character.currentAbility != null && character.characterData.Mana < character.currentAbility.manaCost)) {
            isComplete = true;
            
            return;
        }

        bool allDead = true;
        foreach (Creature c in creatures) {
            if (c.creatureData.Health > 0) {
                allDead = false;
                // Only a dead target is replaced, so the first living creature in list order
                // becomes the new target.
                if (creature.creatureData.Health <= 0) {
                    creature = c;
                }
            }
        }
        if (allDead) {
            isComplete = true;
            return;
        }

        // began is set only when the cast happens, so with autocast off or too little mana the
        // cast is retried each frame.
        if (!began && character.currentAbility != null && 
            character.characterData.Mana >= character.currentAbility.manaCost && character.characterData.AutoCast) {

            ApplicationManager.instance.gameManager.abilityManager.UseAbility(
                    character.characterData.fightIndex,
                    creature
            );
            began = true;
            character.CharacterTrail.gameObject.SetActive(true);
        }
            
        

        base.Behave();

        // Zeroed every frame while the channel runs.
        character.characterData.CurrentTapDamage = 0;
    }
} 

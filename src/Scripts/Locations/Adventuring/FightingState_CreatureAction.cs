/*
 * Runs one action turn for a creature. Reset creates a fresh attack state against the party.
 * Behave first ticks the creature's state modifiers, then drives the attack until it completes. A
 * dead creature gets a near-zero attack call and the turn ends.
 */
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class FightingState_CreatureAction : State
{
    List<Character> characters;

    public Creature creature;

    bool changedAction;
    bool didAction;

    public TimedState currentState = new TimedState();


    public FightingState_CreatureAction(List<Character> _characters, Creature _creature) {
        characters = _characters;
        creature = _creature;
        // StateText shows the creature's name followed by " is Acting".
        StateText = creature.creatureData.Name + " is Acting";
    }

    public override void Reset()
    {
        base.Reset();
        changedAction = false;
        didAction = false;
        currentState = new FightingState_CreatureAttack(characters, creature);
    }
    public override void Behave()
    {
        if (creature.creatureData.Health <= 0) {
            ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(creature.creatureData.fightIndex, 0, 0.0000001f);
            isComplete = true;
            return;
        }

        // state modifiers
        if (creature.creatureData.stateModifiers.Count > 0) {
            bool canDoAction = true;

            // Walks backwards so RemoveAt does not shift entries that have yet to be visited.
            for (int i = creature.creatureData.stateModifiers.Count - 1; i >= 0; i--) {
                CharacterModifier stateModifier = creature.creatureData.stateModifiers[i];

                stateModifier.DoBehaviour();
                // A modifier whose behaviour has finished is removed after its final tick.
                if (stateModifier.behaviour.isComplete) {
                    creature.creatureData.stateModifiers.RemoveAt(i);
                }
                // Any modifier that prevents action blocks the turn this frame, even one that was
                // just removed.
                if (stateModifier.preventsAction) {
                    canDoAction = false;
                }
                
            }
            // While blocked, the attack state does not advance at all.
            if (!canDoAction) {
                return;
            }
        }

        currentState.Behave();

        // didAction limits completion to a single time per turn.
        if (currentState.isComplete && !didAction)
        {
            didAction = true;
            isComplete = true;
        }
    }
} 

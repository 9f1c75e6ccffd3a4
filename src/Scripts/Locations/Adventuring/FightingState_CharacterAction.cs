/*
 * Runs one action turn for a character. Reset chooses between a channel state and an attack state,
 * and Behave drives that state until it completes. A dead character gets a near-zero attack call
 * and the turn ends. While the character's shouldAttack is false, the turn waits without
 * progressing.
 */
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class FightingState_CharacterAction : State
{
    List<Creature> creatures;

    public Character character;

    bool changedAction;
    bool didAction;

    public TimedState currentState = new TimedState();


    public FightingState_CharacterAction(Character _character, List<Creature> _creatures) {
        // Stores itself on the character as its ActionState.
        _character.ActionState = this;
        creatures = _creatures;
        character = _character;
    }

    public override void Reset()
    {
        base.Reset();
        changedAction = false;
        didAction = false;
        // Channeling is chosen only with autocast on, a Channel ability, and mana above five times
        // its cost; a cost of 10 needs more than 50 mana.
        if (character.currentAbility != null && 
        character.characterData.AutoCast &&
        character.currentAbility.castType == CastType.Channel &&
        character.characterData.Mana > character.currentAbility.manaCost * 5f) {
            // The outgoing state is marked complete before it is replaced.
            currentState.isComplete = true;
            currentState = new FightingState_CharacterChannel(ref character, creatures);
        } else {
            currentState.isComplete = true;
            currentState = new FightingState_CharacterAttack(ref character, creatures);
        }
        
    }
    public override void Behave()
    {
        if (character.characterData.Health <= 0) {
            character.Attack(0.000001f, 0);
            isComplete = true;
            return;
        }
        

        if (!character.shouldAttack) {
            return;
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

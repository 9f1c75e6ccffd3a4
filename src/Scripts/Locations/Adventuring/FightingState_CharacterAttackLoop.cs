/*
 * Loops a character's idle and action states, registers itself on the character when built, and
 * completes once the character dies or rests.
 */
using UnityEngine.UI;
using UnityEngine;

public class FightingState_CharacterAttackLoop : StateLoop
{
    Character character;

    public FightingState_CharacterAttackLoop(Character _character) {
        character = _character;
        character.CharacterAttackLoop = this;
    }

    public override void Behave()
    {
        base.Behave();
  
        if (character.characterData.Health <= 0 || character.resting) {
            isComplete = true;
        } 
    }
} 

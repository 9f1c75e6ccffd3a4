/*
 * Plays one attack lasting 1 / Speed seconds. On the first Behave it picks a target, preferring
 * the creature selected in the UI and otherwise the first living creature, then starts the
 * character's attack for that duration. At the halfway point it acts once: it casts the ability if
 * autocast allows, otherwise fires a projectile for ranged weapons or does a melee hit for a sword
 * or no weapon, then zeroes tap damage. The state ends early if the character dies, rests, or
 * finds no living target.
 */
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class FightingState_CharacterAttack : TimedState
{
    Character character;
    List<Creature> creatures;
    Creature creature;

    bool began;

    bool didAttack;

    int currentCreature;

    /// <summary>
    /// A null creature list ends the state at once, before any duration is set.
    /// </summary>
    public FightingState_CharacterAttack(ref Character _character, List<Creature> _creatures) {
        character = _character;
        creatures = _creatures;
        if (creatures == null) {
            isComplete = true;
            return;
        }
        SetAttackParams();
    }

    void SetAttackParams() {
        // Speed 2 gives 0.5 seconds, with the hit at 0.25. It is called every Behave, so speed
        // changes apply mid-attack.
        this.timeToFinish = 1f / character.characterData.Speed;    
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        didAttack = false;
        SetAttackParams();
    }
    public override void Behave()
    {

        // Checked every frame, so a dying or resting character abandons the attack even after it
        // has begun.
        if (character.characterData.Health <= 0 || character.resting) {
            isComplete = true;
            return;
        }

        SetAttackParams();
        if (!began) {
            // trigger initial stuff
            began = true;
            character.CharacterTrail.gameObject.SetActive(true);
            creature = ApplicationManager.instance.gameManager.uiManager.selectedCreature;

            // A selected but dead creature is removed from the UI selection and replaced by the
            // first living creature in list order.
            if (
                creature != null && 
                creature.creatureData.Health <= 0
            ) {
                ApplicationManager.instance.gameManager.uiManager.ClearSelectedCreature();
                currentCreature = -1;
                for (int i = 0; i < creatures.Count; i++) {
                    if (creatures[i].creatureData.Health > 0) {
                        currentCreature = i;
                        creature = creatures[i];
                        break;
                    }
                }
                // currentCreature stays -1 only when no creature is alive.
                if (currentCreature < 0) {
                    isComplete = true;
                    return;
                }
            } else {
                // With nothing selected, takes the first living creature; a living selected
                // creature is used as it is.
                if (creature == null) {
                    for (int i = 0; i < creatures.Count; i++) {
                        if (creatures[i].creatureData.Health > 0) {
                            currentCreature = i;
                            creature = creatures[i];
                            break;
                        }
                    }
                }
            }
        
            if (creature == null) {
                isComplete = true;
                return;
            }
            // Passes the attack duration together with the target's fightIndex.
            character.Attack(this.timeToFinish, creature.creatureData.fightIndex);
        }

        base.Behave();
    
        // do attack in middle of animation
        if (timer > timeToFinish / 2f && !didAttack)
        {
            // didAttack allows one effect per attack, because every later frame is also past the
            // halfway mark.
            didAttack = true;

            // Channel and Trigger abilities are never cast from here; channeling runs through its
            // own state.
            if (character.currentAbility != null && 
            character.characterData.Mana >= character.currentAbility.manaCost &&
            character.characterData.AutoCast &&
            character.currentAbility.castType != CastType.Channel &&
            character.currentAbility.castType != CastType.Trigger) {
                // Do ability
                ApplicationManager.instance.gameManager.abilityManager.UseAbility(
                    character.characterData.fightIndex,
                    creature
                );
            }
            else if (character.weaponTypeEquipped != WeaponType.Sword && character.weaponTypeEquipped != WeaponType.None)
            {
                // Any weapon other than Sword or None counts as ranged and fires a projectile.
                character.SpawnProjectile(creature);
            }
            else if (character.weaponTypeEquipped == WeaponType.Sword || character.weaponTypeEquipped == WeaponType.None)
            {
                // A sword, or no weapon at all, strikes in melee.
                character.DoMeleeHit(creature);
            }

            // Tap damage is cleared after each strike, whichever branch ran.
            character.characterData.CurrentTapDamage = 0;
        }
    }
} 

/*
 * Builds and runs the state machine for one fight. On the first Behave it creates one StateLoop
 * per character and one per creature, adds them to this group, and from then on lets the
 * StateGroup base drive them. Each character loop alternates an attack loop (idle, then action)
 * with resting. Each creature loop starts with a short random idle, then its attack loop, then an
 * empty dead state. The fight completes once every creature in currentCreatures has Health at or
 * below zero, and Reset empties stateList so the next fight builds fresh loops.
 */
using System;
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class AdventureState_Fighting : StateGroup
{
	/// <summary>
	/// Holds the same list object as the creature manager's currentCreatures, so changes made there
	/// are seen here.
	/// </summary>
	public List<Creature> creatures;
	List<Character> characters;
    bool began;
    
    public AdventureState_Fighting() {
    }

    public override string StateText {
        get {
            return "Fighting...";
        }
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        // Without this, loops from earlier fights would stay in the group alongside the new ones.
        this.stateList = new List<State>();
    }
    public override void Behave()
    {

		if (!began) {
			// State Lists
			characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
			creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

            for (int i = 0; i < characters.Count; i++) {
                StateLoop characterStateLoop = new StateLoop();

                FightingState_CharacterAttackLoop characterAttackLoopState = new FightingState_CharacterAttackLoop(characters[i]);
                FightingState_CharacterAction characterActionState = new FightingState_CharacterAction(characters[i], creatures);
                FightingState_Idle characterIdleState = new FightingState_Idle(characters[i]);

                characterAttackLoopState.stateList.Add(characterIdleState);
                characterAttackLoopState.stateList.Add(characterActionState);

                CharacterState_Resting rest = new CharacterState_Resting(characters[i]);

                characterStateLoop.stateList = new List<State>();
                characterStateLoop.stateList.Add(characterAttackLoopState);
                characterStateLoop.stateList.Add(rest);

                this.stateList.Add(characterStateLoop);
            }

            for (int i = 0; i < creatures.Count; i++) {
                StateLoop creatureStateLoop = new StateLoop();

                // A plain State placed last in the creature's loop, after its attack loop.
                State deadState = new State();

                TimedState creatureIdleState = new TimedState();
                // Random.Range with floats gives a value from 0 to 1, which staggers the
                // creatures' first actions.
                creatureIdleState.timeToFinish = UnityEngine.Random.Range (0f, 1f);

                FightingState_CreatureAttackLoop creatureAttackLoopState = new FightingState_CreatureAttackLoop(creatures[i]);
                FightingState_CreatureAction creatureActionState = new FightingState_CreatureAction(characters, creatures[i]);

                FightingState_Idle creatureIdleStateInLoop = new FightingState_Idle(creatures[i]);

                creatureAttackLoopState.stateList = new List<State>();
                creatureAttackLoopState.stateList.Add(creatureIdleStateInLoop);
                creatureAttackLoopState.stateList.Add(creatureActionState);

                creatureStateLoop.stateList = new List<State>();
                creatureStateLoop.stateList.Add(creatureIdleState);
                creatureStateLoop.stateList.Add(creatureAttackLoopState);
                creatureStateLoop.stateList.Add(deadState);

                this.stateList.Add(creatureStateLoop);
            }

            began = true;
        }

        base.Behave();

        // Set on every frame of the fight, not just once.
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
        bool allDead = true;
        // Any creature with Health above zero keeps the fight going. An empty creature list counts
        // as all dead and ends the fight at once.
        for (int i = 0; i < creatures.Count; i++)
        {
            Creature creature = creatures[i];
            if (creature.creatureData.Health > 0)
            {
                allDead = false;
            }
        }

        if (allDead)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                // Clears combat visuals: the sprite rotation goes back to identity and the attack
                // trail is hidden.
                characters[i].CharacterSpriteTransform.rotation = Quaternion.identity;
                characters[i].CharacterTrail.gameObject.SetActive(false);
            }

            isComplete = true;
        }
    }
}

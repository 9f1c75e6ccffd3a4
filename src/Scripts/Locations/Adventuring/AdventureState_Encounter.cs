/*
 * Runs one encounter, which is either a fight or an event. It chooses between them on its first
 * Behave, then hands each frame to the chosen child state. When the child finishes, it counts the
 * encounter on the current location's farming state, marks itself complete, and clears creatures
 * and the event. Reset re-arms the choice and resets both children, so the same instances are
 * reused.
 */
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class AdventureState_Encounter : State
{
    public State currentState;
    public int currStateIndex;
    bool began;

    // states
    AdventureState_Fighting fightingState = new AdventureState_Fighting();
    AdventureState_Event eventState = new AdventureState_Event();

    List<State> stateList = new List<State>();

    /// <summary>
    /// List order matters: index 0 is the fight and index 1 the event, matching the indices Behave
    /// picks.
    /// </summary>
    public AdventureState_Encounter() {
        // Create list of states
        stateList.Add(fightingState);
        stateList.Add(eventState);
    }

    public override string StateText {
        get {
            return "Fight or event...";
        }
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        fightingState.Reset();
        eventState.Reset();
    }
    public override void Behave()
    {
        if (!began) {
            currStateIndex = 0;
            if (ApplicationManager.instance.gameManager.eventManager.hasEvent) {
                currStateIndex = 1;
            }
            currentState = stateList[currStateIndex];
            began = true;
            // Fired once per encounter, after the child state has been chosen.
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedEncounter, null);
        }

        base.Behave();
        currentState.Behave();
        if (currentState.isComplete == true) {
            // Casts the location context's state to LocationState; the cast throws if some other
            // state type is active.
            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
            locationState.farmingState.currentEncounters += 1;
            isComplete = true;
            ApplicationManager.instance.gameManager.creatureManager.ClearCreatures();
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();


        }
    }
} 

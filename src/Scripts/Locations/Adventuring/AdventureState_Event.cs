/*
 * Holds an event encounter open for three seconds. It registers itself with the event manager on
 * its first Behave and clears the event once the timed base step reports completion.
 */
using UnityEngine.UI;
using UnityEngine;

public class AdventureState_Event : TimedState
{
    public EventSpawnData currentEvent;

    bool began;

    public AdventureState_Event() {
        timeToFinish = 3f;
    }

    public override string StateText {
        get {
            return "Encountering...";
        }
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
    }
    public override void Behave()
    {
        if (!began) {
            ApplicationManager.instance.gameManager.eventManager.SetEventState(this);
            began = true;
        }
        
        base.Behave();
        if (isComplete == true) {
            // Runs on every Behave after completion, not only once.
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();
        }
    }
} 

/*
 * Runs child states one after another, ticking only the front of the list and removing it once
 * complete. When the list is empty, the sequence marks itself complete. Text and progress come
 * from the current child.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateList : State
{
    public List<State> stateList = new List<State>();

    State myState;

    public override string StateText
    {
        get
        {
            if (myState != null)
                return myState.StateText;
            else
                return string.Empty;
        }
    }

    public override float StateProgress
    {
        get
        {
            if (myState != null)
                return myState.StateProgress;
            else
                return 0.0f; 
        }
    }

    public StateList()
    {
        RebuildList();
    }

    public override void Behave()
    {
        if (isComplete)
            return;

        if (stateList.Count == 0)
        {
            isComplete = true;
            return; 
        }

        if (myState == null)
            myState = stateList[0];

        myState.Behave();

        if (myState.isComplete)
        {
            stateList.RemoveAt(0);
            // When the last child finishes, myState still points at it; the next Behave finds the
            // list empty and completes.
            if (stateList.Count > 0)
                myState = stateList[0]; 
        }
    }

    public override void Reset()
    {
        base.Reset(); 
        RebuildList();
    }

    /// <summary>
    /// Because finished states are removed, Reset relies on this method to rebuild the list; a
    /// subclass can override it to refill the list.
    /// </summary>
    protected virtual void RebuildList()
    {
        myState = null;
        stateList = new List<State>();
    }
}

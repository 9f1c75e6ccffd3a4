/*
 * Cycles through child states endlessly: it ticks the current one, and when that one completes it
 * resets it and moves to the next, wrapping from the last back to the first. The loop itself never
 * sets isComplete.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateLoop : State
{
    public int currentIndex;
    protected State myState;
    public List<State> stateList = new List<State>();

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

    public StateLoop()
    {
        Reset();
    }

    public override void Reset()
    {
        base.Reset(); 

        foreach(State state in stateList)
        {
            state.Reset();
        }
        currentIndex = 0;
        myState = null; 
    }

    public override void Behave()
    {
        // Requires a non-empty stateList, because the first tick after Reset reads index 0.
        if (myState == null)
            myState = stateList[currentIndex];

        myState.Behave();

        if(myState.isComplete)
        {
            myState.Reset();
            currentIndex++;
            // For example, with 3 states, finishing index 2 makes currentIndex 3, which wraps back
            // to 0.
            if (stateList.Count == currentIndex)
                currentIndex = 0;

            myState = stateList[currentIndex];
        }
    }
}

/*
 * Composite state that ticks every child state in list order on each Behave. When its own
 * isComplete is set, it resets itself and all children.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateGroup : State
{
    public List<State> stateList = new List<State>();

    public StateGroup()
    {
       Reset();
    }

    public override void Reset()
    {
        base.Reset(); 
        foreach (var state in stateList)
        {
            state.Reset();
        }
    }

    public override void Behave()
    {
        for (int i = 0; i < stateList.Count; i ++)
        {
            stateList[i].Behave();
        }

        if(isComplete)
        {
            Reset(); 
        }
    }
}

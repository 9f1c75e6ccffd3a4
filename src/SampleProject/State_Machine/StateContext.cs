/*
 * Component that ticks its current State's Behave every frame, until isComplete is set or while no
 * state is assigned. It also exposes that state's text and progress.
 */
using UnityEngine;

public class StateContext : MonoBehaviour
{
    public State state;
    public bool isComplete;

    public virtual void Update()
    {
        DoBehaviour();
    }

    void DoBehaviour()
    {
        if (!isComplete && state != null)
            state.Behave();
    }

    public virtual void SetState(State state)
    {
        this.state = state;
    }

    public float GetCurrentStateProgress()
    {
        return state.StateProgress;
    }

    public string GetCurrentStateText()
    {
        return state.StateText; 
    }

}

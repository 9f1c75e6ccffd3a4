/*
 * Base state: Behave runs one tick and sets isComplete when finished; Reset clears that flag.
 */
using UnityEngine;

public class State
{
    public bool isComplete;

    public virtual string StateText { get; set; }
    public virtual float StateProgress { get; set; }

    public virtual void Behave()
    {

    }

    public virtual void Reset()
    {
        isComplete = false; 
    }
}

/*
 * State that completes once more than timeToFinish seconds of frame time have built up. Progress
 * is timer over timeToFinish; for example, 0.5 seconds of 2 gives 0.25.
 */
using UnityEngine;

public class TimedState : State
{
    public override float StateProgress => timer / timeToFinish;

    public float timer;
    public float timeToFinish = 1; 

    public TimedState()
    {

    }

    public TimedState(float time)
    {
        timeToFinish = time; 
    }

    public override void Behave()
    {
        timer += Time.deltaTime;
        if (timer > timeToFinish)
            isComplete = true;
    }

    public override void Reset()
    {
        base.Reset();
        timer = 0; 
    }
}

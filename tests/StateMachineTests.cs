/*
 * Runs StateList, StateLoop and StateGroup under a StateContext with TimedState children, checking
 * on engine frames when each child runs, completes and resets. NewContext resets the engine and
 * sets the time scale to 1 before each test, so timers start at zero at normal speed. The test
 * that changes Time.timeScale sets it back to 1 at its end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The state machine of src/SampleProject/State_Machine, driven by a StateContext on engine frames:
// the rules the adventure and combat loops rest on.
public class StateMachineTests
{
    static StateContext NewContext(State state)
    {
        Engine.Reset();
        Time.timeScale = 1;
        StateContext context = new GameObject("Context").AddComponent<StateContext>();
        context.SetState(state);
        return context;
    }

    [Fact]
    public void StateListRunsItsStatesInTurnOnScaledTimeThenCompletes()
    {
        TimedState first = new TimedState(0.5f);
        TimedState second = new TimedState(0.5f);
        StateList list = new StateList();
        list.stateList.AddRange(new List<State> { first, second });
        NewContext(list);

        // At 0.3 s the first state is running and the second has not started.
        Engine.Run(0.3f);
        Assert.False(first.isComplete);
        Assert.Equal(0f, second.timer);
        Assert.InRange(list.StateProgress, 0.3f, 0.7f);

        Engine.Run(0.3f);
        Assert.True(first.isComplete);
        Assert.False(list.isComplete);

        // At time scale 0 no scaled time passes, so two seconds advance nothing.
        Time.timeScale = 0;
        Engine.Run(2f);
        Assert.False(second.isComplete);

        // At scale 2, 0.4 s of real time is 0.8 s scaled, more than the second state's remaining
        // time.
        Time.timeScale = 2;
        Engine.Run(0.4f);
        Assert.True(second.isComplete);
        // One frame later the list removes the finished state and completes with an empty list.
        Engine.RunFrame();
        Assert.True(list.isComplete);
        Assert.Empty(list.stateList);
        Time.timeScale = 1;
    }

    [Fact]
    public void StateLoopResetsEachFinishedStateAndWrapsAround()
    {
        TimedState first = new TimedState(0.2f);
        TimedState second = new TimedState(0.2f);
        StateLoop loop = new StateLoop();
        loop.stateList.Add(first);
        loop.stateList.Add(second);
        NewContext(loop);

        // By 0.3 s the first 0.2 s state has finished and been reset, and the loop has moved to
        // the second.
        Engine.Run(0.3f);
        Assert.Equal(1, loop.currentIndex);
        Assert.False(first.isComplete);
        Assert.Equal(0f, first.timer);

        // By 0.55 s the second has finished, the index wraps to 0 and the first runs again.
        Engine.Run(0.25f);
        Assert.Equal(0, loop.currentIndex);
        Assert.False(loop.isComplete);
        Assert.True(first.timer > 0f);
    }

    [Fact]
    public void StateGroupBehavesAllAtOnceAndTheContextOnlyWhileEnabledAndIncomplete()
    {
        TimedState shortState = new TimedState(0.2f);
        TimedState longState = new TimedState(1f);
        StateGroup group = new StateGroup();
        group.stateList.Add(shortState);
        group.stateList.Add(longState);
        StateContext context = NewContext(group);

        Engine.Run(0.3f);
        Assert.True(shortState.isComplete);
        Assert.InRange(longState.timer, 0.25f, 0.35f);

        // A disabled context advances nothing, and a complete one does not either.
        context.enabled = false;
        Engine.Run(1f);
        Assert.InRange(longState.timer, 0.25f, 0.35f);

        context.enabled = true;
        context.isComplete = true;
        Engine.Run(1f);
        Assert.InRange(longState.timer, 0.25f, 0.35f);

        // Re-enabled with the group marked complete, the next frame resets the group and its
        // children: flags false and timers zero.
        group.isComplete = true;
        context.isComplete = false;
        Engine.RunFrame();
        Assert.False(group.isComplete);
        Assert.Equal(0f, shortState.timer);
        Assert.False(shortState.isComplete);
    }
}
